/// <summary>
/// The controller's keys and the left stick's directions.
/// </summary>
public enum eHardKeyKind
{
    A,
    B,
    X,
    Y,
    L,
    R,
    Start,
    L_AxisU,
    L_AxisD,
    L_AxisL,
    L_AxisR,
}
