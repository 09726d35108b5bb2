using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UserLibrary;

/// <summary>
/// The game's data: the tables the data-list events fill (row = id, columns as DLDH names them),
/// the save data and the settings.
/// </summary>
public class OriginalGameData : SingletonMonoBehaviour<OriginalGameData>
{
    #region テーブル
    public int[,] skillData = new int[0, 0];
    public string[,] skillStr = new string[0, 0];
    public bool[,] skillIs = new bool[0, 0];
    public int[,] skillEfData = new int[0, 0];
    public int[,] skillFlagData = new int[0, 0];
    public string[,] skillFlagStr = new string[0, 0];
    public string[,] skillExTalkStr = new string[0, 0];
    public int[,] charData = new int[0, 0];
    public int[,] charSkillData = new int[0, 0];
    public string[,] charStr = new string[0, 0];
    public int[,] itemData = new int[0, 0];
    public string[,] itemStr = new string[0, 0];
    public bool[,] isItem = new bool[0, 0];
    public int[,] weaponData = new int[0, 0];
    public int[,] effData = new int[0, 0];
    public string[,] effStr = new string[0, 0];
    public int[,] enemyData = new int[0, 0];
    public string[,] enemyStr = new string[0, 0];
    public int[,] expData = new int[0, 0];
    public int[,] mapData = new int[0, 0];
    public string[,] mapStr = new string[0, 0];
    public int[,] chBData = new int[0, 0];
    public string[,] chBStr = new string[0, 0];
    public int[,] chSData = new int[0, 0];
    public string[,] chSStr = new string[0, 0];
    public int[,] growData = new int[0, 0];
    /// <summary>The talk images: per character id, its image number.</summary>
    public int[,] talkCharaData = new int[0, 0];
    #endregion

    #region 設定
    public float SysBgmVol = 1f;
    public float SysSeVol = 1f;
    public bool SysFpsLow;
    public bool SysFCM = true;
    public bool SysGameClear;
    #endregion

    #region 購入
    private bool isPremium;
    /// <summary>The ★ the player holds.</summary>
    public int HeroPoint { get; set; }
    #endregion

    /// <summary>The map the game starts or continues on; -1 when none is chosen yet.</summary>
    public int UserMapID { get; set; }
    public int UserGold { get; set; }
    public int UserChapter { get; set; }
    /// <summary>The items held: a count per item id.</summary>
    public int[] dataItem = new int[0];

    private const int SKILL_SLOT = 10;
    /// <summary>Per character, its skill slots: [0] the skill id (-1 none), [1] its level, [2] 1 when ready to use.</summary>
    public int[,,] btSK_PL = new int[0, SKILL_SLOT, 3];

    private const int SAVE_SYSTEM = 0;

    void Awake()
    {
        CheckInstance();
    }

    /// <summary>
    /// Sets every save value to its new-game state.
    /// </summary>
    public void SaveDataInit()
    {
        UserMapID = -1;
        HeroPoint = 0;
    }

    private string SaveFile(int _kind, int _no)
    {
        return Path.Combine(Application.persistentDataPath, "save_" + _kind + "_" + _no + ".txt");
    }

    /// <summary>
    /// Writes (_isSave) or reads one save file: kind 0 is the settings, kind 1 number 11 the
    /// purchase data. A file not yet written reads as the defaults.
    /// </summary>
    public void SaveGameData(bool _isSave, int _kind, int _no)
    {
        var m_values = new Dictionary<string, string>();
        string m_file = SaveFile(_kind, _no);
        if (_isSave)
        {
            WriteValues(_kind, _no, m_values);
            var m_lines = new List<string>();
            foreach (var kv in m_values) { m_lines.Add(kv.Key + "=" + kv.Value); }
            File.WriteAllLines(m_file, m_lines);
            return;
        }
        if (!File.Exists(m_file)) { return; }
        foreach (string m_line in File.ReadAllLines(m_file))
        {
            int i = m_line.IndexOf('=');
            if (i > 0) { m_values[m_line.Substring(0, i)] = m_line.Substring(i + 1); }
        }
        ReadValues(_kind, _no, m_values);
    }

    private void WriteValues(int _kind, int _no, Dictionary<string, string> _v)
    {
        if (_kind == SAVE_SYSTEM)
        {
            _v["SysBgmVol"] = SysBgmVol.ToString(CultureInfo.InvariantCulture);
            _v["SysSeVol"] = SysSeVol.ToString(CultureInfo.InvariantCulture);
            _v["SysFpsLow"] = SysFpsLow.ToString();
            _v["SysFCM"] = SysFCM.ToString();
            _v["SysGameClear"] = SysGameClear.ToString();
            return;
        }
        if (_no == 11)
        {
            _v["Premium"] = isPremium.ToString();
            _v["HeroPoint"] = HeroPoint.ToString();
        }
    }

