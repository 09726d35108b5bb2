namespace AUDIO
{
    /// <summary>
    /// The BGM tracks; each name is the clip's file under Resources/Audio/BGM.
    /// </summary>
    public enum eBgmName
    {
        none,
        bgm_title,
        bgm_town,
        bgm_field,
        bgm_battle,
        jingle_result,
    }
}
