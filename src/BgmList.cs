/*
 * Singleton component that exposes two inspector-set BGM choices, a result jingle and the title
 * BGM, for other code to read or replace.
 */
using UnityEngine;

public class BgmList : SingletonMonoBehaviour<BgmList>
{
  	[SerializeField]
  	private AUDIO.eBgmName resultJingle = AUDIO.eBgmName.jingle_result;
  	[SerializeField]
  	private AUDIO.eBgmName titleBgm = AUDIO.eBgmName.bgm_title;

    public AUDIO.eBgmName ResultJingle
    {
        get { return resultJingle; }
        set { resultJingle = value; }
    }
    public AUDIO.eBgmName TitleBgm
    {
        get { return titleBgm; }
        set { titleBgm = value; }
    }

    void Awake()
    {
        this.CheckInstance();
    }
}
