/*
 * Compile-time constants for the event system. They cover the text, type labels, action kinds and
 * child paths of a prompt that spends gold or hero points, and numeric event command codes. Codes
 * are grouped in blocks of a thousand: character commands at 5000 plus an offset, game-data
 * commands at 6000 plus an offset, and data-list commands at 7000 plus an offset. No state or
 * methods exist here. Every member is a const, which C# copies into each place that reads it, so
 * changing a value means rebuilding every assembly that uses it.
 */
using UnityEngine;


namespace UserLibraryEvent
{
	/// <summary>
	/// Holds only const members, read through the type name, for example GEventHeader.EV_C_MOVE, so
	/// no instance is ever needed.
	/// </summary>
	public class GEventHeader {

		//エフェクト設定時の添え字文字数
		public const int EVENT_EFF_INDEX_MAX_LENGTH = 30;

		/**********
		 * Lost *
		 **********/
		public const string LOST_SEL_TEXT_RE_TYPE = "【種類】";
		/// <summary>
		/// Placeholder token in LOST_SEL_TEXT for the amount to spend; it sits on the first line
		/// beside the type token.
		/// </summary>
		public const string LOST_SEL_TEXT_RE_VALUE = "【消費】";
		/// <summary>
		/// Placeholder token for the action question, which gets a line of its own in
		/// LOST_SEL_TEXT; the LOST_SEL_ACTION_TEXT strings below have matching names.
		/// </summary>
		public const string LOST_SEL_TEXT_RE_ACTION = "【実行】";
		/// <summary>
		/// Placeholder token for the amount currently held, placed after the full-width colon at
		/// the end of the last line.
		/// </summary>
		public const string LOST_SEL_TEXT_RE_NOW = "【所持】";
		/// <summary>
		/// Three-line template built at compile time from the tokens above. The type token appears
		/// twice, on the first line and after the held-amount label, so a substitution has to cover
		/// both. .NET string.Replace replaces every occurrence, so one call fills both slots.
		/// Because the tokens are consts, editing one of them also changes this template.
		/// </summary>
		public const string LOST_SEL_TEXT = LOST_SEL_TEXT_RE_TYPE + " を " + LOST_SEL_TEXT_RE_VALUE +  " 消費して\n" + LOST_SEL_TEXT_RE_ACTION + "\n所持" + LOST_SEL_TEXT_RE_TYPE + "：" + LOST_SEL_TEXT_RE_NOW;
		/// <summary>
		/// Type label for spending gold, written as plain text into both type slots.
		/// </summary>
		public const string LOST_SEL_TYPE_TEXT_GOLD = "GOLD";
		/// <summary>
		/// Type label for hero points: a star inside a Unity rich-text color tag. It renders yellow
		/// only where rich text is enabled; elsewhere the tag characters show up literally.
		/// </summary>
		public const string LOST_SEL_TYPE_TEXT_HERO = "<color=#FFFF00> ★</color>";

		/// <summary>
		/// Question for opening a treasure chest, paired by name with LOST_AC_KIND_TREASURE.
		/// </summary>
		public const string LOST_SEL_ACTION_TEXT_TREASURE = "宝箱を開けますか？";
		/// <summary>
		/// Question for opening a gate, paired by name with LOST_AC_KIND_GATE.
		/// </summary>
		public const string LOST_SEL_ACTION_TEXT_GATE = "扉を開けますか？";
		/// <summary>
		/// Question offering a full HP recovery, paired by name with LOST_AC_KIND_REC.
		/// </summary>
		public const string LOST_SEL_ACTION_TEXT_REC = "HPを全回復しますか？";
		/// <summary>
		/// Question making the next attack critical, paired by name with LOST_AC_KIND_BT.
		/// </summary>
		public const string LOST_SEL_ACTION_TEXT_BT = "次の攻撃をクリティカルにしますか？";
		/// <summary>
		/// Revival question; it holds its own line break, so a prompt built with it has four lines
		/// instead of three.
		/// </summary>
		public const string LOST_SEL_ACTION_TEXT_REVIVAL = "復活しますか？\n使用したアイテムなどは全て引き継がれます";
		/// <summary>
		/// Question for gaining EXP and GOLD again, paired by name with LOST_AC_KIND_EXP.
		/// </summary>
		public const string LOST_SEL_ACTION_TEXT_EXP = "もう１度 EXP と GOLD を入手しますか？";
		
