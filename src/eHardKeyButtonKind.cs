/// <summary>
/// The button groups the controller's cursor moves through, one per screen part. The common
/// lists start at 850, the numbers BaseScene checks.
/// </summary>
public enum eHardKeyButtonKind
{
    None = 0,
    Common_Item_List = 850,
    Common_Item_Sel,
    Common_Skill_List,
    Common_Select,
    Comon_Consume_Top,
    Comon_Consume_ShowOnly,
    Comon_Consume_ShopDialog,
    Field_Review = 900,
    Shop_List,
    Shop_Check_Sel,
    Shop_Confirm,
    Menu_Top_Sel = 950,
    Menu_Top_Button,
    Menu_Rec,
    Menu_Weapn_List,
    Menu_Status_Sel,
    Menu_Status_Sel_0,
    Menu_Status_Sel_1,
    Menu_Status_Sel_2,
    Menu_Status_Sel_3,
    Menu_Config_Sel,
    Menu_Config_Button,
    Menu_Config_TitleBack,
    Menu_Config_Help,
    Menu_DConfig_Sel,
    Menu_DConfig_PadSize,
    Menu_DConfig_FpsMode,
    Menu_DConfig_ChangeDir,
    Menu_DConfig_BattleTalk,
    Menu_DConfig_FCM,
    Menu_DConfig_HK,
}
