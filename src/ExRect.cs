/// <summary>
/// A collision rect in map cells (0.24 units a cell): its size and its offset from the owner's
/// position.
/// </summary>
public class ExRect
{
    public int marginX;
    public int marginY;
    public int sizeW;
    public int sizeH;

    public ExRect()
    {
        sizeW = 1;
        sizeH = 1;
    }

    public ExRect(int _x, int _y, int _w, int _h)
    {
        marginX = _x;
        marginY = _y;
        sizeW = _w;
        sizeH = _h;
    }

    /// <summary>True when this rect at _pos and the other at _otherPos overlap.</summary>
    public bool IsHit(UnityEngine.Vector3 _pos, ExRect _other, UnityEngine.Vector3 _otherPos)
    {
        return GetRect(_pos).Overlaps(_other.GetRect(_otherPos));
    }

    /// <summary>The rect in map units, centred on _pos moved by the margin.</summary>
    public UnityEngine.Rect GetRect(UnityEngine.Vector3 _pos)
    {
        const float CELL = BaseCharacterController.CELL_SIZE;
        float w = sizeW * CELL;
        float h = sizeH * CELL;
        // A hair smaller than the cells, so rects on neighbouring cells do not touch.
        return new UnityEngine.Rect(_pos.x + marginX * CELL - w / 2f + 0.01f, _pos.y + marginY * CELL - h / 2f + 0.01f, w - 0.02f, h - 0.02f);
    }
}
