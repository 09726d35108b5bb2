/*
 * Integer constants that give column positions in the game's two-dimensional data tables, grouped
 * by table. Most tables have a numeric set and a string set, and some have extra sets, such as
 * skill flags and character skills. EffectManager reads effData[id, EFF_AC_ID] and effStr[id,
 * EFF_STR_PREFAB], so the row is picked by id and the column by one of these constants. Within
 * each group the values run from 0 upward with no gaps. The closing MAX_LENGTH or MAX_COUNT value
 * equals the number of columns before it.
 */
namespace DataListDataHeader
{
/// <summary>
/// Holds only constants and is used as DLDH.X, never as an instance. Changing a value moves the
/// column that every reader picks, so any table read through these must keep this column order.
/// </summary>
public class DLDH
{
    /*====SKILLインデックス====*/
    public const int SK_ID                  = 0;
    /// <summary>
    /// SK_EF_0 to SK_EF_4 are five consecutive columns, matching SK_EF_COUNT = 5, so column n is
    /// SK_EF_0 + n; for example n = 3 gives 1 + 3 = 4, which is SK_EF_3.
    /// </summary>
    public const int SK_EF_0                = 1;
    public const int SK_EF_1                = 2;
    public const int SK_EF_2                = 3;
    public const int SK_EF_3                = 4;
    public const int SK_EF_4                = 5;
    public const int SK_EFF                 = 6;
    public const int SK_EFF_TA              = 7;
    public const int SK_FLG                 = 8;
    public const int SK_IMG_KIND            = 9;
    public const int SK_IMG_NUM             = 10;
    /// <summary>
    /// Equals 11, one past SK_IMG_NUM = 10, so it is the count of numeric skill columns.
    /// </summary>
    public const int SK_MAX_LENGTH          = 11;

    /// <summary>
    /// The string set restarts at 0, so SK_STR_NAME and SK_ID share the value 0; passing one where
    /// the other is meant gives no error, only the wrong column.
    /// </summary>
    public const int SK_STR_NAME            = 0;
    public const int SK_STR_TEXT            = 1;
    public const int SK_STR_LOG             = 2;
    public const int SK_STR_TALK            = 3;
    public const int SK_STR_MAX_LENGTH      = 4;

    /// <summary>
    /// A third skill set, restarting at 0, with three columns.
    /// </summary>
    public const int SK_IS_AV               = 0;
    public const int SK_IS_AT_TALK          = 1;
    public const int SK_IS_DF_TALK          = 2;
    public const int SK_IS_MAX_LENGTH       = 3;

    /// <summary>
    /// A count, not a column: it equals the five SK_EF_0..SK_EF_4 columns. The
    /// SK_EF_ID..SK_EF_SE_DA values that follow are a separate set starting at 0, with
    /// SK_EF_MAX_LENGTH = 16.
    /// </summary>
    public const int SK_EF_COUNT            = 5;
    public const int SK_EF_ID               = 0;
    public const int SK_EF_TA               = 1;
    public const int SK_EF_CA               = 2;
    public const int SK_EF_CA_ST            = 3;
    public const int SK_EF_DA               = 4;
    public const int SK_EF_EL               = 5;
    public const int SK_EF_EL_DA            = 6;
    public const int SK_EF_CR               = 7;
    public const int SK_EF_ST               = 8;
    public const int SK_EF_ST_RA            = 9;
    public const int SK_EF_RS               = 10;
    public const int SK_EF_RS_VA            = 11;
    public const int SK_EF_BF               = 12;
    public const int SK_EF_RE               = 13;
    public const int SK_EF_SP               = 14;
    public const int SK_EF_SE_DA            = 15;
    public const int SK_EF_MAX_LENGTH       = 16;

    /// <summary>
    /// The skill flag set restarts at 0 and has 9 columns, plus a one-column string set after it.
    /// </summary>
    public const int SK_FLG_ID              = 0;
    public const int SK_FLG_A_TA            = 1;
    public const int SK_FLG_A_TYPE          = 2;
    public const int SK_FLG_A_NUM           = 3;
    public const int SK_FLG_B_TYPE          = 4;
    public const int SK_FLG_B_VA            = 5;
    public const int SK_FLG_C_TYPE          = 6;
    public const int SK_FLG_LIMIT           = 7;
    public const int SK_FLG_LIMIT_VA        = 8;
    public const int SK_FLG_MAX_LENGTH      = 9;

    public const int SK_FLG_STR_TEXT        = 0;
    public const int SK_FLG_STR_MAX_LENGTH  = 1;
    /*====SKILLインデックス====*/
    
