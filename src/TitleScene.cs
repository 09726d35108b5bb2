using UnityEngine;

/// <summary>
/// The title: its music, and the EULA until it is agreed.
/// </summary>
public class TitleScene : BaseScene
{
    /// <summary>True while the EULA is shown and waits for Yes.</summary>
    public bool IsEulaWait { get; private set; }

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
        }
    }
}
