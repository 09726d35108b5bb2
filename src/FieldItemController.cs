/// <summary>
/// An item lying on the field.
/// </summary>
public class FieldItemController : NonPlayerController
{
    public void CreateFieldItem(int _id, UserLibrary.GEvent _evt)
    {
    }

    public void ShowEffect()
    {
    }
}