		/// <summary>
		/// Action kinds numbered 0 to 6 with no gaps, so a kind can index a seven-entry table;
		/// inserting one in the middle would renumber every kind after it.
		/// </summary>
		public const int LOST_AC_KIND_TREASURE = 0;
		public const int LOST_AC_KIND_GATE = 1;
		public const int LOST_AC_KIND_REC = 2;
		public const int LOST_AC_KIND_BT = 3;
		public const int LOST_AC_KIND_REVIVAL = 4;
		public const int LOST_AC_KIND_EXP = 5;
		/// <summary>
		/// Value 6 has no LOST_SEL_ACTION_TEXT counterpart by name; its name lines up with
		/// HERO_POINT_SHOW_ONLY_PATH below.
		/// </summary>
		public const int LOST_AC_KIND_SHOW_ONLY = 6;
		
		/// <summary>
		/// Root of the hero-point window. The text path and both button paths are built from it, so
		/// renaming this one value moves all three.
		/// </summary>
		public const string HERO_POINT_WINDOW_PATH = "Window";
		/// <summary>
		/// Evaluates to Window/Text, the slash-separated child path of the prompt text.
		/// </summary>
		public const string HERO_POINT_TEXT_PATH = HERO_POINT_WINDOW_PATH + "/Text";
		/// <summary>
		/// Evaluates to Window/Yes, the accept button under the same root.
		/// </summary>
		public const string HERO_POINT_YES_PATH = HERO_POINT_WINDOW_PATH + "/Yes";
		/// <summary>
		/// Evaluates to Window/No, the decline button.
		/// </summary>
		public const string HERO_POINT_NO_PATH = HERO_POINT_WINDOW_PATH + "/No";

		/// <summary>
		/// A top-level path of its own rather than a child of Window; by name it goes with
		/// LOST_AC_KIND_SHOW_ONLY.
		/// </summary>
		public const string HERO_POINT_SHOW_ONLY_PATH = "ShowOnly";

		/// <summary>
		/// Shop root; HERO_POINT_CHARGE_PATH is built from it and evaluates to Shop/Charge.
		/// </summary>
		public const string HERO_POINT_SHOP_PATH = "Shop";
		public const string HERO_POINT_CHARGE_PATH = HERO_POINT_SHOP_PATH + "/Charge";
		/// <summary>
		/// Not derived from the Shop root, so renaming Shop leaves ShopDialog unchanged.
		/// </summary>
		public const string HERO_POINT_SHOP_DIALOG_PATH = "ShopDialog";

		//***************
		// キャラ動作　5000番台
		//***************
		public const int EV_CHAR_RANGE_S = 5000;
		/// <summary>
		/// Equals EV_GAME_DATA_RANGE_S, so both bounds hold 6000. With a test S &lt;= code &lt; E,
		/// the code 6000 (EV_GD_SET) falls only in the game-data block; with an inclusive test it
		/// falls in both.
		/// </summary>
		public const int EV_CHAR_RANGE_E = 6000;
		
		//指定移動：5000 [キャラID][方向(0 - 360)][移動マス(1～)]
		//指定停止：--- [キャラID][停止フラグ](0：停止 - 1：停止解除)
		public const int EV_C_MOVE              = EV_CHAR_RANGE_S + 0;
		//指定方向移動：5001
		public const int EV_C_MOVE_HOLD_DIR     = EV_CHAR_RANGE_S + 1;
		//(向き継続あり：2　なし：4)
		//指定座標付近への移動 [キャラID][p 横位置][位置　真上を0とする右回りの度　0　などなら真右該当](0-360指定方法は変更なし)[p 縦位置][位置　真上を0とする右回りの度　0　などなら真右該当](0-360指定方法は変更なし)
		//p超えたら次の変数の方向に向かって 0で真右に
		public const int EV_C_MOVE_POS          = EV_CHAR_RANGE_S + 2;
		//座標付近への移動向き継続あり
		public const int EV_C_MOVE_POS_HOLD_DIR = EV_CHAR_RANGE_S + 3;

