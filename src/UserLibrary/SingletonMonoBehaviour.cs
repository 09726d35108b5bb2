namespace UserLibrary
{
    /// <summary>The library's spelling of the singleton base: it shares the global one's Instance.</summary>
    public class SingletonMonoBehaviour<T> : global::SingletonMonoBehaviour<T> where T : UnityEngine.MonoBehaviour
    {
    }
}
