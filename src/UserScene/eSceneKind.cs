namespace UserScene
{
    /// <summary>
    /// The kinds of scene that register with SceneManager; each has its own event slots.
    /// </summary>
    public enum eSceneKind
    {
        Init,
        Title,
        Field,
        Menu,
        Battle,
    }
}
