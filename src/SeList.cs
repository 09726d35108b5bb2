/*
 * Holds which eSeName each game action plays, set in the inspector; the first copy becomes the
 * singleton.
 */
using AUDIO;

/// <summary>
/// The sound effect each game action plays.
/// </summary>
public class SeList : SingletonMonoBehaviour<SeList>
{
    public eSeName TalkStart = eSeName.se_talk;
    public eSeName TalkNow = eSeName.se_page;
    public eSeName CanselSe = eSeName.se_cancel;
    public eSeName CameraSe = eSeName.se_camera;
    public eSeName GetSe = eSeName.se_get;
    public eSeName RecovarySe = eSeName.se_heal;
    public eSeName ShopSe = eSeName.se_shop;
    public eSeName WindowScaleLimit = eSeName.se_window;

    /// <summary>
    /// A second copy's component is destroyed by CheckInstance.
    /// </summary>
    void Awake()
    {
        CheckInstance();
    }
}
