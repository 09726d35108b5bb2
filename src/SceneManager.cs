using System.Collections.Generic;

/// <summary>
/// The scenes now loaded, each under its SceneKind.
/// </summary>
public class SceneManager : SingletonMonoBehaviour<SceneManager>
{
    private readonly Dictionary<UserScene.eSceneKind, BaseScene> sceneList = new Dictionary<UserScene.eSceneKind, BaseScene>();

    void Awake()
    {
        CheckInstance();
    }

    public void EntrySceneList(BaseScene _scene)
    {
        sceneList[_scene.SceneKind] = _scene;
    }

    public void RemoveSceneList(UserScene.eSceneKind _kind)
    {
        BaseScene m_scene;
        // A scene that was replaced keeps the newer one registered.
        if (sceneList.TryGetValue(_kind, out m_scene) && m_scene == null)
        {
            sceneList.Remove(_kind);
        }
    }

    /// <summary>
    /// The registered scene of that kind, or null while none is.
    /// </summary>
    public T GetScene<T>(UserScene.eSceneKind _kind) where T : BaseScene
    {
        BaseScene m_scene;
        if (sceneList.TryGetValue(_kind, out m_scene) && m_scene != null)
        {
            return m_scene as T;
        }
        return null;
    }
}
