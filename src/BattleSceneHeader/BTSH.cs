/*
 * Gathers constants for the battle scene: debug skip switches, effect ID numbers and their pause
 * lengths, turn phase codes, object paths for buttons, windows, the HP bar and the lose dialog,
 * damage display and effect kind codes, and the Japanese texts shown in battle. Nothing here
 * executes; the values matter only through the code that reads them. Codes within one group must
 * therefore stay distinct, and each path must match the object it names.
 */
using UnityEngine;

namespace BattleSceneHeader
{
    public class BTSH
    {
        //デバッグスキップ定数
        public const bool D_TALK_SKIP = true;
        /// <summary>
        /// All three flags are const true, so any branch testing them is settled at compile time;
        /// turning a skip off means changing the value here and rebuilding.
        /// </summary>
        public const bool D_COMMAND_CHECK_SKIP = true;
        public const bool D_COMMENT_SKIP = true;

        //ボタンの抜くタイミングの定数
        public const int ATTACK_TAP_WAIT_ID = 9;
        /// <summary>
        /// Attack and guard share the same wait and end values, 9 and 10, so editing one pair alone
        /// makes the two buttons differ.
        /// </summary>
        public const int ATTACK_TAP_END_ID = 10;
        public const int GUARD_TAP_WAIT_ID = 9;
        public const int GUARD_TAP_END_ID = 10;

        
        /*エフェクト系統の番号群*/
        //状態異常付与演出
        public const int EFF_BA_PO = 86;
        /// <summary>
        /// Effect IDs are distinct across every group in this file, from 8 up to 130; EFF_BA_CU at
        /// 93 lies after the four immobilize IDs rather than next to the other three in its group.
        /// </summary>
        public const int EFF_BA_BU = 87;
        public const int EFF_BA_VE = 88;
        public const int EFF_BA_CU = 93;

        //状態異常付与演出の止まっている時間
        public const int EFF_BA_ST_TA = 5;

        //行動不能演出
        public const int EFF_NOT_AC_SLI = 89;
        public const int EFF_NOT_AC_PA = 90;
        public const int EFF_NOT_AC_SLE = 91;
        public const int EFF_NOT_AC_FR = 92;

        //毎ターン回復演出
        public const int EFF_REGEN = 94;

        //状態毎の止まる時間
        public const int EFF_REGEN_TA = 5;
        /// <summary>
        /// Regen and immobilize pauses share the value 5 with EFF_BA_ST_TA, so all three hold for
        /// the same length unless one is changed separately.
        /// </summary>
        public const int EFF_NOT_AC_TA = 5;

        //スキル使用時演出
        public const int EFF_SK_READY = 8;
        public const int EFF_SK_READY_NOW = 130;

        //負けた時の演出
        public const int EFF_LOSE_0 = 79;
        public const int EFF_LOSE_1 = 80;



        //カウント系統
        public const int TURN_ENEMY_APPEAR = 0;
        /// <summary>
        /// Phase codes run 0 to 11, then jump to 16; 12 to 15, 26 and 30 are taken by no constant
        /// here. Every value is distinct, so a new phase must pick an unused number or it becomes
        /// indistinguishable from an existing one.
        /// </summary>
        public const int TURN_ENEMY_APPEAR_COMMENT = 1;
        public const int TURN_PLAY_EVENT = 2;
        public const int TURN_CALC_NOT_ACTION = 3;
        public const int TURN_CALC_REGEN = 4;
        public const int TURN_INPUT_COMMAND = 5;
        public const int TURN_EFFECT = 6;
        public const int TURN_DAMAGE = 7;
        public const int TURN_CALC_BAD_STATE = 8;
        public const int TURN_EN_START = 9;
        public const int TURN_EN_ACTION = 10;
        public const int TURN_START = 11;

        public const int TURN_WIN_ENEMY_HIED = 16;
        public const int TURN_WIN_RESULT_UI_SHOW = 17;

        public const int TURN_LOSE_UI_SHOW = 18;
        public const int TURN_LOSE_INPUT = 19;

        public const int TURN_CHECK_ESCAPE = 20;
        public const int TURN_ESCAPE_SUCCESS = 21;
        public const int TURN_ESCAPE_FAILURE = 22;

