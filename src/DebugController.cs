/// <summary>
/// The development switches; all off in the game.
/// </summary>
public class DebugController : SingletonMonoBehaviour<DebugController>
{
    public bool IsDebugMessageAutoSkip;
    public bool IsDebugBattleSpeedEffect;
    public float DebugBattleSpeed = 1f;

    void Awake()
    {
        CheckInstance();
    }

    public bool IsCheckDebugProc()
    {
        return false;
    }
}
