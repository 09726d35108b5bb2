/// <summary>
/// The scene files under Scenes/; each scene's class has the file's name.
/// </summary>
public enum eSceneName
{
    TitleScene,
    FieldScene,
    MenuScene,
    BattleScene,
}