		//向き変更：5004 [キャラID][方向(0 - 360)]
		public const int EV_C_POS               = EV_CHAR_RANGE_S + 4;
		//向き強制付け：5005 [キャラID][方向(0 - 360)]
		public const int EV_C_DIR               = EV_CHAR_RANGE_S + 5;
		//向き改善の向きだけもどす(PLAYER用？)
		public const int EV_C_DIR_MAIN_PLAYER   = EV_CHAR_RANGE_S + 6;

		//可否：5007 [キャラID][5007になる値](0:表示不可 1:表示可能)
		//可否：5008 [キャラID][5008になる値][キャラID(マルチキャラ);][5008になる値（マルチキャラ）];
		public const int EV_C_ACTIVE            = EV_CHAR_RANGE_S + 7;
		/// <summary>
		/// 5008, the multi-character form; per its comment, character ID and value pairs repeat in
		/// one command.
		/// </summary>
		public const int EV_C_ACTIVE_MULTI      = EV_CHAR_RANGE_S + 8;
		//可否：5009 [キャラID][キャラの通常移動のフレーム数][消えている対象のキャラ_ID][出現させたいフレーム数][手前にスプライトを移動する]-1でそのまま
		public const int EV_C_ACTIVE_FRAME      = EV_CHAR_RANGE_S + 9;
		//可否：5010 [キャラID][キャラの通常移動のフレーム数][消えている対象のキャラ_ID][出現させたいフレーム数][手前にスプライトを移動する]-1でそのまま
		public const int EV_C_ACTIVE_TIME       = EV_CHAR_RANGE_S + 10;
		//指定マップ数移動＋MOVE
		//移動速度指定 [キャラID][乗算数(100が等速、100以上で倍速、100未満でスロー　負の数値は無し)]
		//19/01/03追記：この処理走ったあと、もとに戻しておかないと違和感あります
		public const int EV_C_MOVE_SPEED        = EV_CHAR_RANGE_S + 11;
		//移動完了を待つ[キャラID]	
		public const int EV_C_MOVING_WAIT       = EV_CHAR_RANGE_S + 12;
		//パーティーを集結させる
		public const int EV_C_PARTY_CALL        = EV_CHAR_RANGE_S + 13;
		//指定停止
		public const int EV_C_MOVE_STOP         = EV_CHAR_RANGE_S + 14;
	
		//追加イベントは EV_IS_EVENT = trueをキャラに付ける
		//イベント指定キャラのイベント発動する　+プレイヤーも一時的に止める
		public const int EV_ON_ENCOUNT          = EV_CHAR_RANGE_S + 15;

		//アニメーション_TYPE変更(loop or ループ無し)
		public const int EV_C_CHANGE_ANIM       = EV_CHAR_RANGE_S + 16;
		//アニメーション_GROUP変更サブにTYPE入れる
		public const int EV_C_CHANGE_ANIM_SET   = EV_CHAR_RANGE_S + 17;

		//[CHARAID][X][Y][Z(right)] = 1で初期　2で最後
		public const int EV_C_SET_SCALE         = EV_CHAR_RANGE_S + 18;
		//INT型->0で初期　1で最大
		public const int EV_C_INIT_SCALE        = EV_CHAR_RANGE_S + 19;
		//[CHARAID][X][Y][Z(right)] = 1で初期　2で最後
		public const int EV_C_SET_ROTATE        = EV_CHAR_RANGE_S + 20;
		//INT型->0で初期　1で最大
		public const int EV_C_INIT_ROTATE       = EV_CHAR_RANGE_S + 21;

		//NPC(キャラをみんなに付ける)
		public const int EV_C_NPC_ADD_PARTY     = EV_CHAR_RANGE_S + 22;
		//※キャラデータ上で MAIN_PLAYERは着けられないのでそちら参照
		public const int EV_C_NPC_DEL_PARTY     = EV_CHAR_RANGE_S + 23;
		//指定したパーティー番号入れ替え[キャラID][指定番号(0番は~main playerとして上書き予定)]
		public const int EV_C_CHANGE_PARTY_NUMBER = EV_CHAR_RANGE_S + 24;