    /*====ITEMインデックス====*/
    public const int IT_ID              = 0;
    /// <summary>
    /// Numeric item columns, 11 in all (IT_MAX_LENGTH), followed by a 4-column string set and a
    /// 4-column IT_IS set, each restarting at 0.
    /// </summary>
    public const int IT_KIND            = 1;
    public const int IT_SORT_ID         = 2;
    public const int IT_BUY_KIND        = 3;
    public const int IT_BUY_PRICE       = 4;
    public const int IT_SELL_PRICE      = 5;
    public const int IT_USE_LEN         = 6;
    public const int IT_SK              = 7;
    public const int IT_WE              = 8;
    public const int IT_IMG_KIND        = 9;
    public const int IT_IMG_NUM         = 10;
    public const int IT_MAX_LENGTH      = 11;

    public const int IT_STR_NAME        = 0;
    public const int IT_STR_TEXT        = 1;
    public const int IT_STR_EVENT       = 2;
    public const int IT_STR_TALK        = 3;
    public const int IT_STR_MAX_LENGTH  = 4;
    
    public const int IT_IS_SELL         = 0;
    public const int IT_IS_USE_INF      = 1;
    public const int IT_IS_USE_BT       = 2;
    public const int IT_IS_USE_FI       = 3;
    public const int IT_IS_MAX_LENGTH   = 4;
    /*====ITEMインデックス====*/

    /*====WEAPONインデックス====*/
    public const int WE_ID              = 0;
    /// <summary>
    /// The WE_ST and WE_ST_VA columns interleave: WE_ST_n sits at 1 + 2n and WE_ST_VA_n at 2 + 2n.
    /// For example, n = 1 gives 3 and 4.
    /// </summary>
    public const int WE_ST_0            = 1;
    public const int WE_ST_VA_0         = 2;
    public const int WE_ST_1            = 3;
    public const int WE_ST_VA_1         = 4;
    public const int WE_AT_EFF          = 5;
    public const int WE_AT_EFF_TA       = 6;
    public const int WE_EQ_FLG          = 7;
    public const int WE_MAX_LENGTH      = 8;
    /*====WEAPONインデックス====*/

    /*====CHARACTERインデックス====*/
    public const int CH_ID              = 0;
    /// <summary>
    /// Numeric character columns, 7 in all (CH_MAX_LENGTH).
    /// </summary>
    public const int CH_EL              = 1;
    public const int CH_ST              = 2;
    public const int CH_ANIM_ID         = 3;
    public const int CH_INIT_LV         = 4;
    public const int CH_INIT_AT         = 5;
    public const int CH_INIT_DF         = 6;
    public const int CH_MAX_LENGTH      = 7;

    /// <summary>
    /// A two-column set per character skill entry.
    /// </summary>
    public const int CH_SK_ID           = 0;
    public const int CH_SK_LV           = 1;
    public const int CH_SK_MAX_LENGTH   = 2;
    /// <summary>
    /// A count, not a column, and separate from CH_SK_MAX_LENGTH = 2, which is the width of one
    /// entry.
    /// </summary>
    public const int CH_SK_COUNT        = 10;

    public const int CH_STR_NAME        = 0;
    public const int CH_STR_EV          = 1;
    public const int CH_STR_ANIM        = 2;
    public const int CH_STR_MAX_LENGTH  = 3;
    /*====CHARACTERインデックス====*/
    
    /*====EFFECTインデックス====*/
    public const int EFF_ID             = 0;
    /// <summary>
    /// CreateEffectDataList reads EFF_AC_ID, EFF_SPPED, EFF_SCALE, EFF_SCALE_MAP, EFF_VIEW_LAYER
    /// and EFF_VIEW_LEVEL from effData; it does not read EFF_ID.
    /// </summary>
    public const int EFF_AC_ID          = 1;
    public const int EFF_SPPED          = 2;
    /// <summary>
    /// Stored as integers: EFF_SCALE is divided by 1000 for battle and EFF_SCALE_MAP by 10000 for
    /// the field. For example, 1500 gives 1.5 in battle.
    /// </summary>
    public const int EFF_SCALE          = 3;
    public const int EFF_SCALE_MAP      = 4;
    public const int EFF_VIEW_LAYER     = 5;
    /// <summary>
    /// Multiplied by 0.0001 and added to the effect's z, so 25 gives 0.0025.
    /// </summary>
    public const int EFF_VIEW_LEVEL     = 6;
    public const int EFF_MAX_LENGTH     = 7;

    /// <summary>
    /// The only effStr column; its text is appended to "Effects/" for Resources.Load.
    /// </summary>
    public const int EFF_STR_PREFAB     = 0;
    public const int EFF_STR_MAX_LENGTH = 1;
    /*====EFFECTインデックス====*/

