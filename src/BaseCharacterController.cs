using UnityEngine;
using CreativeSpore.RpgMapEditor;

/// <summary>
/// A character on the field: it walks cell by cell (0.24 units) in its MoveDirection at the speed
/// of its BaseCharacterMove, turns its DirectionalAnimation, and is stopped by blocking cells and
/// characters (CharacterManager.IsCheckMove).
/// </summary>
public abstract class BaseCharacterController : MonoBehaviour
{
    public const float CELL_SIZE = 0.24f;

    public eCharacterKind CharaKind { get; protected set; }
    /// <summary>The character's id in the data.</summary>
    public int CharaNumber { get; set; }
    /// <summary>Whether others bump into this character.</summary>
    public bool IsColl = true;
    public ExRect CollRect = new ExRect();

    /// <summary>The way the character wants to walk (one of the four directions, or zero).</summary>
    public Vector3 MoveDirection { get; set; }
    public Vector3 NextMoveDirection { get; set; }
    /// <summary>Steps left to walk in MoveDirection; 0 walks on until stopped.</summary>
    public int MoveLength { get; set; }
    /// <summary>True while a step is under way.</summary>
    public bool IsNowMove { get; private set; }
    /// <summary>True while something else holds the character's direction.</summary>
    public bool IsWaitHolding { get; set; }
    /// <summary>Where the last step began.</summary>
    public Vector3 StepFrom { get; private set; }
    private Vector3 StepTo { get; set; }

    private DirectionalAnimation ___anim;
    protected DirectionalAnimation Anim
    {
        get
        {
            if (___anim == null) { ___anim = GetComponent<DirectionalAnimation>(); }
            return ___anim;
        }
    }

    /// <summary>The character's walk settings; a character without one does not walk.</summary>
    protected BaseCharacterMove Mover
    {
        get
        {
            BaseCharacterMove[] m_moves = GetComponents<BaseCharacterMove>();
            return m_moves.Length > 0 ? m_moves[0] : null;
        }
    }

    protected virtual void Awake()
    {
        StepFrom = transform.localPosition;
        StepTo = transform.localPosition;
    }

    protected virtual void Start()
    {
    }

    /// <summary>After the character was put somewhere: no step is under way.</summary>
    public void ChangePositionAfter()
    {
        StepFrom = transform.localPosition;
        StepTo = transform.localPosition;
        IsNowMove = false;
    }

    /// <summary>Stops walking after the step under way.</summary>
    public void StopMove()
    {
        MoveDirection = Vector3.zero;
        MoveLength = 0;
    }

    public ExRect GetCollRect()
    {
        return CollRect;
    }

    /// <summary>The cell the character stands on (or walks to).</summary>
    public Vector2 GetCell()
    {
        return CellOf(IsNowMove ? StepTo : transform.localPosition);
    }

    /// <summary>The cell a position is in (y grows downward).</summary>
    public static Vector2 CellOf(Vector3 _pos)
    {
        return new Vector2(Mathf.FloorToInt(_pos.x / CELL_SIZE), Mathf.FloorToInt(-_pos.y / CELL_SIZE));
    }

    /// <summary>True when the character is on or walking to the cell.</summary>
    public bool IsOnCell(Vector2 _cell)
    {
        return GetCell() == _cell;
    }

    /// <summary>The cell in front of the character, by the way it faces.</summary>
    public Vector2 GetFrontCell()
    {
        Vector2 m_cell = GetCell();
        switch (Anim.AnimDirection)
        {
        case eAnimDir.Up: return m_cell + new Vector2(0, -1);
        case eAnimDir.Left: return m_cell + new Vector2(-1, 0);
        case eAnimDir.Right: return m_cell + new Vector2(1, 0);
        default: return m_cell + new Vector2(0, 1);
        }
    }

    /// <summary>
    /// One frame of walking: a new step starts when the character wants to move and the next cell
    /// is free; a step under way goes on at the walk speed.
    /// </summary>
    public void DoMove()
    {
        BaseCharacterMove m_mover = Mover;
        if (m_mover == null) { return; }
        bool m_isWant = MoveDirection != Vector3.zero;
        m_mover.RunMoveSpeed(IsNowMove || m_isWant);
        if (!IsNowMove)
        {
            if (!m_isWant) { return; }
            UpdateDirectionAnimation();
            Vector3 m_from = CellCentre(transform.localPosition);
            Vector3 m_to = m_from + new Vector3(Mathf.Round(MoveDirection.x), Mathf.Round(MoveDirection.y), 0f) * CELL_SIZE;
            if (!CharacterManager.Instance.IsCheckMove(this, m_to)) { return; }
            StepFrom = m_from;
            StepTo = m_to;
            IsNowMove = true;
            CharacterManager.Instance.OnStepStart(this);
        }
        float m_speed = Mathf.Max(m_mover.GetMoveSpeedNotInit(), 0.01f);
        Vector3 m_pos = Vector3.MoveTowards(transform.localPosition, StepTo, m_speed * Time.deltaTime);
        transform.localPosition = new Vector3(m_pos.x, m_pos.y, transform.localPosition.z);
        if ((m_pos - StepTo).sqrMagnitude > 1e-8f) { return; }
        IsNowMove = false;
        if (MoveLength > 0 && --MoveLength == 0) { MoveDirection = Vector3.zero; }
        CharacterManager.Instance.OnStepEnd(this);
    }

    /// <summary>The centre of the cell the position is in.</summary>
    public static Vector3 CellCentre(Vector3 _pos)
    {
        Vector2 m_cell = CellOf(_pos);
        return new Vector3(m_cell.x * CELL_SIZE + CELL_SIZE / 2f, -(m_cell.y * CELL_SIZE + CELL_SIZE / 2f), _pos.z);
    }

    /// <summary>Turns the animation the way the character walks.</summary>
    public void UpdateDirectionAnimation()
    {
        Vector3 d = MoveDirection;
        if (d == Vector3.zero) { return; }
        if (Mathf.Abs(d.x) >= Mathf.Abs(d.y)) { Anim.AnimDirection = d.x > 0 ? eAnimDir.Right : eAnimDir.Left; }
        else { Anim.AnimDirection = d.y > 0 ? eAnimDir.Up : eAnimDir.Down; }
    }

    #region 隊列
    /// <summary>The one in front began a step from _pos.</summary>
    protected virtual void UpdateNextDirectionSubPlayer(Vector3 _pos) { }
    public void FollowFront(Vector3 _pos) { UpdateNextDirectionSubPlayer(_pos); }
    public virtual void ChangePartyNumber(int _number) { }
    /// <summary>The place in the line behind the main player; -1 when not in it.</summary>
    public virtual int GetPartyNumber() { return -1; }
    public virtual bool UpdateDirectionSubPlayer(bool _isCall) { return false; }
    public virtual bool IsNowFrontTraking() { return false; }
    public virtual void AddParty(int _number) { }
    public virtual void DelParty() { }
    public virtual void UpdateDirectionNpc() { }
    public virtual bool UpdateDirectionNpc(bool _isCall) { return false; }
    #endregion
}