		//キャラ
		//[CHARAID][TYPE_ANIMX_PATNY][y][z]
		public const int EV_C_SET_SPRITE_POS    = EV_CHAR_RANGE_S + 25;
		/// <summary>
		/// 5026 follows EV_C_SET_SPRITE_POS at 5025. The next constant starts at offset 28, so no
		/// constant here uses 5027.
		/// </summary>
		public const int EV_C_ADD_SPRITE_POS    = EV_CHAR_RANGE_S + 26;
		//自動イベントを無効にする[CHARAID]
		public const int EV_C_NOT_PLAY_ON       = EV_CHAR_RANGE_S + 28;
		//自動イベントを有効に1つ事に有効はそのままで良い[CHARAID]
		public const int EV_C_NOT_PLAY_OFF      = EV_CHAR_RANGE_S + 29;

		//向き変換を行わない[CHARAID]
		public const int EV_C_PAD_ZERO_ON       = EV_CHAR_RANGE_S + 30;
		//向き変換を行わない　1つ事に有効はそのままで良い[CHARAID]
		public const int EV_C_PAD_ZERO_OFF      = EV_CHAR_RANGE_S + 31;

		//キャラのSub項目を一斉に1にする[CHARAID]
		public const int EV_C_ALL_SUB_ON        = EV_CHAR_RANGE_S + 32;
		/// <summary>
		/// 5033, the off partner of EV_C_ALL_SUB_ON. Like the other on/off pairs in this block
		/// (5028/5029, 5030/5031, 5034/5035, 5037/5038), the two differ by one.
		/// </summary>
		public const int EV_C_ALL_SUB_OFF       = EV_CHAR_RANGE_S + 33;
		
		//対象のキャラのコレクションを有効にする　はデフォルトで_boolで有効が入っているので[CHARAID][1:有効 2:無効]
		public const int EV_C_COLL_ON           = EV_CHAR_RANGE_S + 34;
		//対象のキャラのコレクションを無効にする
		public const int EV_C_COLL_OFF          = EV_CHAR_RANGE_S + 35;
		//自キャラを２体目の位置に持ってくる[1:REAL座標お[2:マス座標}
		public const int EV_C_POS_TO_CHARA      = EV_CHAR_RANGE_S + 36;

		//メインプレイヤーのキャラの方向キー長押し設定
		public const int EV_PARTY_DIR_HOLD_ON   = EV_CHAR_RANGE_S + 37;
		//メインプレイヤーの長押し方向キー向き処理をキャンセルする
		public const int EV_PARTY_DIR_HOLD_OFF  = EV_CHAR_RANGE_S + 38;

		
		//***************
		// ゲームデータ制御　6000番台
		//***************
		public const int EV_GAME_DATA_RANGE_S = 6000;
		/// <summary>
		/// Shares 7000 with EV_DATA_LIST_RANGE_S, the same way the character block shares 6000. The
		/// highest game-data code here is EV_CHAPTER_UPDATE_NO_SAVE at 6044.
		/// </summary>
		public const int EV_GAME_DATA_RANGE_E = 7000;

		//汎用項目を設定する
		//引数：
		//１：指定種類(セットしたいもの)__GameUse.GIVENUM
		//２：指定サブ番号
		//３：セットしたい値 [ENUM_CHECK SET_GAME_DATAにて指定する項目]
		public const int EV_GD_SET              = EV_GAME_DATA_RANGE_S + 0;
		// if [CHECK ONLYDATA][設定値(これを下確認して文字列貼り付ける)(-1が最大値相当)] ind-ref [ENUM_CHECK SET_GAME_DATAにて指定する項目]
		public const int EV_GD_CHECK            = EV_GAME_DATA_RANGE_S + 1;
		//汎用項目　値を足して設定する
		public const int EV_GD_ADD              = EV_GAME_DATA_RANGE_S + 2;
		//	汎用項目　値を引いて設定する
		public const int EV_GD_SUB              = EV_GAME_DATA_RANGE_S + 3;
		//	汎用項目　値を掛けて設定する
		public const int EV_GD_MUL              = EV_GAME_DATA_RANGE_S + 4;
		//	汎用項目　値を割って設定する(整数で切り捨て？)
		public const int EV_GD_DIV              = EV_GAME_DATA_RANGE_S + 5;

		//	汎用項目の初期化
		public const int EV_GD_DEL              = EV_GAME_DATA_RANGE_S + 6;

