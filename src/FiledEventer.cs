/*
 * Attaches event data to a GameObject, either a placed object or a character, and supplies that
 * data with the collision rectangles it needs. Start registers the eventer with CharacterManager.
 * SetRectAtion hands EvData callbacks that resolve a rect and position for each eEventerRect kind:
 * itself, the main player, party members, a non-player character, or a rect built from settings.
 * UpdateEventer, called from outside this class, advances EvData and queues this eventer for
 * removal when EvData asks for it. Character and created rects are looked up once and cached.
 * OnDrawGizmos draws the same rects in the editor.
 */
using UnityEngine;

public class FiledEventer : MonoBehaviour {

    [SerializeField]
    public EventerData EvData = new EventerData();

    public int CtrlIndex {
        get;
        set;
    }

    /// <summary>
    /// Cache flags: each lookup below runs once and keeps its result, so later changes to the
    /// character component or its collision rect are not seen.
    /// </summary>
    private bool IsGetCharacterRect;
    private bool IsGetAttachCharacter;
    private bool isAttachCharacter;
    private ExRect getCharacterRect = new ExRect();

    private bool IsNewCreateRect;
    private ExRect newCreateRect = new ExRect();

    /// <summary>
    /// Handed to EvData only when a character is attached. It reports whether this GameObject is
    /// active in the hierarchy.
    /// </summary>
    private bool IsAttachCharacterActive()
    {
        // 自身が表示されていれば
        if( !gameObject.activeInHierarchy ) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills _rect and _pos for one eEventerRect kind. None and an unattached Self only zero the
    /// sizes, so the margins and any other fields of the passed rect keep their old values.
    /// </summary>
    private void GetEventerRect( EventerData.eEventerRect _e, ref ExRect _rect, ref Vector3 _pos )
    {
        switch( _e ) {

            case EventerData.eEventerRect.None :
                _rect.sizeW = 0;
                _rect.sizeH = 0;
                _pos = transform.position;
            break;

            case EventerData.eEventerRect.Self :

                // 自身がアタッチされていれば
                if( IsAttachCharacter() ) {
                    _rect = GetCharacterRect();
                }
                else {
                    _rect.sizeW = 0;
                    _rect.sizeH = 0;
                }

                _pos = transform.position;

            break;

            // PlayerParty resolves to the main player here. Other party members are reached only
            // through GetEventerRects.
            case EventerData.eEventerRect.MainPlayer :
                case EventerData.eEventerRect.PlayerParty :
                _rect = CharacterManager.Instance.GetMainPlayerCollRect();
                _pos = CharacterManager.Instance.GetMainPlayerPosition();
            break;

            case EventerData.eEventerRect.MainPlayerFrontCheck :
                _rect = CharacterManager.Instance.GetMainPlayerFrontCheckRect();
               _pos = CharacterManager.Instance.GetMainPlayerPosition();
            break;

            case EventerData.eEventerRect.NewCreate :
                _rect = GetNewCreateRect();
                _pos = transform.position;

                // サイズが偶数なら、X軸、Y軸に、半分ずつズラしてあげる
                if( EvData.RectSetting.NewCreateRect.sizeW%2 == 0 ) {
                    // Parity is tested on the configured NewCreateRect sizes, not the cached rect.
                    // A sizeW of 4 shifts x by 0.12 and a sizeW of 3 leaves x alone. An even sizeH
                    // likewise shifts y by -0.12.
                    _pos.x += 0.12f;
                }

                if( EvData.RectSetting.NewCreateRect.sizeH%2 == 0 ) {
                    _pos.y += -0.12f;
                }

            break;

            case EventerData.eEventerRect.NonPlayer :
                // TargetTriggerIndex selects which non-player character CharacterManager resolves.
                _rect = CharacterManager.Instance.GetNonPlayerCollRect( EvData.RectSetting.TargetTriggerIndex );
                _pos = CharacterManager.Instance.GetNonPlayerPosition( EvData.RectSetting.TargetTriggerIndex );
            break;
        }
    }

    /// <summary>
    /// Index -1 is the main player, and 0 and up index sub players. Any kind other than PlayerParty
    /// leaves _rect and _pos untouched.
    /// </summary>
    private void GetEventerRects( EventerData.eEventerRect _e, int _index, ref ExRect _rect, ref Vector3 _pos )
    {
        if( _e == EventerData.eEventerRect.PlayerParty ) {
            if( _index == -1 ) {
                _rect = CharacterManager.Instance.GetMainPlayerCollRect();
                _pos = CharacterManager.Instance.GetMainPlayerPosition();
            }
            else {
                _rect = CharacterManager.Instance.GetSubPlayerCollRect( _index );
                _pos = CharacterManager.Instance.GetSubPlayerPosition( _index );
            }
        }
    }


    private EmotionController emoCtrl;
    public EmotionController EmoCtrl {
        get {
            // Searched again on every access until a child EmotionController is found.
            if( emoCtrl == null ) {
                emoCtrl = gameObject.GetComponentInChildren<EmotionController>();
            }

            return emoCtrl;
        }
    }

    /// <summary>
    /// Subclasses that override Awake or Start must call the base version to keep the CtrlIndex
    /// reset and the registration with CharacterManager.
    /// </summary>
    protected virtual void Awake()
    {
        Init();
    }

    protected void Init()
    {
        CtrlIndex = 0;
    }

	// Use this for initialization
	protected virtual void Start ()
    {
        // RemoveEventer later receives CtrlIndex, which Init sets to 0 and outside code can set
        // through the public setter.
        CharacterManager.Instance.EntryEventer( this );
    }

    public bool UpdateEventer()
    {
        bool IsDeleteCheck = false;
        // EvData decides both the return value and whether this eventer should be deleted.
        bool m_ret = EvData.UpdateEventer( ref IsDeleteCheck );

        // フェードが終了していたら削除対象
        if( IsDeleteCheck ) {
            // Deletion is queued through AddListDeleter rather than done in this call. The
            // callback removes the entry by CtrlIndex, then destroys only this component when it
            // sits on a character, so the character survives, or else the whole GameObject.
            CharacterManager.Instance.AddListDeleter( () => {

                CharacterManager.Instance.RemoveEventer( CtrlIndex );

                // 自身がアタッチされていれば、自身のみを削除
                if( IsAttachCharacter() ) {
                    Destroy( this );
                }
                else {
                    // 生成されたオブジェクト丸ごと削除
                    Destroy( gameObject );
                }

            } );
        }

        return m_ret;
    }

    /// <summary>
    /// やっとこさ、矩形計算メンバ関数のセット
    /// </summary>
    public void SetRectAtion()
    {
        // 装着しているはずだったら
        if( IsAttachCharacter() ) {
            // Hands EvData the rect callbacks. The active-check delegate goes only to eventers on
            // a character; the others get null.
            EvData.SetRectDelegate( GetEventerRect, GetEventerRects, IsAttachCharacterActive );
        }
        else {
            EvData.SetRectDelegate( GetEventerRect, GetEventerRects , null );
        }
    }

    protected virtual void OnDrawGizmos()
    {
        // 当たり判定の領域を実際に描いちゃう
        if( EvData.IsRect ) {
            Gizmos.color = new Color( 0.4f,0.4f,1f,0.5f );

            ExRect rect = new ExRect();
            Vector3 pos = new Vector3();

            // Ordinary kinds draw one cube. PlayerParty loops from i = -1 up to the sub-player
            // count, so 2 sub players gives i = -1, 0, 1 and three cubes.
            if( EvData.RectSetting.SelfTrigger != EventerData.eEventerRect.PlayerParty ) {
                GetEventerRect( EvData.RectSetting.SelfTrigger, ref rect, ref pos );
                DrawGizmosCube( false , rect, pos );
            }
            else {
                int m_playerLength = CharacterManager.Instance.GetSubPlayerLength();

                for( int i=-1; i<m_playerLength; i++ ) {
                    GetEventerRects( EvData.RectSetting.SelfTrigger, i, ref rect, ref pos );
                    DrawGizmosCube( false, rect, pos );
                }
            }
        }
    }

    protected void DrawGizmosCube( bool _isWire, ExRect _rect, Vector3 _pos )
    {
        // The center is offset by the margins and the size is scaled, both in units of CELL_SIZE,
        // and the cube has zero depth. Example: a marginX of 1 moves the center one CELL_SIZE to
        // the right of _pos.x.
        if( _isWire ) {
            Gizmos.DrawWireCube( new Vector3( _pos.x + _rect.marginX * BaseCharacterController.CELL_SIZE , _pos.y + _rect.marginY * BaseCharacterController.CELL_SIZE ,  _pos.z ) , new Vector3(  _rect.sizeW * BaseCharacterController.CELL_SIZE , _rect.sizeH * BaseCharacterController.CELL_SIZE ,  0 ) );
        }
        else {
            Gizmos.DrawCube( new Vector3( _pos.x + _rect.marginX * BaseCharacterController.CELL_SIZE , _pos.y + _rect.marginY * BaseCharacterController.CELL_SIZE ,  _pos.z ) , new Vector3(  _rect.sizeW * BaseCharacterController.CELL_SIZE , _rect.sizeH * BaseCharacterController.CELL_SIZE ,  0 ) );
        }
    }

    private ExRect GetCharacterRect()
    {
        // すでに一度取得しているなら
        if( IsGetCharacterRect ) {
            return getCharacterRect;
        }

        // もし取得していないなら
        IsGetCharacterRect = true;
        // Needs a BaseCharacterController on this GameObject. Its only caller, the Self case,
        // checks IsAttachCharacter first.
        getCharacterRect = gameObject.GetComponent<BaseCharacterController>().GetCollRect();

        return getCharacterRect;
    }

    private bool IsAttachCharacter()
    {
        if( IsGetAttachCharacter ) {
            return isAttachCharacter;
        }

        IsGetAttachCharacter = true;
        isAttachCharacter = gameObject.GetComponent<BaseCharacterController>() != null ;
        return isAttachCharacter;
    }

    private ExRect GetNewCreateRect()
    {
        if( IsNewCreateRect ) {
            return  newCreateRect;
        }

        IsNewCreateRect = true;
        // Built once from RectSetting for this GameObject and reused for every later query.
        newCreateRect = EvData.RectSetting.GetNewCreateRect( gameObject );

        return newCreateRect;
    }

}
