/*
 * Names the canvases that UIManager looks up children under; the host's hold command parses a
 * member name from the text before its slash, so renaming a member changes which input it accepts.
 */
namespace UserUI
{
    /// <summary>
    /// The canvases that UIManager keeps, one per kind.
    /// </summary>
    public enum eUIKind
    {
        /// <summary>
        /// As member 0, none is the value of any unset field of this type.
        /// </summary>
        none,
        Canvas_Battle_BackGround,
        Canvas_Battle_EnemyParent,
        Canvas_Battle_Skill,
        Canvas_BigMap,
        Canvas_Capture,
        Canvas_Fade,
        Canvas_Field,
        Canvas_HelpPage,
        Canvas_HelpSelect,
        Canvas_HeroPoint,
        Canvas_List_Item,
        Canvas_Menu_Config,
        Canvas_Menu_DeepConfig,
        Canvas_Menu_Equip,
        Canvas_Menu_Recovary,
        Canvas_Menu_Status,
        Canvas_Menu_Top,
        Canvas_Pad,
        Canvas_Review,
        Canvas_Select,
        Canvas_Shop,
        /// <summary>
        /// The message window shows and fills its Window, Window/Name and Window/Text children
        /// under this canvas.
        /// </summary>
        Canvas_Talk,
        Canvas_Weather,
        Canvas_WorldSpace,
    }
}
