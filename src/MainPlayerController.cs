/// <summary>
/// The player's character: it walks as the pad or keys say, and confirms in front of it.
/// </summary>
public class MainPlayerController : BaseCharacterController
{
    protected override void Awake()
    {
        base.Awake();
        CharaKind = eCharacterKind.Player0;
        // The party walks through itself; the player is not an obstacle for the followers.
        IsColl = false;
    }

    protected override void Start()
    {
        base.Start();
        CharacterManager.Instance.EntryMainPlayer(this);
    }
}
