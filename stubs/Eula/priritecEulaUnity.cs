// Stand-in for the EULA plug-in component priritecEulaUnity, as EulaLib.cs calls it: eulaInit,
// eulaCheck (has the user agreed to this version?), eulaCheckOK (the user agrees), eulaVer and
// eulaView. The agreement is kept in PlayerPrefs as the version agreed to, so it lasts across runs
// and a newer EULA version asks again. The EULA is shown by logging it; nothing is drawn. While it is
// not agreed, the view is an object "EulaView" whose agree and disagree buttons Resources/Prefabs.txt gives.
using UnityEngine;

public class priritecEulaUnity : MonoBehaviour
{
    /// <summary>The PlayerPrefs key holding the EULA version the user agreed to.</summary>
    public const string AgreedVersionKey = "priritecEula.agreedVersion";

    /// <summary>The EULA's current version.</summary>
    private const string Version = "1";

    private bool initialised;
    private GameObject view;

    public void eulaInit()
    {
        initialised = true;
        Debug.Log("eula: version " + Version + (eulaCheck() ? ", agreed" : ", not agreed yet"));
    }

    public bool eulaCheck()
    {
        return PlayerPrefs.GetString(AgreedVersionKey, "") == Version;
    }

    public void eulaCheckOK()
    {
        PlayerPrefs.SetString(AgreedVersionKey, Version);
        PlayerPrefs.Save();
        Destroy(view);
        Debug.Log("eula: agreed to version " + Version);
    }

    public string eulaVer()
    {
        return Version;
    }

    public void eulaView()
    {
        if (!initialised) Debug.Log("eula: shown before eulaInit");
        if (!eulaCheck() && view == null) view = new GameObject("EulaView");
        Debug.Log("eula: shown, version " + Version + (eulaCheck() ? " (agreed)" : " (not agreed)"));
    }
}
