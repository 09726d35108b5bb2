/*
 * Holds shared constants for the base scenes: scene-change codes, slash-separated object paths for
 * the skill and item list screens, and the Japanese texts those lists show. Every member is a
 * public const, so readers get the values fixed at compile time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BaseSceneHeader
{
    public class BSH
    {
        //画面遷移関係
        public const int CHANGE_SCENE_BATTLE = 0;
        /// <summary>
        /// Codes 0 to 3 are distinct, so each target scene can be told apart; a new scene needs a
        /// value not taken here.
        /// </summary>
        public const int CHANGE_SCENE_MENU = 1;
        public const int CHANGE_SCENE_FIELD = 2;
        public const int CHANGE_SCENE_TITLE = 3;

        //共通のPath
        public const string SKILL_LIST_BASE_PATH = "Base/Image";
        public const string SKILL_LIST_PLAYER_PATH = "Base/Image/Player";
        public const string SKILL_LIST_TITLE_PATH = "Base/Image/Title";
        public const string SKILL_LIST_CONTENT_PATH = "Base/Image/List/ScrollView/Content";
        public const string SKILL_LIST_READY_PATH = "Ready";
        public const string SKILL_LIST_MENU_PATH = "Menu";
        /// <summary>
        /// Name, Effect, Flag and Limit all begin with the Menu segment, so renaming that object
        /// means editing each of them together.
        /// </summary>
        public const string SKILL_LIST_MENU_NAME_PATH = "Menu/Name";
        public const string SKILL_LIST_MENU_EFF_PATH = "Menu/Effect";
        public const string SKILL_LIST_MENU_FLAG_PATH = "Menu/Flag";
        public const string SKILL_LIST_MENU_LIMIT_PATH = "Menu/Limit";
        public const string SKILL_LIST_USE_BUTTON_PATH = "Menu/UseButton";

        public const string ITEM_LIST_BACK_PATH = "BackWindow";
        public const string ITEM_LIST_WINDOW_PATH = "Window";
        public const string ITEM_LIST_NAME_PATH = "Window/Name";
        public const string ITEM_LIST_TEXT_PATH = "Window/Text";
        public const string ITEM_LIST_COUNT_PATH = "Window/Count";
        public const string ITEM_LIST_HAVE_PATH = "Window/Have";
        public const string ITEM_LIST_CONTENT_PATH = "ScrollView/Content";
        public const string ITEM_LIST_BUTTON_PATH = "Button";


        /*テキスト系統*/
        //スキルリスト
        public const string SKILL_LIST_NOT_USE = "スキルを習得していません";
        public const string SKILL_LIST_TITLE_TEXT = "のスキル";
        public const string SKILL_LIST_LIMIT_NONE_TEXT = "なし";
        /// <summary>
        /// Each of the three limit texts below holds this marker once; substituting 3 for it turns
        /// 使用回数：[値]回 into 使用回数：3回.
        /// </summary>
        public const string SKILL_LIST_LIMIT_NUM_REPLACE = "[値]";
        public const string SKILL_LIST_LIMIT_COUNT_TEXT = "使用回数：[値]回";
        public const string SKILL_LIST_LIMIT_CT_TEXT = "クールタイム：[値]ターン";
        public const string SKILL_LIST_LIMIT_TURN_TEXT = "有効ターン：[値]ターン";

        //アイテム
        public const string ITEM_LIST_NOT_USE = "アイテムを所持していません";
        /// <summary>
        /// Begins with a space and ends in a question, so it follows an item name to form a confirm
        /// prompt.
        /// </summary>
        public const string ITEM_LIST_USE_TECT = " を使用しますか？";
        public const string ITEM_LIST_INIT_TEXT = "どうぐを選択してください";
        public const string ITME_LIST_HAVE_TEXT = "所持数";
        public const  string ITME_LIST_COUNT_INF_TEXT = "こわれない";

        //メニューのスキルの座標
        public const float SKILL_LIST_MENU_POS_X = -66.2f;

        

    }
}