    /*====ENEMYインデックス====*/
    public const int EN_ID          = 0;
    /// <summary>
    /// Numeric enemy columns, 33 in all. This group closes with EN_MAX_COUNT rather than
    /// MAX_LENGTH, but with the same meaning.
    /// </summary>
    public const int EN_HP          = 1;
    public const int EN_AT          = 2;
    public const int EN_DF          = 3;
    public const int EN_CR          = 4;
    public const int EN_CO          = 5;
    public const int EN_AV          = 6;
    public const int EN_GR          = 7;
    public const int EN_RS_PO       = 8;
    public const int EN_RS_BU       = 9;
    public const int EN_RS_VE       = 10;
    public const int EN_RS_SLI      = 11;
    public const int EN_RS_PA       = 12;
    public const int EN_RS_SLE      = 13;
    public const int EN_RS_FR       = 14;
    public const int EN_RS_SI       = 15;
    public const int EN_RS_WE       = 16;
    public const int EN_RS_CU       = 17;
    public const int EN_GOLD        = 18;
    public const int EN_EXP         = 19;
    public const int EN_DROP_ID     = 20;
    public const int EN_DROP_NUM    = 21;
    public const int EN_DROP_RATE   = 22;
    /// <summary>
    /// Five consecutive columns, so column n is EN_SK_0 + n; for example n = 4 gives 27.
    /// </summary>
    public const int EN_SK_0        = 23;
    public const int EN_SK_1        = 24;
    public const int EN_SK_2        = 25;
    public const int EN_SK_3        = 26;
    public const int EN_SK_4        = 27;
    public const int EN_MOVE        = 28;
    public const int EN_IMG         = 29;
    public const int EN_SH_Y_POS    = 30;
    public const int EN_SH_Y_SCA    = 31;
    public const int EN_AT_EFF      = 32;
    public const int EN_MAX_COUNT   = 33;

    public const int EN_STR_NAME    = 0;
    public const int EN_STR_TALK    = 1;
    public const int EN_STR_MAX_COUNT   = 2;
    /*====ENEMYインデックス====*/

    /*====MAPインデックス====*/
    public const int MAP_ID             = 0;
    /// <summary>
    /// Numeric map columns, 4 in all, with a 4-column string set after them.
    /// </summary>
    public const int MAP_PLAYER_X       = 1;
    public const int MAP_PLAYER_Y       = 2;
    public const int MAP_PLAYER_DIR     = 3;
    public const int MAP_MAX_LENGTH     = 4;

    public const int MAP_STR_DATA       = 0;
    public const int MAP_STR_CHAR       = 1;
    public const int MAP_STR_EVENT      = 2;
    public const int MAP_STR_START_EVENT    = 3;
    public const int MAP_STR_MAX_LENGTH = 4;
    /*====MAPインデックス====*/

    /*====MAPアイコンインデックス====*/
    public const int MAP_ICON_ID        = 0;
    /// <summary>
    /// Map icon columns, 4 in all, starting again at 0.
    /// </summary>
    public const int MAP_ICON_FLG       = 1;
    public const int MAP_ICON_X         = 2;
    public const int MAP_ICON_Y         = 3;
    public const int MAP_ICON_MAX_LENGTH    = 4;
    /*====MAPアイコンインデックス====*/

    /*====キャラBプログラムインデックス====*/
    public const int CH_B_ID                = 0;
    /// <summary>
    /// A two-numeric, one-string set; it restarts at 0 like the others.
    /// </summary>
    public const int CH_B_CMP_FLG           = 1;
    public const int CH_B_MAX_LENGTH        = 2;

    public const int CH_B_STR_TEXT          = 0;
    public const int CH_B_STR_MAX_LENGTH    = 1;
    /*====キャラBプログラムインデックス====*/

    /*====キャラSプログラムインデックス====*/
    public const int CH_S_ID                = 0;
    /// <summary>
    /// Numeric columns of the CH_S set, 7 in all, with a one-column string set after them.
    /// </summary>
    public const int CH_S_B_ID              = 1;
    public const int CH_S_RE_FLG            = 2;
    public const int CH_S_CMP_FLG           = 3;
    public const int CH_S_MAP_ID            = 4;
    public const int CH_S_X                 = 5;
    public const int CH_S_Y                 = 6;
    public const int CH_S_MAX_LENGTH        = 7;

    public const int CH_S_STR_TEXT          = 0;
    public const int CH_S_STR_MAX_LENGTH    = 1;
    /*====キャラSプログラムインデックス====*/

    /*====GROWTHインデックス====*/
    public const int GR_ID              = 0;
    /// <summary>
    /// The _A and _B columns come in pairs after GR_ID: the pair k (HP 0, AT 1, DF 2) sits at 1 +
    /// 2k and 2 + 2k, so AT gives 3 and 4.
    /// </summary>
    public const int GR_HP_A            = 1;
    public const int GR_HP_B            = 2;
    public const int GR_AT_A            = 3;
    public const int GR_AT_B            = 4;
    public const int GR_DF_A            = 5;
    public const int GR_DF_B            = 6;
    public const int GR_MAX_LENGTH      = 7;
    /*====GROWTHインデックス====*/
}
}
