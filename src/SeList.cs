using AUDIO;

/// <summary>
/// The sound effect each game action plays.
/// </summary>
public class SeList : SingletonMonoBehaviour<SeList>
{
    public eSeName TalkStart = eSeName.none;
    public eSeName TalkNow = eSeName.none;
    public eSeName CanselSe = eSeName.none;
    public eSeName CameraSe = eSeName.none;
    public eSeName GetSe = eSeName.none;
    public eSeName RecovarySe = eSeName.none;
    public eSeName ShopSe = eSeName.none;
    public eSeName WindowScaleLimit = eSeName.none;

    void Awake()
    {
        CheckInstance();
    }
}