        public const int TURN_ITEM_SET = 23;
        public const int TURN_ITEM_SELECT = 24;
        public const int TURN_CALC_ITEM = 25;

        public const int TURN_SKILL_SET = 27;
        public const int TURN_SKILL_SELECT = 28;
        public const int TURN_CALC_SKILL = 29;

        public const int TURN_PREV_EVENT = 31;

        public const int TURN_UI_IN = 32;
        public const int TURN_CMD_TAP_WAIT = 33;
        public const int TURN_CMD_TAP_WAIT_END = 34;

        public const int TURN_TALK_OF = 35;
        public const int TURN_ON_EFFECT = 36;
        public const int TURN_TALK_DF = 37;

        public const int TURN_EN_AT_COMMENT = 38;
        public const int TURN_NOT_SKILL = 39;





        /*テキスト系統のPath*/
        //ボタン
        public const string BUTTON_ATTACK_PATH = "Group1/AttackButton";
        /// <summary>
        /// Button paths start with a group segment, Group1 to Group4, naming the container that
        /// holds each button; BUTTON_AUTO_TEXT_PATH and BUTTON_SKILL_FRONT_PATH start at the button
        /// itself, so they must be looked up from a different starting object.
        /// </summary>
        public const string BUTTON_GUARD_PATH = "Group1/GuardButton";
        public const string BUTTON_CANSEL_PATH = "Group3/CanselButton";
        public const string BUTTON_AUTO_PATH = "Group2/AutoButton";
        public const string BUTTON_AUTO_TEXT_PATH = "AutoButton/Text";
        public const string BUTTON_ITEM_PATH = "Group2/ItemButton";
        public const string BUTTON_ESCAPE_PATH = "Group2/EscapeButton";
        public const string BUTTON_HERO_PATH = "Group4/Hero";
        public const string BUTTON_SKILL_PATH = "Group1/Player";
        public const string BUTTON_SKILL_FRONT_PATH = "Player";

        //コメント
        public const string COMMENT_WINDOW_PATH = "Window";
        /// <summary>
        /// The comment message and every talk part sit under a Window segment, so each of those
        /// objects needs a child named Window.
        /// </summary>
        public const string COMMENT_MESSAGE_PATH = "Window/Message";

        //会話
        public const string TALK_WINDOW_BASE_PATH = "Window";
        public const string TALK_WINDOW_PATH = "Window/WindowMain";
        public const string TALK_NAME_PATH = "Window/Name";
        public const string TALK_ICON_PATH = "Window/Icon";
        public const string TALK_TEXT_PATH = "Window/Text";

        //Hpバー
        public const string HP_IMAGE_BACK_PATH = "Group1/BarBack";
        /// <summary>
        /// The state area path extends the bar-back path, so it lies inside the HP bar background.
        /// </summary>
        public const string STATE_AREA_PATH = "Group1/BarBack/StateArea";
        public const string HP_NUM_MAX_PATH = "Group1/HitPointNumberMax";
        public const string HP_NUM_NOW_PATH = "Group1/HitPointNumber";

        //SucUI
        public const string BT_CRATOR_VIEW_PATH = "View";
        public const string BT_BG_PATH = "BackImage";

        //負けたUI
        public const string LOSE_CHECK_PATH = "Check";
        /// <summary>
        /// Message, Yes text and No text live under Check/Window; each lose text set below supplies
        /// one string for each of these three slots.
        /// </summary>
        public const string LOSE_MESSAGE_PATH = "Check/Window/Message";
        public const string LOSE_YES_TEXT_PATH = "Check/Window/Yes/Text";
        public const string LOSE_NO_TEXT_PATH = "Check/Window/No/Text";

        //敵の画像
        public const string ENEMY_IMAGE_PATH = "EnemyImage";
        public const string ENEMY_SHADOW_PATH = "EnemyShadow";


