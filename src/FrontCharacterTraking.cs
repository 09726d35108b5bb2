using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A follower's trail: each place the one in front began a step from, walked to in turn, so the
/// line keeps its order.
/// </summary>
public class FrontCharacterTraking
{
    private readonly Queue<Vector3> trail = new Queue<Vector3>();

    /// <summary>True while the follower walks its trail.</summary>
    public bool IsNowWalking { get; private set; }

    /// <summary>The one in front left _pos: the follower walks there next.</summary>
    public void CheckNextDirection(BaseCharacterController _ctrl, Vector3 _pos, int _partyNumber)
    {
        trail.Enqueue(BaseCharacterController.CellCentre(_pos));
    }

    /// <summary>Sets the follower's direction towards the next place of its trail; false when it has arrived.</summary>
    public bool UpdateFrontTraking(BaseCharacterController _ctrl, int _partyNumber, bool _isCall)
    {
        if (_ctrl.IsNowMove)
        {
            IsNowWalking = true;
            return true;
        }
        while (trail.Count > 0)
        {
            Vector3 d = trail.Peek() - _ctrl.transform.localPosition;
            d.z = 0f;
            if (d.sqrMagnitude < 1e-6f) { trail.Dequeue(); continue; }
            _ctrl.MoveDirection = Mathf.Abs(d.x) >= Mathf.Abs(d.y) ? new Vector3(Mathf.Sign(d.x), 0f, 0f) : new Vector3(0f, Mathf.Sign(d.y), 0f);
            IsNowWalking = true;
            return true;
        }
        _ctrl.MoveDirection = Vector3.zero;
        IsNowWalking = false;
        return false;
    }

    public void Clear()
    {
        trail.Clear();
        IsNowWalking = false;
    }
}
