/// <summary>
/// The battle.
/// </summary>
public class BattleScene : BaseScene
{
    void Awake()
    {
        sceneKind = UserScene.eSceneKind.Battle;
        base.Init();
    }

    new void Start()
    {
        base.Start();
    }

    public UnityEngine.GameObject GaugeNumPrefab;
    public UnityEngine.GameObject StateIconPrefab;
    public UnityEngine.Sprite[] StateIconNumSprite = new UnityEngine.Sprite[10];

    public UnityEngine.Sprite GetNumberSprite(int _number, int _kind)
    {
        return null;
    }

    public void ViewDamageNumber()
    {
    }

    /// <summary>Readies the battle's effects before it starts.</summary>
    public void EffectBeforeLoad()
    {
    }
}
