/// <summary>
/// A gate on the field.
/// </summary>
public class GateController : NonPlayerController
{
    public void CreateGate(int _id, UserLibrary.GEvent _evt)
    {
    }
}