        /*文章周り*/
        //UI
        public const string LOSE_REVIVL_TEXT = "★ を消費して復活しますか？\n使用したアイテムなどは全て引き継がれます";
        /// <summary>
        /// Revive, retry and title each follow the same three-part shape of message, yes label and
        /// no label, and all three share キャンセル as the no label.
        /// </summary>
        public const string LOSE_REVIVL_YES_TEXT = "復活する";
        public const string LOSE_REVIVL_NO_TEXT = "キャンセル";

        public const string LOSE_RETRY_TEXT = "戦闘をやり直しますか？\n使用したアイテムなどもリセットされます";
        public const string LOSE_RETRY_YES_TEXT = "やり直す";
        public const string LOSE_RETRY_NO_TEXT = "キャンセル";

        public const string LOSE_TITLE_TEXT = "タイトルに戻りますか？";
        public const string LOSE_TITLE_YES_TEXT = "タイトルに戻る";
        public const string LOSE_TITLE_NO_TEXT = "キャンセル";


        //特殊行動
        public const string ESCAPE_BOSS_TEXT = "この戦闘からは逃げられない！";
        public const string SKILL_SILENCE_TEXT = "沈黙状態でスキルが使用できない！";

        //オート
        public const string AUTO_OFF_TEXT = "オート";
        /// <summary>
        /// The label names what a tap does: when off the button shows オート to turn auto on, when on
        /// it shows 解除 to release it.
        /// </summary>
        public const string AUTO_ON_TEXT = "解除";



        //ダメージ表示系

        public const int NORMAL_NUM = 0;
        /// <summary>
        /// Values 0 to 4 select normal, heal, critical, element and miss display; they restart at
        /// 0, so they must not be mixed with the effect kind numbers below, which also start at 0.
        /// </summary>
        public const int HEAL_NUM = 1;
        public const int CRITICAL_NUM = 2;
        public const int ELEMENT_NUM = 3;
        public const int MISS_NUM = 4;

        //種類
        public const int ON_EFF_KIND_STEAL_S = 0;
        /// <summary>
        /// Effect kinds run 0 to 37 with no gaps or repeats, so appending a new kind at 38 keeps
        /// that run unbroken.
        /// </summary>
        public const int ON_EFF_KIND_STEAL_F = 1;

        //状態異常付与
        public const int ON_EFF_KIND_PO = 2;
        /// <summary>
        /// Status kinds pair by suffix with the COMMENT_ texts below, PO with COMMENT_PO and so on,
        /// through RUN_FR with COMMENT_RUN_FR.
        /// </summary>
        public const int ON_EFF_KIND_BU = 3;
        public const int ON_EFF_KIND_VE = 4;

        //行動不能
        public const int ON_EFF_KIND_SLI = 5;
        public const int ON_EFF_KIND_PA = 6;
        public const int ON_EFF_KIND_SLE = 7;
        public const int ON_EFF_KIND_FR = 8;


        //状態異常付与
        public const int ON_EFF_KIND_SI = 9;
        public const int ON_EFF_KIND_WE = 10;
        public const int ON_EFF_KIND_CU = 11;
        public const int ON_EFF_KIND_RE = 12;
        public const int ON_EFF_KIND_VI = 13;
        public const int ON_EFF_KIND_RA = 14;
        public const int ON_EFF_KIND_CO = 15;
        public const int ON_EFF_KIND_ST_BA = 16;
        public const int ON_EFF_KIND_BA = 17;
        public const int ON_EFF_KIND_TW = 18;
        public const int ON_EFF_KIND_EL_RS = 19;
        public const int ON_EFF_KIND_EL_UN = 20;

        //バフ
        public const int ON_EFF_KIND_BF_AT = 21;
        public const int ON_EFF_KIND_BF_DF = 22;
        public const int ON_EFF_KIND_BF_CR = 23;
        public const int ON_EFF_KIND_BF_CO = 24;
        public const int ON_EFF_KIND_BF_AV = 25;

        //デバフ
        public const int ON_EFF_KIND_DBF_AT = 26;
        public const int ON_EFF_KIND_DBF_DF = 27;
        public const int ON_EFF_KIND_DBF_CR = 28;
        public const int ON_EFF_KIND_DBF_CO = 29;
        public const int ON_EFF_KIND_DBF_AV = 30;

