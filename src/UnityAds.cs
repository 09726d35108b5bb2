using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Plays a video ad and reports when it ends.
/// </summary>
public class UnityAds : SingletonMonoBehaviour<UnityAds>
{
    /// <summary>The ★ a finished ad gives.</summary>
    private const int AD_HERO_POINT = 1;

    void Awake()
    {
        CheckInstance();
    }

    /// <summary>Plays an ad; once it has finished it gives its ★, then _end runs.</summary>
    public void ShowAds(Action _end)
    {
        if (!Advertisement.IsReady()) { return; }
        ShowOptions m_options = new ShowOptions();
        m_options.resultCallback = (result) =>
        {
            if (result != ShowResult.Finished) { return; }
            OriginalGameData.Instance.HeroPoint += AD_HERO_POINT;
            FbAnalytics.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_ADS_STAR);
            if (_end != null) { _end(); }
        };
        Advertisement.Show(m_options);
    }
}
