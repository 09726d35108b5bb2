namespace AUDIO
{
    /// <summary>
    /// The sound effects; each name is the clip's file under Resources/Audio/SE.
    /// </summary>
    public enum eSeName
    {
        none,
        se_hit,
        se_heal,
        se_get,
        se_open,
        se_encount,
        se_talk,
        se_page,
        se_cancel,
        se_camera,
        se_shop,
        se_window,
    }
}
