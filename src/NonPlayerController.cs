/// <summary>
/// A character on the map that is not the party: a person, a chest, an item on the ground or a
/// gate. Confirming in front of one runs its OriginalMethod.
/// </summary>
public class NonPlayerController : BaseCharacterController
{
    public enum eNpcKind
    {
        Normal,
        Treasure,
        FieldItem,
        Gate,
    }

    public eNpcKind NpcKind { get; protected set; }
    /// <summary>The shadow under the character; null when it has none.</summary>
    public UnityEngine.SpriteRenderer ShadowSprite;
    /// <summary>Whether the character plays its animation while standing.</summary>
    public bool IsIdleAnimation { get; set; }

    protected override void Awake()
    {
        base.Awake();
        CharaKind = eCharacterKind.NonPlayer;
        NpcKind = eNpcKind.Normal;
    }

    protected override void Start()
    {
        base.Start();
        CharacterManager.Instance.EntryNonPlayer(this);
    }

    /// <summary>What the character does when the player confirms in front of it.</summary>
    public virtual void OriginalMethod() { }

    /// <summary>True for a chest that counts as opened.</summary>
    public virtual bool IsCheckOpenTreasure() { return false; }
    /// <summary>True for a gate that counts as opened.</summary>
    public virtual bool IsCheckOpenGate() { return false; }
    /// <summary>True for a chest that holds ★.</summary>
    public virtual bool IsCheckTreasureHero() { return false; }
    /// <summary>True for an item on the ground still to be picked up.</summary>
    public virtual bool IsCheckCollisionItem() { return false; }
}