		//バトルイベント設定
		//1：バトルイベントの値を変更
		public const int EV_SET_BT_EV           = EV_GAME_DATA_RANGE_S + 7;
		//	::::日にちイベントに関するものを利用した場合(日にち基づいてイベントを起こすか、基づいていなくてもいいかを記録できる)
		public const int EV_SET_EV_FLG          = EV_GAME_DATA_RANGE_S + 8;
		//1:イベント設定の汎用ナンバー::::
		public const int EV_SET_EV_GD           = EV_GAME_DATA_RANGE_S + 9;
		//バトルスキル検知
		public const int EV_BT_SK               = EV_GAME_DATA_RANGE_S + 10;
	
		//プレイヤーの会話セット
		public const int EV_SET_BT_TALK_PLAYER  = EV_GAME_DATA_RANGE_S + 11;
		//戦闘相手の会話データセット
		public const int EV_SET_BT_TALK_ENEMY   = EV_GAME_DATA_RANGE_S + 12;

		//場所移動セット
		public const int EV_CHANGE_MAP          = EV_GAME_DATA_RANGE_S + 13;

		//エフェクトインデックスのセットを行う
		public const int EV_SET_EFFECT          = EV_GAME_DATA_RANGE_S + 14;
		//プレイヤーのパーティーにセットする
		//ADD_PARTY(sub1:CharacterID)
		public const int EV_ADD_PARTY           = EV_GAME_DATA_RANGE_S + 15;
		//プレイヤーのパーティーからリリースする(Sub2がチャーIDなのでそこをチェックしてリリースさせる)
		//DEL_PARTY()
		public const int EV_DEL_PARTY           = EV_GAME_DATA_RANGE_S + 16;

		//天候の指定を行う
		//[SET_WEATHER][ENUM_WEATHER_NUMBER][WEATHER_ON_OFF]
		public const int EV_SET_WEATHER         = EV_GAME_DATA_RANGE_S + 17;
		//次の天気へと変更するぜ！
		public const int EV_CHANGE_WEATHER      = EV_GAME_DATA_RANGE_S + 18;
		//現在の天気をチェックする
		//[ENUM_WEATHER_NUMBER]
		public const int EV_CHECK_WEATHER       = EV_GAME_DATA_RANGE_S + 19;
		//ショップウィンドウ起動
		//[SET_SHOP][SHOP_ID =FALSE==を入力　白紙状態でじど設定](WINDOW:0 直通1 )[][](ダイアログID)[](プレイヤーダイアログID)
		public const int EV_SET_SHOP            = EV_GAME_DATA_RANGE_S + 20;
		//ショップで購入された時の処理
		public const int EV_ON_SHOP_BUY         = EV_GAME_DATA_RANGE_S + 21;
		//ショップで売却された時の処理
		public const int EV_ON_SHOP_SELL        = EV_GAME_DATA_RANGE_S + 22;
		//戦闘に入る直前の会話を挿入する
		public const int EV_BT_OF_TALK          = EV_GAME_DATA_RANGE_S + 23;
		//戦闘に入る直前の会話を挿入から抹消する
		public const int EV_BT_DF_TALK          = EV_GAME_DATA_RANGE_S + 24;
	
		//チャプターの更新データ
		public const int EV_CHAPTER_UPDATE      = EV_GAME_DATA_RANGE_S + 25;
		//主人公のイベントエフェクトを呼び出す
		public const int EV_HERO_SET            = EV_GAME_DATA_RANGE_S + 26;
		//主人公のエフェクトの終了を待つ
		public const int EV_HERO_WAIT           = EV_GAME_DATA_RANGE_S + 27;

		//Dataidのみでイベント発動(1バトル内のみ)
		public const int EV_SET_EFF_USE_ID      = EV_GAME_DATA_RANGE_S + 28;
		//Del処理
		public const int EV_DEL_EFF_USE_ID      = EV_GAME_DATA_RANGE_S + 29;
		//Wait
		public const int EV_WAIT_EFF_USE_ID     = EV_GAME_DATA_RANGE_S + 30;
	
