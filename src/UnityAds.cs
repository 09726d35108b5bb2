using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Plays a video ad and reports when it ends.
/// </summary>
public class UnityAds : SingletonMonoBehaviour<UnityAds>
{
    void Awake()
    {
        CheckInstance();
    }

    /// <summary>Plays an ad; _end runs once it has finished.</summary>
    public void ShowAds(Action _end)
    {
        if (!Advertisement.IsReady()) { return; }
        ShowOptions m_options = new ShowOptions();
        m_options.resultCallback = (result) =>
        {
            if (result == ShowResult.Finished && _end != null) { _end(); }
        };
        Advertisement.Show(m_options);
    }
}
