using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The title: its music and news, the EULA until it is agreed, then a tap or key A starts the game: from
/// the save if there is one, else at the start map.
/// </summary>
public class TitleScene : BaseScene
{
    /// <summary>True while the EULA is shown and waits for Yes.</summary>
    public bool IsEulaWait { get; private set; }
    /// <summary>True once the game is starting.</summary>
    public bool IsGameStart { get; private set; }
    /// <summary>The news panel: up while the title is.</summary>
    private NewsLib news = new NewsLib();

    void Awake()
    {
        sceneKind = UserScene.eSceneKind.Title;
        base.Init();
    }

    new void Start()
    {
        base.Start();
    }

    /// <summary>Set up once the scene has loaded: the title music, then the EULA if not yet agreed.</summary>
    public void LoadAfterInitSetting(bool _isInit)
    {
        AudioManager.Instance.PlayBgm(BgmList.Instance.TitleBgm.GetName());
        news.NewsShow();
        if (!EulaLib.Instance.IsAgree())
        {
            EulaLib.Instance.Show();
            IsEulaWait = true;
        }
    }

    void Update()
    {
        if (IsSceneChange()) { return; }
        OnSceneChangeAfter();

        if (IsEulaWait)
        {
            bool m_isYes = false;
            if (UIManager.Instance.IsButtonEventYesNo(ref m_isYes) && m_isYes)
            {
                EulaLib.Instance.Agree();
                IsEulaWait = false;
            }
            return;
        }

        if (IsGameStart) { return; }
        if (TouchManager.Instance.GetTouch(TouchManager.eTouchState.Clicked) ||
            HardKeyManager.Instance.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down))
        {
            GameStart();
        }
    }

    /// <summary>Changes to the field through the loading screen.</summary>
    private void GameStart()
    {
        IsGameStart = true;
        news.NewsHide();
        UIManager.Instance.EventSystemDisable();
        LoadingManager m_load = LoadingManager.Instance;
        m_load.InitAction(true, false);
        m_load.SetAction(ChangeScene, 2);
        m_load.LoadStart();
    }

    private IEnumerator<float> ChangeScene()
    {
        SceneChangeManager m_change = SceneChangeManager.Instance;
        m_change.IsNowSceneChange = true;
        IEnumerator<float> m_scene = m_change.ChangeSceneAsync_2(eSceneName.FieldScene);
        while (m_scene.MoveNext()) { yield return m_scene.Current; }
        LoadingManager.Instance.NowProcCount++;

        FieldScene m_field = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        while (m_field == null)
        {
            yield return -1f;
            m_field = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        }
        IEnumerator<float> m_map = m_field.LoadingMapData(OriginalGameData.Instance.UserMapID, true);
        while (m_map.MoveNext()) { yield return m_map.Current; }
        LoadingManager.Instance.NowProcCount++;
        m_change.IsNowSceneChange = false;
    }
}
