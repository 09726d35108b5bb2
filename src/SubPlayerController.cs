/*
 * Controls one party sub-character that follows the character ahead of it. Awake tags the object
 * as a sub character and Start registers it with CharacterManager. After that, direction updates
 * are handed to its own FrontCharacterTraking, with PartyNumber as its place in the line.
 */
using UnityEngine;
using CreativeSpore.RpgMapEditor;

/// <summary>
/// サブプレイヤーの管理クラスです。
/// １名あたり１つの管理を行います。
/// </summary>
public class SubPlayerController : BaseCharacterController
{
    // パーティマネージャに登録する順番
    [SerializeField, Range(0, 10), Tooltip("隊列の番号を設定してください。\n番号が若い順に整列されます。")]
    private int partyNumber;
    public int PartyNumber
    {
        get { return partyNumber; }
        set { partyNumber = value; }
    }

    public int CharaDataListID { get; set; }    // どのキャラクターのデータか判定するID

    #region 初期化・更新処理

    #region 初期化・更新処理
    protected override void Awake()
    {
        base.Awake();

        // SubPlayerController であることを設定
        CharaKind = eCharacterKind.Sub;
    }
    protected override void Start()
    {
        base.Start();

        // Registration waits for Start, so base Awake and base.Start have run before
        // CharacterManager sees this object.
        CharacterManager.Instance.EntrySubPlayer(this);
    }
    #endregion
    #endregion

    #region 処理

    #region 各種動作要素

    /// <summary>
    /// Each sub-character owns a separate tracker, so the follow state is kept per character.
    /// </summary>
    private FrontCharacterTraking FrontTraking = new FrontCharacterTraking();

    #endregion

    #region プレイヤー座標関連処理です。

    protected override void UpdateNextDirectionSubPlayer(Vector3 _pos)
    {
        FrontTraking.CheckNextDirection(this, _pos, PartyNumber);
    }

    public override void ChangePartyNumber(int _number)
    {
        PartyNumber = _number;
    }

    #endregion

    #region パーティの状態です。
    public override int GetPartyNumber()
    {
        return PartyNumber;
    }

    /// <summary>
    /// Returns the follow result unchanged. When the character starts hidden, the first update in
    /// which the tracker reports walking also calls OffHide.
    /// </summary>
    public override bool UpdateDirectionSubPlayer(bool _isCall)
    {

        bool ret = FrontTraking.UpdateFrontTraking(this, PartyNumber, _isCall);
        if (IsInitHide)
        {
            if (FrontTraking.IsNowWalking)
            {
                OffHide();
            }
        }
        return ret;
    }
    #endregion

    #region OnHide
    private bool IsInitHide = false;
    private float HidePrevAlpha;

    public void OnHide()
    {
    }

    public void OffHide()
    {
    }
    #endregion

    #endregion
}