    private void ReadValues(int _kind, int _no, Dictionary<string, string> _v)
    {
        string s;
        if (_kind == SAVE_SYSTEM)
        {
            if (_v.TryGetValue("SysBgmVol", out s)) { SysBgmVol = float.Parse(s, CultureInfo.InvariantCulture); }
            if (_v.TryGetValue("SysSeVol", out s)) { SysSeVol = float.Parse(s, CultureInfo.InvariantCulture); }
            if (_v.TryGetValue("SysFpsLow", out s)) { SysFpsLow = bool.Parse(s); }
            if (_v.TryGetValue("SysFCM", out s)) { SysFCM = bool.Parse(s); }
            if (_v.TryGetValue("SysGameClear", out s)) { SysGameClear = bool.Parse(s); }
            return;
        }
        if (_no == 11)
        {
            if (_v.TryGetValue("Premium", out s)) { isPremium = bool.Parse(s); }
            if (_v.TryGetValue("HeroPoint", out s)) { HeroPoint = int.Parse(s); }
        }
    }

    /// <summary>
    /// True when the play system has no purchase data yet, so its play points start at 0.
    /// </summary>
    public bool IsInitPlaySystem()
    {
        return !File.Exists(SaveFile(1, 11));
    }

    public void UpdateSysBgm()
    {
        AudioManager.Instance.ChangeBgmVolume(SysBgmVol);
    }

    public void UpdateSysSe()
    {
        AudioManager.Instance.ChangeSeVolume(SysSeVol);
    }

    /// <summary>The low frame-rate setting: 30 frames a second instead of 60.</summary>
    public void UpdateFpsLow()
    {
        FPSManager m_fps = FPSManager.Instance;
        m_fps.FrameRateSyncType = SysFpsLow ? FPSManager.eSyncType.HalfSync : FPSManager.eSyncType.Sync;
        m_fps.UpdateFrameRateSyncCount();
    }

    /// <summary>The notification setting: the push subscription follows it.</summary>
    public void UpdateSysFCM()
    {
        if (SysFCM) { FbMessag.Instance.FCMOn(); }
        else { FbMessag.Instance.FCMOff(); }
    }

    public int GetItemArrayLength()
    {
        return itemData.GetLength(0);
    }

    /// <summary>How many of the item are held.</summary>
    public int GetItem(int _id, bool _isBattle = false)
    {
        return _id < dataItem.Length ? dataItem[_id] : 0;
    }

    /// <summary>Fills the character's skill slots from its entries in the character data.</summary>
    public void SetPlayerSkillData(int _char)
    {
        int m_chars = charSkillData.GetLength(0);
        if (btSK_PL.GetLength(0) < m_chars) { btSK_PL = new int[m_chars, SKILL_SLOT, 3]; }
        for (int j = 0; j < SKILL_SLOT; j++)
        {
            int m_id = _char < m_chars ? charSkillData[_char, j * DataListDataHeader.DLDH.CH_SK_MAX_LENGTH + DataListDataHeader.DLDH.CH_SK_ID] : -1;
            btSK_PL[_char, j, 0] = m_id;
            btSK_PL[_char, j, 1] = m_id < 0 ? 0 : charSkillData[_char, j * DataListDataHeader.DLDH.CH_SK_MAX_LENGTH + DataListDataHeader.DLDH.CH_SK_LV];
            btSK_PL[_char, j, 2] = m_id < 0 ? 0 : 1;
        }
    }

    /// <summary>The slot of the character's skill, or -1.</summary>
    public int GetBattleSkillDataID(int _kind, int _char, int _skill)
    {
        for (int j = 0; j < SKILL_SLOT; j++)
        {
            if (btSK_PL[_char, j, 0] == _skill) { return j; }
        }
        return -1;
    }

    /// <summary>True when the character's skill is ready to use.</summary>
    public bool IsCheckSkillData(int _kind, int _char, int _skill)
    {
        int m_slot = GetBattleSkillDataID(_kind, _char, _skill);
        return m_slot >= 0 && btSK_PL[_char, m_slot, 2] == 1;
    }

    /// <summary>A skill flag's uses so far and its limit; -1 and -1 outside a battle.</summary>
    public void GetSkilFlagCount(int _flag, ref int _count, ref int _max)
    {
        _count = -1;
        _max = -1;
    }

    /// <summary>The premium shop has closed.</summary>
    public void ShopEndAfterProc()
    {
        SaveGameData(true, 1, 11);
    }

    public bool IsPremium()
    {
        return isPremium;
    }

    /// <summary>The purchase of the premium item: kept with the purchase data.</summary>
    public void UpdatePremium()
    {
        isPremium = true;
        SaveGameData(true, 1, 11);
    }
}
