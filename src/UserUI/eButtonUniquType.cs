namespace UserUI
{
    /// <summary>
    /// The buttons a tap hands to UIManager by their unique type.
    /// </summary>
    public enum eButtonUniquType
    {
        None,
        Back,
        Skill_Use,
        SNS,
        Capture_OK,
        Billing_Shop,
        Billing_Check,
        HeroPointCharge,
        Filed_Menu,
        Filed_Item,
        Filed_FrontCheck,
        Filed_PadChange,
        Filed_Minimap_Chapter,
        Field_Guide,
        Field_Ads,
        Shop_Up,
        Shop_Down,
        Menu_Chapter_Left,
        Menu_Chapter_Right,
        Menu_Recovary,
        Menu_Recovary_Signle,
        Menu_Recovary_All,
        Menu_Recovary_Hero,
        Menu_Status,
        Menu_Status_At,
        Menu_Status_Df,
        Menu_Status_Sk,
        Menu_Config,
        Menu_Version,
        Menu_Eula,
        Menu_Otoiawase,
        Menu_Help,
        Menu_DeppSetting,
        Menu_TitleBack,
    }
}