		//[EV_ON_RESULT_WINDOW][CHARAID][LEFT or RIGHT] TRUEかFALSEでみるのあと
		public const int EV_ON_RESULT_WINDOW    = EV_GAME_DATA_RANGE_S + 31;
		//WAIT までEVENTを止めるこれイベント課に
		public const int EV_RESULT_WAIT         = EV_GAME_DATA_RANGE_S + 32;
		//タイトルまで飛ぶ　ゲーム終了
		public const int EV_GO_TO_TITLE         = EV_GAME_DATA_RANGE_S + 33;
		//エフェクト再生＋リザルト契機の待機機能付き
		public const int EV_PLAY_EFF_USE_ID     = EV_GAME_DATA_RANGE_S + 34;
		/// <summary>
		/// 6035 is a variant of EV_SET_EFF_USE_ID (6028) placed after EV_PLAY_EFF_USE_ID, so codes
		/// in this block are not grouped strictly by feature.
		/// </summary>
		public const int EV_SET_EFF_USE_ID_C    = EV_GAME_DATA_RANGE_S + 35;
		//リザルト画面でのアイテム置き換え
		public const int EV_ITEM_REPLACE        = EV_GAME_DATA_RANGE_S + 36;
	
		//オートセーブをキルする
		public const int EV_AUTO_SAVE_DISABLE   = EV_GAME_DATA_RANGE_S + 37;
		//オートセーブを有効化する
		public const int EV_AUTO_SAVE_ENABLE    = EV_GAME_DATA_RANGE_S + 38;
		// オートセーブコマンドを１回実行する
		public const int EV_RUN_AUTO_SAVE       = EV_GAME_DATA_RANGE_S + 39;
	
		//アナリティクス動作を停止する
		public const int EV_CLEAR_ANALYTICS     = EV_GAME_DATA_RANGE_S + 40;
	
		//ミニマップの生成
		public const int EV_MINIMAP_INIT        = EV_GAME_DATA_RANGE_S + 41;
	
		//チャプター更新...音楽停止不可
		public const int EV_CHAPTER_UPDATE_NO_SAVE = EV_GAME_DATA_RANGE_S + 44;


		//***********************************************
		// 各種データ参照系リスト　データ名が分かればこっちで参照できる
		//***********************************************

		public const int   EV_DATA_LIST_RANGE_S                     = 7000;
		/// <summary>
		/// 8000, the end of the data-list block, where the highest code is EV_HELP_BODY at 7024.
		/// The block also holds map, treasure, talk image and help commands, so a code in this
		/// range is not necessarily a data lookup.
		/// </summary>
		public const int   EV_DATA_LIST_RANGE_E                     = 8000;
	
