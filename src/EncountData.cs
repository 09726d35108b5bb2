using UnityEngine;

/// <summary>
/// An encounter area on the field: a rect of cells; each step the player ends inside it counts,
/// and after its number of steps a group from the map's encounter table attacks.
/// </summary>
public class EncountData : MonoBehaviour
{
    /// <summary>The area's top-left cell and size.</summary>
    public int AreaX, AreaY, AreaW, AreaH;
    /// <summary>Steps inside the area before an encounter.</summary>
    public int EncountStep = 10;
    private int stepCount;

    void Start()
    {
        CharacterManager.Instance.EntryEncountData(this);
    }

    /// <summary>Counts a step on the cell; true when it starts an encounter.</summary>
    public bool IsCheckStep(Vector2 _cell)
    {
        if (_cell.x < AreaX || _cell.x >= AreaX + AreaW || _cell.y < AreaY || _cell.y >= AreaY + AreaH) { return false; }
        if (++stepCount < EncountStep) { return false; }
        stepCount = 0;
        return true;
    }
}
