using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the eSceneName scenes; the loading manager drives the returned steps.
/// </summary>
public class SceneChangeManager : SingletonMonoBehaviour<SceneChangeManager>
{
    private const string SCENE_FILE_NAME = "Scenes/";

    public bool IsNowSceneChange { get; set; }

    void Awake()
    {
        CheckInstance();
    }

    /// <summary>
    /// Loads the scene and marks the change as under way until it is active.
    /// </summary>
    public IEnumerator<float> ChangeSceneAsync(eSceneName _name)
    {
        IsNowSceneChange = true;
        IEnumerator<float> m_load = ChangeSceneAsync_2(_name);
        while (m_load.MoveNext()) { yield return m_load.Current; }
        IsNowSceneChange = false;
    }

    /// <summary>
    /// Loads the scene; the caller keeps IsNowSceneChange.
    /// </summary>
    public IEnumerator<float> ChangeSceneAsync_2(eSceneName _name)
    {
        AsyncOperation m_sync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SCENE_FILE_NAME + _name);
        // Activation is held until the load reaches 0.9, as in LogoScene.
        m_sync.allowSceneActivation = false;
        while (m_sync.progress < 0.9f)
        {
            yield return m_sync.progress;
        }
        m_sync.allowSceneActivation = true;
        while (!m_sync.isDone)
        {
            yield return m_sync.progress;
        }
    }
}