		//スキル参照[ENUM_DATA_LIST_ID(スキルデータを参照する)][文字(デー)]
		//IS_SKILL_DATA
		public const int   EV_DATA_LIST_SKILL_DATA                  = EV_DATA_LIST_RANGE_S + 0;
		//スキル効果確率セット参照[ENUM_DATA_LIST_ID(スキル確率セットを参照する)][INT:カウント 次はear[カート];]
		//IS_SKILL_EF_DATA
		public const int   EV_DATA_LIST_SKILL_EF_DATA               = EV_DATA_LIST_RANGE_S + 1;
		//アイテム参照[ENUM_DATA_LIST_ID(アイテムデータを参照する)][文字(デー)]
		//IS_ITEM_DATA
		public const int   EV_DATA_LIST_ITEM_DATA                   = EV_DATA_LIST_RANGE_S + 2;
		//スキルフラグ参照[ENUM_DATA_LIST_ID(スキルフラグを参照する)][文字(デー)]
		//IS_SKILL_FLG_DATA
		public const int   EV_DATA_LIST_SKILL_FLG_DATA              = EV_DATA_LIST_RANGE_S + 3;
		//武器参照[ENUM_DATA_LIST_ID(ウェポンデータを参照する)][文字(デー)]
		//IS_WEAPON_DATA
		public const int   EV_DATA_LIST_WEAPON_DATA                 = EV_DATA_LIST_RANGE_S + 4;
		//キャラ参照[ENUM_DATA_LIST_ID(キャラデータを参照する)][文字(デー)]
		//IS_CHARA_DATA
		public const int   EV_DATA_LIST_CHARA_DATA                  = EV_DATA_LIST_RANGE_S + 5;
		//エフェクト参照[ENUM_DATA_LIST_ID(エフェクトを参照する)][文字(デー)]
		//IS_EFFECT_DATA
		public const int   EV_DATA_LIST_EFFECT_DATA                 = EV_DATA_LIST_RANGE_S + 6;
		//エネミースキル参照[ENUM_DATA_LIST_ID(スキルデータを参照する)][文字(デー)]
		//IS_ENEMY_DATA
		public const int   EV_DATA_LIST_ENEMY_DATA                  = EV_DATA_LIST_RANGE_S + 7;
		//エンカウント参照[ENUM_DATA_LIST_ID(エンカウントテーブルデータを参照する)][文字(デー)]
		//IS_ENC_DATA
		public const int   EV_DATA_LIST_ENC_DATA                    = EV_DATA_LIST_RANGE_S + 8;
		//エンカウントテーブル参照[ENUM_DATA_LIST_ID(エンカウントテーブル数値を参照する)][文字(デー)]
		//IS_ENC_TABLE_DATA
		public const int   EV_DATA_LIST_ENC_TABLE_DATA              = EV_DATA_LIST_RANGE_S + 9;
		//経験値参照[ENUM_DATA_LIST_ID(経験値テーブルを参照する)][文字(デー)]
		//IS_EXP_DATA
		public const int   EV_DATA_LIST_EXP_DATA                    = EV_DATA_LIST_RANGE_S + 10;
		//スキル会話参照[ENUM_DATA_LIST_ID(スキル会話を参照する)][文字(デー)]
		//IS_SKILL_EX_TALK_DATA
		public const int   EV_DATA_LIST_SKILL_EX_TALK_DATA          = EV_DATA_LIST_RANGE_S + 11;
		//マップ参照[ENUM_DATA_LIST_ID(マップを参照する)][文字(デー)]
		//IS_MAP_DATA
		public const int   EV_DATA_LIST_MAP_DATA                    = EV_DATA_LIST_RANGE_S + 12;
		//他画像追加で位置変更可能[EV_SET_MAP_CHAR][CHARA_ID]
		public const int   EV_SET_MAP_CHAR                          = EV_DATA_LIST_RANGE_S + 13;
		//マップイベント追加で位置変更可能[EV_SET_MAP_EVENT][画像ID]
		public const int   EV_SET_MAP_EVENT                         = EV_DATA_LIST_RANGE_S + 14;

		//中章番号セットに必要　id[0]=1でOPENED（選択可能状態）
		//IS_CHAPTER_BIG_DATA
		public const int   EV_DATA_LIST_CHAPTER_BIG_DATA            = EV_DATA_LIST_RANGE_S + 15;
		//小章の紐づけを行う
		//IS_CHAPTER_SMALL_DATA
		public const int   EV_DATA_LIST_CHAPTER_SMALL_DATA          = EV_DATA_LIST_RANGE_S + 16;
		//成長テーブル保存ができる(成長曲線を動かすのは危険なので注意)
		//IS_GROW_DATA
		public const int   EV_DATA_LIST_GROW_DATA                   = EV_DATA_LIST_RANGE_S + 17;

		//宝箱のものをセット
		public const int   EV_SET_TREASURE                          = EV_DATA_LIST_RANGE_S + 18;
		//落ちているものをセット
		public const int   EV_SET_FIELD_ITEM                        = EV_DATA_LIST_RANGE_S + 19;
		//ゲートのものをセットする
		//●TREASURE 0000    FIELD_ITEM 1000　GATE      2000　EFFECT    3000
		public const int   EV_SET_GATE                              = EV_DATA_LIST_RANGE_S + 20;
		//話している人の画像を生成する('0'対象のキャラを表示, '1'削除する)
		//CHARA_ID, TALK_WINDOW_SPEED(クリック後何ms後にタイミングを送るか)
		public const int   EV_TALK_CHARA_IMAGE                      = EV_DATA_LIST_RANGE_S + 21;

		//ヘルプの画像を生成する[STATUS][ヘルプの種類][ヘルプの表示枚数]
		public const int   EV_HELP_SELECT                           = EV_DATA_LIST_RANGE_S + 22;
		/// <summary>
		/// 7023 follows EV_HELP_SELECT, whose comment lists status, help kind and page count as its
		/// arguments.
		/// </summary>
		public const int   EV_HELP_TITLE                            = EV_DATA_LIST_RANGE_S + 23;
		/// <summary>
		/// 7024 is the last code in the data-list block and in this class.
		/// </summary>
		public const int   EV_HELP_BODY                             = EV_DATA_LIST_RANGE_S + 24;
	}
}
