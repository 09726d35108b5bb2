/// <summary>
/// The kinds of character on the field.
/// </summary>
public enum eCharacterKind
{
    None,
    Player0,
    Sub,
    NonPlayer,
}