        //持続ダメージデバフ
        public const int ON_EFF_KIND_DEAD_VE = 31;
        public const int ON_EFF_KIND_DEAD_CU = 32;

        //持続
        public const int ON_EFF_KIND_RUN_SLI = 33;
        public const int ON_EFF_KIND_RUN_PA = 34;
        public const int ON_EFF_KIND_RUN_SLE = 35;
        public const int ON_EFF_KIND_RUN_FR = 36;
        public const int ON_EFF_KIND_ESCAPE_F = 37;


        //コメント系統
        public const string COMMENT_PLEYAR = "味方は";
        public const string COMMENT_ENEMY = "敵は";

        public const string COMMENT_ENEMY_APPEAR = "敵出現！！！";
        public const string COMMENT_ENEMY_ATTACK = "敵の反撃だ！！";

        public const string COMMENT_STEAL_FAIULER = "アイテムを盗めなかった！！";
        /// <summary>
        /// The two halves fit around a count: an item name X, this piece, the number 2, then _1
        /// gives X を ×2 盗んだ！！！.
        /// </summary>
        public const string COMMENT_ENEMY_SUCCESS_0 = " を ×";
        public const string COMMENT_ENEMY_SUCCESS_1 = " 盗んだ！！！";

        /// <summary>
        /// Starts with the object particle を, so it follows an item name.
        /// </summary>
        public const string COMMENT_USE_ITEM = "を使った！";

        /*状態異常付与*/
        public const string COMMENT_PO = "毒にかかった！";
        public const string COMMENT_BU = "やけどをおった！";
        public const string COMMENT_VE = "猛毒にかかった！";

        /*行動不能付与*/
        public const string COMMENT_SLI = "転倒した！";
        public const string COMMENT_PA = "麻痺した！";
        public const string COMMENT_SLE = "眠った！";
        public const string COMMENT_FR = "凍った！";

        /*その他の付与*/
        public const string COMMENT_SI = "沈黙にかかった！";
        public const string COMMENT_WE = "弱化した！";
        public const string COMMENT_CU = "呪いにかかった！";
        public const string COMMENT_RE = "自動回復状態になった！";
        public const string COMMENT_VI = "回避の準備をしている！";
        public const string COMMENT_RA = "コンボ攻撃の準備をしている！";
        public const string COMMENT_CO = "クリティカル攻撃の準備をしている！";
        public const string COMMENT_ST_BA = "状態バリアを張った！";
        public const string COMMENT_BA = "バリアを張った！";
        public const string COMMENT_TW = "強攻撃の準備をしている！";
        /// <summary>
        /// These texts hold ○○ where an element name belongs, not the [値] marker used by the skill
        /// limit texts.
        /// </summary>
        public const string COMMENT_EL_RS = "○○属性に耐性ができた！";
        public const string COMMENT_EL_UN = "○○属性を無効化した！";

        public const string COMMENT_BF_AT = "ATがアップした！";
        public const string COMMENT_BF_DF = "DFがアップした！";
        public const string COMMENT_BF_CR = "クリティカル率がアップした！";
        public const string COMMENT_BF_CO = "コンボ率がアップした！";
        public const string COMMENT_BF_AV = "回避率がアップした！";

        public const string COMMENT_DBF_AT = "ATがダウンした！";
        public const string COMMENT_DBF_DF = "DFがダウンした！";
        public const string COMMENT_DBF_CR = "クリティカル率がダウンした！";
        public const string COMMENT_DBF_CO = "コンボ率がダウンした！";
        public const string COMMENT_DBF_AV = "回避率がダウンした！";

        public const string COMMENT_DEAD_VE = "猛毒に倒れた…";
        public const string COMMENT_DEAD_CU = "呪いに倒れた…";

        /// <summary>
        /// Used while a state persists, matching kinds 33 to 36; the texts for when the state is
        /// first applied are COMMENT_SLI to COMMENT_FR.
        /// </summary>
        public const string COMMENT_RUN_SLI = "転倒している！";
        public const string COMMENT_RUN_PA = "麻痺している！";
        public const string COMMENT_RUN_SLE = "眠っている！";
        public const string COMMENT_RUN_FR = "凍っている！";
    }
}
