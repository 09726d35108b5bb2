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

    /// <summary>The map icons per map: each [kind, flag, x, y].</summary>
    public int[][][] mapIconData = new int[0][][];

    #region 設定
    public float SysBgmVol = 1f;
    public float SysSeVol = 1f;
    public bool SysFpsLow;
    public bool SysFCM = true;
    public bool SysGameClear;
    public float SysPadAlpha = 1f;
    public float SysMapAlpha = 1f;
    /// <summary>The pad's size: 0 small, 1 middle, 2 large.</summary>
    public int SysPadSize = 1;
    /// <summary>The time a turn on the spot takes: 0 none, 1 short, 2 long.</summary>
    public int SysDirTime = 1;
    /// <summary>The battle talk's speed: 0 fast, 1 normal, 2 slow.</summary>
    public int SysTalkTime = 1;
    /// <summary>The settings kept as numbers (eSys).</summary>
    public Dictionary<eSys, int> dataSys = new Dictionary<eSys, int> { { eSys.Pad, 0 } };
    public bool SysPadFixed
    {
        get { return dataSys[eSys.Pad] == 1; }
        set { dataSys[eSys.Pad] = value ? 1 : 0; }
    }
    #endregion

    #region 購入
    private bool isPremium;
    private int heroPoint;
    /// <summary>The ★ the player holds; the field's count shows each change.</summary>
    public int HeroPoint
    {
        get { return heroPoint; }
        set
        {
            heroPoint = value;
            FieldScene m_field = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
            if (m_field != null) { m_field.SetStartCountText(); }
        }
    }
    #endregion

    /// <summary>The map the game starts or continues on; -1 when none is chosen yet.</summary>
    public int UserMapID { get; set; }
    /// <summary>The player's cell on that map; -1 for the map's start cell.</summary>
    public int UseMapX { get; set; }
    public int UseMapY { get; set; }
    public int UserGold { get; set; }
    /// <summary>The chapter in progress, 1-based, and its step.</summary>
    public int UserChapter { get; set; }
    public int UserChapterSmall { get; set; }
    /// <summary>Seconds played.</summary>
    public int UserPlayTime { get; private set; }
    private float playTimeCount;
    public int UserWeather { get; set; }
    /// <summary>The item on the field's item button; -1 none.</summary>
    public int UserSelectItem { get; set; }
    /// <summary>The game has been cleared once: a new game keeps some things.</summary>
    public bool NewGamePlus { get; set; }
    /// <summary>The map's BGM and the encounter's SE (AUDIO numbers).</summary>
    public int TableBGM { get; set; }
    public int TableSE { get; set; }
    /// <summary>While an event plays, the field's autosaves wait.</summary>
    public bool IsAutoSaveNowEventSkip { get; set; }
    /// <summary>A script turned the autosave off.</summary>
    public bool IsEventAutoSaveSkip { get; set; }

    public const int PARTY_MAX = 4;
    /// <summary>The party's character ids in order; -1 an empty place.</summary>
    public int[] dataParty = { 0, -1, -1, -1 };
    public int BattlePartyLength { get; private set; }
    /// <summary>Per character: [0] level, [1] EXP, [2] weapon item id, [3] armour item id (-1 none).</summary>
    public int[][] dataChara = new int[0][];
    /// <summary>The party's HP, shared by its members.</summary>
    private int partyHp;
    /// <summary>The items held: a count per item id.</summary>
    public int[] dataItem = new int[0];
    public const int ITEM_MAX = 99;
    /// <summary>The chests opened and the items picked up, by id.</summary>
    private readonly HashSet<int> treasureOpen = new HashSet<int>();
    private readonly HashSet<int> fieldItemGet = new HashSet<int>();

    /// <summary>The enemies of the coming battle, and whether it is a boss (no escape).</summary>
    public int[] BattleEnemy = new int[0];
    public bool IsBossBattle { get; private set; }

    public void SetBattleEnemy(int[] _enemy, bool _isBoss)
    {
        BattleEnemy = _enemy;
        IsBossBattle = _isBoss;
    }

    public enum eLocationKind
    {
        Field,
    }

    /// <summary>The state icons' places in OriginalTexture.StIconSprite.</summary>
    public enum eStateIcon
    {
        Poison,
        DPSick,
        Denfence,
        Guard,
        Plus = 10,
        PlusUp = 14,
        MinusUp = 18,
    }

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
        UseMapX = -1;
        UseMapY = -1;
        UserGold = 0;
        UserChapter = 1;
        UserChapterSmall = -1;
        UserPlayTime = 0;
        UserWeather = 0;
        UserSelectItem = -1;
        dataParty = new int[] { 0, -1, -1, -1 };
        int m_chars = charData.GetLength(0);
        dataChara = new int[m_chars][];
        for (int i = 0; i < m_chars; i++)
        {
            dataChara[i] = new int[] { charData[i, DataListDataHeader.DLDH.CH_INIT_LV], 0, -1, -1 };
        }
        dataItem = new int[itemData.GetLength(0)];
        treasureOpen.Clear();
        fieldItemGet.Clear();
        GEvent m_evt = GEvent.Instance;
        System.Array.Clear(m_evt.Flag, 0, m_evt.Flag.Length);
        // Flag 0 is always on: what needs no flag names it.
        m_evt.Flag[0] = true;
        SetBattlePartyLength();
        partyHp = GetPartyMaxHP();
    }

    /// <summary>True when a game has been saved, so the title continues it.</summary>
    public bool IsGameData()
    {
        return File.Exists(SaveFile(1, 0)) && ReadFile(SaveFile(1, 0)).ContainsKey("UserMapID");
    }

    /// <summary>One file per kind: 0 the settings, 1 the user data.</summary>
    private string SaveFile(int _kind, int _no)
    {
        return Path.Combine(Application.persistentDataPath, "save_" + _kind + ".txt");
    }

    private static Dictionary<string, string> ReadFile(string _file)
    {
        var m_values = new Dictionary<string, string>();
        if (!File.Exists(_file)) { return m_values; }
        foreach (string m_line in File.ReadAllLines(_file))
        {
            int i = m_line.IndexOf('=');
            if (i > 0) { m_values[m_line.Substring(0, i)] = m_line.Substring(i + 1); }
        }
        return m_values;
    }

    /// <summary>
    /// Writes (_isSave) or reads a part of the save: kind 0 is the settings; kind 1 the user data,
    /// part 9 the game's progress, 10 the purchases, any other part both. Writing a part keeps the
    /// others in the file; a value not yet written reads as its default.
    /// </summary>
    public void SaveGameData(bool _isSave, int _kind, int _no)
    {
        string m_file = SaveFile(_kind, _no);
        Dictionary<string, string> m_values = ReadFile(m_file);
        if (_isSave)
        {
            WriteValues(_kind, _no, m_values);
            var m_lines = new List<string>();
            foreach (var kv in m_values) { m_lines.Add(kv.Key + "=" + kv.Value); }
            File.WriteAllLines(m_file, m_lines);
            return;
        }
        ReadValues(_kind, _no, m_values);
    }

    /// <summary>Saves the game's progress where the code asks for it, unless an event holds the autosave.</summary>
    public void ProcAutoSave(int _location, int _kind, int _no, bool _isForce = false)
    {
        if (!_isForce && (IsAutoSaveNowEventSkip || IsEventAutoSaveSkip)) { return; }
        Debug.Log("autosave (" + _location + ")");
        MainPlayerPositionSave();
        SaveGameData(true, _kind, _no);
    }

    /// <summary>Saves the settings.</summary>
    public void ProcAutoSaveSystem()
    {
        SaveGameData(true, SAVE_SYSTEM, 1);
    }

    private static string Join(IEnumerable<int> _values) { return string.Join(",", _values); }
    private static int[] Split(string _text)
    {
        if (string.IsNullOrEmpty(_text)) { return new int[0]; }
        return System.Array.ConvertAll(_text.Split(','), int.Parse);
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
            _v["SysPadAlpha"] = SysPadAlpha.ToString(CultureInfo.InvariantCulture);
            _v["SysMapAlpha"] = SysMapAlpha.ToString(CultureInfo.InvariantCulture);
            _v["SysPadSize"] = SysPadSize.ToString();
            _v["SysDirTime"] = SysDirTime.ToString();
            _v["SysTalkTime"] = SysTalkTime.ToString();
            _v["SysPad"] = dataSys[eSys.Pad].ToString();
            return;
        }
        if (_no != 10)
        {
            _v["UserMapID"] = UserMapID.ToString();
            _v["UseMap"] = UseMapX + "," + UseMapY;
            _v["UserGold"] = UserGold.ToString();
            _v["UserChapter"] = UserChapter + "," + UserChapterSmall;
            _v["UserPlayTime"] = UserPlayTime.ToString();
            _v["UserWeather"] = UserWeather.ToString();
            _v["UserSelectItem"] = UserSelectItem.ToString();
            _v["NewGamePlus"] = NewGamePlus.ToString();
            _v["Party"] = Join(dataParty);
            _v["PartyHp"] = partyHp.ToString();
            for (int i = 0; i < dataChara.Length; i++) { _v["Chara" + i] = Join(dataChara[i]); }
            _v["Item"] = Join(dataItem);
            _v["Treasure"] = Join(treasureOpen);
            _v["FieldItem"] = Join(fieldItemGet);
            var m_flags = new List<int>();
            bool[] m_flag = GEvent.Instance.Flag;
            for (int i = 0; i < m_flag.Length; i++) { if (m_flag[i]) { m_flags.Add(i); } }
            _v["Flag"] = Join(m_flags);
        }
        if (_no != 9)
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
            if (_v.TryGetValue("SysPadAlpha", out s)) { SysPadAlpha = float.Parse(s, CultureInfo.InvariantCulture); }
            if (_v.TryGetValue("SysMapAlpha", out s)) { SysMapAlpha = float.Parse(s, CultureInfo.InvariantCulture); }
            if (_v.TryGetValue("SysPadSize", out s)) { SysPadSize = int.Parse(s); }
            if (_v.TryGetValue("SysDirTime", out s)) { SysDirTime = int.Parse(s); }
            if (_v.TryGetValue("SysTalkTime", out s)) { SysTalkTime = int.Parse(s); }
            if (_v.TryGetValue("SysPad", out s)) { dataSys[eSys.Pad] = int.Parse(s); }
            return;
        }
        if (_no != 10 && _v.TryGetValue("UserMapID", out s))
        {
            UserMapID = int.Parse(s);
            int[] m_pos = Split(_v["UseMap"]);
            UseMapX = m_pos[0];
            UseMapY = m_pos[1];
            UserGold = int.Parse(_v["UserGold"]);
            int[] m_chapter = Split(_v["UserChapter"]);
            UserChapter = m_chapter[0];
            UserChapterSmall = m_chapter[1];
            UserPlayTime = int.Parse(_v["UserPlayTime"]);
            UserWeather = int.Parse(_v["UserWeather"]);
            UserSelectItem = int.Parse(_v["UserSelectItem"]);
            NewGamePlus = bool.Parse(_v["NewGamePlus"]);
            dataParty = Split(_v["Party"]);
            partyHp = int.Parse(_v["PartyHp"]);
            for (int i = 0; i < dataChara.Length; i++) { if (_v.TryGetValue("Chara" + i, out s)) { dataChara[i] = Split(s); } }
            int[] m_items = Split(_v["Item"]);
            System.Array.Copy(m_items, dataItem, Mathf.Min(m_items.Length, dataItem.Length));
            treasureOpen.Clear();
            treasureOpen.UnionWith(Split(_v["Treasure"]));
            fieldItemGet.Clear();
            fieldItemGet.UnionWith(Split(_v["FieldItem"]));
            bool[] m_flag = GEvent.Instance.Flag;
            System.Array.Clear(m_flag, 0, m_flag.Length);
            foreach (int m_no in Split(_v["Flag"])) { m_flag[m_no] = true; }
            SetBattlePartyLength();
        }
        if (_no != 9)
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
        return !ReadFile(SaveFile(1, 10)).ContainsKey("Premium");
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

    /// <summary>Fills the character's skill slots from its entries in the character data; a skill is usable from its level on.</summary>
    public void SetPlayerSkillData(int _char)
    {
        int m_chars = charSkillData.GetLength(0);
        if (btSK_PL.GetLength(0) < m_chars) { btSK_PL = new int[m_chars, SKILL_SLOT, 3]; }
        for (int j = 0; j < SKILL_SLOT; j++)
        {
            int m_id = _char < m_chars ? charSkillData[_char, j * DataListDataHeader.DLDH.CH_SK_MAX_LENGTH + DataListDataHeader.DLDH.CH_SK_ID] : -1;
            btSK_PL[_char, j, 0] = m_id;
            btSK_PL[_char, j, 1] = m_id < 0 ? 0 : charSkillData[_char, j * DataListDataHeader.DLDH.CH_SK_MAX_LENGTH + DataListDataHeader.DLDH.CH_SK_LV];
            btSK_PL[_char, j, 2] = m_id < 0 || GetLevel(_char) < btSK_PL[_char, j, 1] ? 0 : 1;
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
        SaveGameData(true, 1, 10);
    }

    #region 位置と時間
    /// <summary>Keeps the player's cell from its position on the map.</summary>
    public void SetUserMapPosition(Vector3 _pos)
    {
        Vector2 m_cell = BaseCharacterController.CellOf(_pos);
        UseMapX = (int)m_cell.x;
        UseMapY = (int)m_cell.y;
    }

    /// <summary>Keeps the player's cell, for the menu and the save.</summary>
    public void MainPlayerPositionSave()
    {
        MainPlayerController m_main = CharacterManager.Instance.CtrlMain;
        if (m_main != null) { SetUserMapPosition(m_main.transform.localPosition); }
    }

    /// <summary>Counts the play time by the frames' real time.</summary>
    public void UpdatePlayTime()
    {
        playTimeCount += Time.unscaledDeltaTime;
        while (playTimeCount >= 1f)
        {
            playTimeCount -= 1f;
            UserPlayTime++;
        }
    }
    #endregion

    #region パーティ
    public void SetBattlePartyLength()
    {
        BattlePartyLength = GetPartyLength();
    }

    public int GetPartyLength()
    {
        int m_count = 0;
        foreach (int m_id in dataParty) { if (m_id >= 0) { m_count++; } }
        return m_count;
    }

    /// <summary>The character joins the first empty place, with full HP; false when it is in or the party is full.</summary>
    public bool AddParty(int _id)
    {
        if (System.Array.IndexOf(dataParty, _id) >= 0) { return false; }
        int m_slot = System.Array.IndexOf(dataParty, -1);
        if (m_slot < 0) { return false; }
        dataParty[m_slot] = _id;
        SetBattlePartyLength();
        partyHp += CalcHP(_id);
        return true;
    }

    public int GetLevel(int _id)
    {
        return dataChara[_id][0];
    }

    /// <summary>A stat by growth: its base, plus its growth for each level past the first.</summary>
    private int Grow(int _id, int _baseCol, int _growCol)
    {
        return growData[_id, _baseCol] + growData[_id, _growCol] * (GetLevel(_id) - 1);
    }

    /// <summary>The equipment's bonus to a stat by its effect type (0 and 1 HP, 2 AT, 3 DF, as the menu shows them).</summary>
    private int EquipBonus(int _item, int _stat)
    {
        if (_item < 0) { return 0; }
        int m_weapon = itemData[_item, DataListDataHeader.DLDH.IT_WE];
        if (m_weapon < 0) { return 0; }
        int m_bonus = 0;
        if (weaponData[m_weapon, DataListDataHeader.DLDH.WE_ST_0] == _stat) { m_bonus += weaponData[m_weapon, DataListDataHeader.DLDH.WE_ST_VA_0]; }
        if (weaponData[m_weapon, DataListDataHeader.DLDH.WE_ST_1] == _stat) { m_bonus += weaponData[m_weapon, DataListDataHeader.DLDH.WE_ST_VA_1]; }
        return m_bonus;
    }

    public int CalcHP(int _id)
    {
        int[] m_chara = dataChara[_id];
        return Grow(_id, DataListDataHeader.DLDH.GR_HP_B, DataListDataHeader.DLDH.GR_HP_A)
            + EquipBonus(m_chara[2], 0) + EquipBonus(m_chara[2], 1) + EquipBonus(m_chara[3], 0) + EquipBonus(m_chara[3], 1);
    }

    public int CalcAT(int _id)
    {
        return charData[_id, DataListDataHeader.DLDH.CH_INIT_AT] + Grow(_id, DataListDataHeader.DLDH.GR_AT_B, DataListDataHeader.DLDH.GR_AT_A)
            + EquipBonus(dataChara[_id][2], 2) + EquipBonus(dataChara[_id][3], 2);
    }

    public int CalcDF(int _id)
    {
        return charData[_id, DataListDataHeader.DLDH.CH_INIT_DF] + Grow(_id, DataListDataHeader.DLDH.GR_DF_B, DataListDataHeader.DLDH.GR_DF_A)
            + EquipBonus(dataChara[_id][2], 3) + EquipBonus(dataChara[_id][3], 3);
    }

    private int PartySum(System.Func<int, int> _stat)
    {
        int m_sum = 0;
        foreach (int m_id in dataParty) { if (m_id >= 0) { m_sum += _stat(m_id); } }
        return m_sum;
    }

    /// <summary>The party's HP is one pool: its members' HP together.</summary>
    public int GetPartyMaxHP() { return PartySum(CalcHP); }
    public int GetPartyAT() { return PartySum(CalcAT); }
    public int GetPartyDF() { return PartySum(CalcDF); }
    public int GetPartyHP() { return partyHp; }
    public void SetPartyHp(int _hp) { partyHp = Mathf.Clamp(_hp, 0, GetPartyMaxHP()); }

    /// <summary>The weapon (AT) and armour (DF) of the party's member in that place.</summary>
    public int GetEquipATID(int _slot) { return dataChara[dataParty[_slot]][2]; }
    public int GetEquipDFID(int _slot) { return dataChara[dataParty[_slot]][3]; }

    /// <summary>Adds EXP; each level's need (EXP_DATA) reached raises the level.</summary>
    public void AddExp(int _id, int _exp)
    {
        int[] m_chara = dataChara[_id];
        m_chara[1] += _exp;
        while (m_chara[0] - 1 < expData.GetLength(0) && m_chara[1] >= expData[m_chara[0] - 1, 0])
        {
            m_chara[1] -= expData[m_chara[0] - 1, 0];
            m_chara[0]++;
        }
    }
    #endregion

    #region アイテム
    public void SetItem(int _id, int _count)
    {
        dataItem[_id] = Mathf.Clamp(_count, 0, ITEM_MAX);
    }

    public void AddItem(int _id, int _count)
    {
        SetItem(_id, GetItem(_id) + _count);
    }

    public bool GetTreasure(int _id) { return treasureOpen.Contains(_id); }
    public void SetTreasureOn(int _id) { treasureOpen.Add(_id); }
    public bool GetFieldItem(int _id) { return fieldItemGet.Contains(_id); }
    public void SetFieldItemOn(int _id) { fieldItemGet.Add(_id); }
    #endregion

    #region チャプター
    /// <summary>The first chapter not yet completed; the last when all are.</summary>
    public int GetNowChapter()
    {
        int m_len = chBData.GetLength(0);
        for (int i = 0; i < m_len; i++)
        {
            if (!GEvent.Instance.CheckFlag(chBData[i, DataListDataHeader.DLDH.CH_B_CMP_FLG])) { return i; }
        }
        return m_len - 1;
    }

    /// <summary>The chapter's step in progress (open and not completed; the highest such), or -1.</summary>
    public int GetChapterNowChild(int _chapter)
    {
        GEvent m_evt = GEvent.Instance;
        int m_now = -1;
        for (int i = 0, max = chSData.GetLength(0); i < max; i++)
        {
            if (chSData[i, DataListDataHeader.DLDH.CH_S_B_ID] != _chapter) { continue; }
            if (!m_evt.CheckFlag(chSData[i, DataListDataHeader.DLDH.CH_S_RE_FLG]) || m_evt.CheckFlag(chSData[i, DataListDataHeader.DLDH.CH_S_CMP_FLG])) { continue; }
            if (m_now < 0 || chSData[i, DataListDataHeader.DLDH.CH_S_ID] > chSData[m_now, DataListDataHeader.DLDH.CH_S_ID]) { m_now = i; }
        }
        return m_now;
    }

    /// <summary>The chapter's completed steps, in percent.</summary>
    public int GetChapterProgress(int _chapter)
    {
        int m_all = 0;
        int m_done = 0;
        for (int i = 0, max = chSData.GetLength(0); i < max; i++)
        {
            if (chSData[i, DataListDataHeader.DLDH.CH_S_B_ID] != _chapter) { continue; }
            m_all++;
            if (GEvent.Instance.CheckFlag(chSData[i, DataListDataHeader.DLDH.CH_S_CMP_FLG])) { m_done++; }
        }
        return m_all == 0 ? 0 : m_done * 100 / m_all;
    }
    #endregion

    public int GetSysPadSize()
    {
        return SysPadSize;
    }

    #region プレミアム
    private const int HERO_POINT_REC_MAX = 30;
    private const float HERO_POINT_REC_TIME = 60f;
    private float hrpRecTime;
    /// <summary>Seconds towards the next ★ of the premium timer.</summary>
    public int HRPRecCount { get { return (int)hrpRecTime; } }

    /// <summary>
    /// The premium ★ timer: while ★ is under 30, a ★ is added each minute of play (_isPlus tells
    /// the frame it is). False while ★ is full.
    /// </summary>
    public bool PremiumHRPRecProc(ref bool _isPlus)
    {
        if (HeroPoint >= HERO_POINT_REC_MAX) { hrpRecTime = 0f; return false; }
        hrpRecTime += Time.unscaledDeltaTime;
        if (hrpRecTime >= HERO_POINT_REC_TIME)
        {
            hrpRecTime -= HERO_POINT_REC_TIME;
            HeroPoint++;
            _isPlus = true;
        }
        return true;
    }
    #endregion

    public bool IsPremium()
    {
        return isPremium;
    }

    /// <summary>The purchase of the premium item: kept with the purchase data; the shop controls hide and the field shows the ★ timer.</summary>
    public void UpdatePremium()
    {
        isPremium = true;
        SaveGameData(true, 1, 10);
        FbAnalytics.Instance.AnalyticsSend(FbAnalytics.ANALYTICS_DEL_ADS, -1, false);
        GEvent.Instance.ConsumeUI.BuyDelAds();
        FieldScene m_field = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
        if (m_field != null) { m_field.TimerSet(); }
    }
}
