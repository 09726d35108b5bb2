using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DataListDataHeader;
using UserLibraryEvent;

namespace UserLibrary
{
	/// <summary>
	/// The game's event player: the game's commands (GEventHeader) on top of the adventure player.
	/// </summary>
	public class GEvent : AdventureEvent<GEvent>
	{
		/// <summary>
		/// The scenes' shared work: [0] the current ID, [1] the next ID, [2] the last frame's ID,
		/// [3] the events played this frame, [4] those of the frame before.
		/// </summary>
		public int[] t = new int[5];

		/// <summary>The spend dialog on Canvas_HeroPoint.</summary>
		public ConsumeCheckUI ConsumeUI
		{
			get { return UIManager.Instance.GetUI<ConsumeCheckUI>(UserUI.eUIKind.Canvas_HeroPoint); }
		}

		// フラッシュ
		private bool isFlash;
		private float flashOutTime;

		public bool IsPlayerStopEvent { get; set; }
		public bool IsSysMes { get; set; }
		public bool IsInputDisable { get; set; }
		public bool IsTelop { get; set; }

		new protected void Awake()
		{
			base.Awake();
			// The choices live on Canvas_Select, kept with the player that asks them.
			UIController m_select = UIManager.Instance.GetCanvas(UserUI.eUIKind.Canvas_Select);
			DontDestroyOnLoad(m_select.gameObject);
			SelCtrl.transform.SetParent(m_select.transform, false);
			m_select.gameObject.SetActive(false);
		}

		/// <summary>While the spend dialog is open, it takes the frame's input.</summary>
		public override bool MainProc()
		{
			if (ConsumeUI.IsProc)
			{
				ConsumeUI.Proc(this);
				return false;
			}
			return base.MainProc();
		}

		/// <summary>Opens the spend dialog: action kind, the amount, and what is spent (GameDefine.eItemData).</summary>
		public void SetConsumeUI(bool _isEvent, int _actionKind, int _value, int _valueKind, System.Action _yes = null, System.Action _no = null)
		{
			ConsumeUI.Set(_isEvent, _actionKind, _value, _valueKind, _yes, _no);
		}

		private FadeController Fade
		{
			get { return UIManager.Instance.GetUI<FadeController>(UserUI.eUIKind.Canvas_Fade); }
		}

		public void SetFadeColor(Color _color)
		{
			Fade.SetFadeColor(_color);
		}

		/// <summary>Covers the screen with the fade colour over _time seconds.</summary>
		public void FadeIn(float _time)
		{
			Fade.FadeIn(_time);
		}

		/// <summary>Uncovers the screen over _time seconds.</summary>
		public void FadeOut(float _time)
		{
			Fade.FadeOut(_time);
		}

		/// <summary>A flash: the screen goes to _color over half of _time and back over the other half.</summary>
		public void FlashSet(Color _color, Color _endColor, float _time, bool _isAuto)
		{
			SetFadeColor(_color);
			FadeIn(_time / 2f);
			isFlash = true;
			flashOutTime = _time / 2f;
		}

		/// <summary>The screen flash's step each frame: once covered, it uncovers.</summary>
		public void FlashProc()
		{
			if (!isFlash || Fade.IsFadeRun) { return; }
			isFlash = false;
			FadeOut(flashOutTime);
		}

		/// <summary>
		/// A one-line message for the player. With _isStop the events wait until it closes;
		/// it closes by itself after _time seconds.
		/// </summary>
		public void SetSystemMessage(bool _isStop, string _text, bool _isAutoClose = true, float _time = 1f, int _kind = 0, int _se = -1)
		{
			Debug.Log("system message: " + _text);
			IsSysMes = _isStop;
			// The window's own text is its child SelfText.
			ShowScaleChangeUI m_window = UIManager.Instance.GetUIChild<ShowScaleChangeUI>(UserUI.eUIKind.Canvas_Talk, SYS_MES_PATH);
			UIManager.Instance.GetUIChild<Text>(UserUI.eUIKind.Canvas_Talk, SYS_MES_PATH + "/SelfText").text = _text;
			m_window.gameObject.SetActive(true);
			m_window.SetChangeData(true);
			// A new message restarts the close: the one before's timer no longer runs.
			if (sysMesClose != null) { StopCoroutine(sysMesClose); }
			sysMesClose = _isAutoClose ? StartCoroutine(CloseSystemMessage(_time)) : null;
			if (_se != -1) { AudioManager.Instance.PlaySe(((AUDIO.eSeName)_se).GetName()); }
		}

		/// <summary>The system message shrinks away after _time seconds.</summary>
		private IEnumerator CloseSystemMessage(float _time)
		{
			yield return new WaitForSeconds(_time);
			ShowScaleChangeUI m_window = UIManager.Instance.GetUIChild<ShowScaleChangeUI>(UserUI.eUIKind.Canvas_Talk, SYS_MES_PATH);
			m_window.SetChangeData(false);
			while (!m_window.IsEnded) { yield return null; }
			UIManager.Instance.SetUIChildActive(UserUI.eUIKind.Canvas_Talk, SYS_MES_PATH, false);
			IsSysMes = false;
		}

		private const string SYS_MES_PATH = "SystemMessage";
		private Coroutine sysMesClose;

		public override bool GameOriEvent(int _nowEvent)
		{
			if (GEventHeader.EV_DATA_LIST_RANGE_S <= _nowEvent && _nowEvent < GEventHeader.EV_DATA_LIST_RANGE_E)
			{
				return PlayEventDataList(_nowEvent);
			}
			if (GEventHeader.EV_GAME_DATA_RANGE_S <= _nowEvent && _nowEvent < GEventHeader.EV_GAME_DATA_RANGE_E)
			{
				return PlayEventGameData(_nowEvent);
			}
			if (GEventHeader.EV_CHAR_RANGE_S <= _nowEvent && _nowEvent < GEventHeader.EV_CHAR_RANGE_E)
			{
				return PlayEventChara(_nowEvent);
			}
			return UnknownEvent(_nowEvent);
		}

		private bool UnknownEvent(int _nowEvent)
		{
			Debug.LogError("event code " + _nowEvent + " is not handled");
			DeleteEventer(playingNumber);
			return false;
		}

		private FieldScene Field
		{
			get { return SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field); }
		}

		/// <summary>A character by its id: -1 the player, else the person with that id.</summary>
		private BaseCharacterController GetChara(int _id)
		{
			return CharacterManager.Instance.GetCharCtrlClass(_id == -1 ? 0 : 2, _id);
		}

		/// <summary>A direction in degrees, 0 up and clockwise, as a step.</summary>
		private static Vector3 DegreeToDirection(int _degree)
		{
			switch (((_degree % 360) + 360) % 360 / 90)
			{
			case 0: return Vector3.up;
			case 1: return Vector3.right;
			case 2: return Vector3.down;
			default: return Vector3.left;
			}
		}

		/// <summary>Steps back so the command runs again next frame.</summary>
		private bool Wait()
		{
			ReverseNowEvent(2);
			return false;
		}

		//#####################################################
		// キャラ動作
		//#####################################################
		private bool PlayEventChara(int _nowEvent)
		{
			switch (_nowEvent)
			{
			case GEventHeader.EV_C_MOVE:
			{
				// 【キャラID,方向(0-360),マス数】
				BaseCharacterController m_chara = GetChara((short)ReadEvent(EventWriteLength.I_16));
				m_chara.MoveDirection = DegreeToDirection((short)ReadEvent(EventWriteLength.I_16));
				m_chara.MoveLength = (short)ReadEvent(EventWriteLength.I_16);
				m_chara.IsWaitHolding = true;
				return true;
			}
			case GEventHeader.EV_C_DIR:
			{
				// 【キャラID,方向(0-360)】
				BaseCharacterController m_chara = GetChara((short)ReadEvent(EventWriteLength.I_16));
				m_chara.MoveDirection = DegreeToDirection((short)ReadEvent(EventWriteLength.I_16));
				m_chara.UpdateDirectionAnimation();
				m_chara.MoveDirection = Vector3.zero;
				return true;
			}
			case GEventHeader.EV_C_ACTIVE:
			{
				// 【キャラID,0非表示/1表示】
				BaseCharacterController m_chara = GetChara((short)ReadEvent(EventWriteLength.I_16));
				m_chara.gameObject.SetActive((short)ReadEvent(EventWriteLength.I_16) == 1);
				return true;
			}
			case GEventHeader.EV_C_MOVING_WAIT:
			{
				// 【キャラID】 the event waits until its walk is over
				BaseCharacterController m_chara = GetChara((short)ReadEvent(EventWriteLength.I_16));
				if (m_chara.IsNowMove || m_chara.MoveLength > 0) { return Wait(); }
				m_chara.IsWaitHolding = false;
				return true;
			}
			case GEventHeader.EV_ON_ENCOUNT:
			{
				// 【敵の数,敵ID...】 a fixed battle (a boss: no escape); the script goes on after it
				int[] m_enemy = new int[(short)ReadEvent(EventWriteLength.I_16)];
				for (int i = 0; i < m_enemy.Length; i++) { m_enemy[i] = (short)ReadEvent(EventWriteLength.I_16); }
				OriginalGameData.Instance.SetBattleEnemy(m_enemy, true);
				Field.SetEncount(true, true);
				return false;
			}
			default:
				return UnknownEvent(_nowEvent);
			}
		}

		//#####################################################
		// ゲームデータ
		//#####################################################
		private bool PlayEventGameData(int _nowEvent)
		{
			OriginalGameData dt = OriginalGameData.Instance;
			switch (_nowEvent)
			{
			case GEventHeader.EV_CHANGE_MAP:
				// 【マップ,X,Y,向き】
				Field.SetMapChange((short)ReadEvent(EventWriteLength.I_16), (short)ReadEvent(EventWriteLength.I_16), (short)ReadEvent(EventWriteLength.I_16), (short)ReadEvent(EventWriteLength.I_16));
				return false;
			case GEventHeader.EV_ADD_PARTY:
			{
				// 【キャラID】 joins the party and follows
				int m_id = (short)ReadEvent(EventWriteLength.I_16);
				if (dt.AddParty(m_id)) { Field.AddParty(m_id); }
				return true;
			}
			case GEventHeader.EV_CHAPTER_UPDATE:
				Field.ChapterUpdate();
				return true;
			case GEventHeader.EV_CHAPTER_UPDATE_NO_SAVE:
				Field.ChapterUpdate(false);
				return true;
			case GEventHeader.EV_SET_EFF_USE_ID:
			{
				// 【番号,エフェクトID,X,Y,ループ】 an effect at a cell, waiting to play
				int m_slot = (short)ReadEvent(EventWriteLength.I_16);
				int m_id = (short)ReadEvent(EventWriteLength.I_16);
				int m_x = (short)ReadEvent(EventWriteLength.I_16);
				int m_y = (short)ReadEvent(EventWriteLength.I_16);
				bool m_isLoop = GetReadEventBool();
				effectSlot[m_slot] = EffectManager.Instance.CreateEffectDataList(m_id, Field.GetMapNumberPosition(m_x, m_y, 0f), m_isLoop, 0, 0, false);
				return true;
			}
			case GEventHeader.EV_PLAY_EFF_USE_ID:
				// 【番号】
				EffectManager.Instance.PlayWaitingAnimetion(effectSlot[(short)ReadEvent(EventWriteLength.I_16)]);
				return true;
			case GEventHeader.EV_WAIT_EFF_USE_ID:
			{
				// 【番号】 the event waits until the effect has ended
				int m_index = effectSlot[(short)ReadEvent(EventWriteLength.I_16)];
				if (m_index >= 0 && EffectManager.Instance.ViewList[m_index].IsView) { return Wait(); }
				return true;
			}
			case GEventHeader.EV_SET_SHOP:
			{
				// 【種類の数,種類...】 the kinds of item the shop sells
				int m_count = (short)ReadEvent(EventWriteLength.I_16);
				int[] m_data = new int[m_count + 1];
				m_data[0] = m_count;
				for (int i = 1; i <= m_count; i++) { m_data[i] = (short)ReadEvent(EventWriteLength.I_16); }
				Field.SetShopKind(m_data);
				return true;
			}
			case GEventHeader.EV_ON_SHOP_BUY:
				Field.OnShop(0);
				return true;
			case GEventHeader.EV_ON_SHOP_SELL:
				Field.OnShop(1);
				return true;
			case GEventHeader.EV_GO_TO_TITLE:
				Field.SceneChangeTitle();
				return true;
			default:
				return UnknownEvent(_nowEvent);
			}
		}

		private const int EFFECT_SLOT_COUNT = 8;
		/// <summary>The effects a script made, by its numbers.</summary>
		private readonly int[] effectSlot = new int[EFFECT_SLOT_COUNT];

		//#####################################################
		// データリスト
		//#####################################################
		/// <summary>
		/// A data list: an i16 row count, then each row: its i16 id, the numeric columns as i32,
		/// the string columns, then the bool columns. The tables are sized to the largest id.
		/// </summary>
		private void ReadTable(int _cols, int _strCols, int _isCols, out int[,] _data, out string[,] _str, out bool[,] _is)
		{
			int m_count = (short)ReadEvent(EventWriteLength.I_16);
			var m_ids = new int[m_count];
			var m_rows = new int[m_count][];
			var m_strs = new string[m_count][];
			var m_iss = new bool[m_count][];
			int m_len = 0;
			for (int r = 0; r < m_count; r++)
			{
				m_ids[r] = (short)ReadEvent(EventWriteLength.I_16);
				m_len = Mathf.Max(m_len, m_ids[r] + 1);
				m_rows[r] = new int[_cols];
				for (int c = 0; c < _cols; c++) { m_rows[r][c] = ReadEvent(4); }
				m_strs[r] = new string[_strCols];
				for (int c = 0; c < _strCols; c++) { m_strs[r][c] = ReadEventString(); }
				m_iss[r] = new bool[_isCols];
				for (int c = 0; c < _isCols; c++) { m_iss[r][c] = GetReadEventBool(); }
			}
			_data = new int[m_len, _cols];
			_str = new string[m_len, _strCols];
			_is = new bool[m_len, _isCols];
			for (int r = 0; r < m_count; r++)
			{
				for (int c = 0; c < _cols; c++) { _data[m_ids[r], c] = m_rows[r][c]; }
				for (int c = 0; c < _strCols; c++) { _str[m_ids[r], c] = m_strs[r][c]; }
				for (int c = 0; c < _isCols; c++) { _is[m_ids[r], c] = m_iss[r][c]; }
			}
		}

		/// <summary>
		/// Each map's table: an i16 row count, then each row: the map, its BGM, its encounter SE,
		/// its battle BGM (AUDIO numbers), then its enemy groups: a count, and each group's enemy
		/// count and ids. The map now loaded takes its row: its BGM plays, and its groups go to an
		/// EncountTable.
		/// </summary>
		private void SetMapTable()
		{
			OriginalGameData dt = OriginalGameData.Instance;
			int m_count = (short)ReadEvent(EventWriteLength.I_16);
			for (int i = 0; i < m_count; i++)
			{
				int m_map = (short)ReadEvent(EventWriteLength.I_16);
				int m_bgm = (short)ReadEvent(EventWriteLength.I_16);
				int m_se = (short)ReadEvent(EventWriteLength.I_16);
				int m_battleBgm = (short)ReadEvent(EventWriteLength.I_16);
				var m_groups = new System.Collections.Generic.List<int[]>();
				int m_groupCount = (short)ReadEvent(EventWriteLength.I_16);
				for (int g = 0; g < m_groupCount; g++)
				{
					int[] m_group = new int[(short)ReadEvent(EventWriteLength.I_16)];
					for (int e = 0; e < m_group.Length; e++) { m_group[e] = (short)ReadEvent(EventWriteLength.I_16); }
					m_groups.Add(m_group);
				}
				if (m_map != dt.UserMapID) { continue; }
				dt.TableBGM = m_battleBgm;
				dt.TableSE = m_se;
				AudioManager.Instance.PlayBgm(((AUDIO.eBgmName)m_bgm).GetName());
				GameObject m_table = Instantiate(Field.EncountTabPre, Field.EncParent);
				m_table.GetComponent<EncountTable>().GroupList = m_groups;
			}
		}

		/// <summary>
		/// The encounter areas: an i16 count, then each: the map, the top-left cell, the size and
		/// the steps to an encounter. The map now loaded gets its areas.
		/// </summary>
		private void SetEncountArea()
		{
			int m_count = (short)ReadEvent(EventWriteLength.I_16);
			for (int i = 0; i < m_count; i++)
			{
				int m_map = (short)ReadEvent(EventWriteLength.I_16);
				int m_x = (short)ReadEvent(EventWriteLength.I_16);
				int m_y = (short)ReadEvent(EventWriteLength.I_16);
				int m_w = (short)ReadEvent(EventWriteLength.I_16);
				int m_h = (short)ReadEvent(EventWriteLength.I_16);
				int m_step = (short)ReadEvent(EventWriteLength.I_16);
				if (m_map != OriginalGameData.Instance.UserMapID) { continue; }
				EncountData m_area = Instantiate(Field.EncountDataPre, Field.EncParent).GetComponent<EncountData>();
				m_area.AreaX = m_x;
				m_area.AreaY = m_y;
				m_area.AreaW = m_w;
				m_area.AreaH = m_h;
				m_area.EncountStep = m_step;
			}
		}

		/// <summary>
		/// The maps' icons, after the map table: an i16 count, then each: its map, then its
		/// columns (DLDH MAP_ICON_*: kind, flag, x, y) as i16.
		/// </summary>
		private void ReadMapIcon(OriginalGameData _dt)
		{
			var m_icons = new System.Collections.Generic.List<int[]>[_dt.mapData.GetLength(0)];
			for (int i = 0; i < m_icons.Length; i++) { m_icons[i] = new System.Collections.Generic.List<int[]>(); }
			int m_count = (short)ReadEvent(EventWriteLength.I_16);
			for (int i = 0; i < m_count; i++)
			{
				int m_map = (short)ReadEvent(EventWriteLength.I_16);
				int[] m_icon = new int[DLDH.MAP_ICON_MAX_LENGTH];
				for (int c = 0; c < m_icon.Length; c++) { m_icon[c] = (short)ReadEvent(EventWriteLength.I_16); }
				m_icons[m_map].Add(m_icon);
			}
			_dt.mapIconData = new int[m_icons.Length][][];
			for (int i = 0; i < m_icons.Length; i++) { _dt.mapIconData[i] = m_icons[i].ToArray(); }
		}

		private bool PlayEventDataList(int _nowEvent)
		{
			OriginalGameData dt = OriginalGameData.Instance;
			switch (_nowEvent)
			{
			case GEventHeader.EV_DATA_LIST_SKILL_DATA:
				ReadTable(DLDH.SK_MAX_LENGTH, DLDH.SK_STR_MAX_LENGTH, DLDH.SK_IS_MAX_LENGTH, out dt.skillData, out dt.skillStr, out dt.skillIs);
				break;
			case GEventHeader.EV_DATA_LIST_SKILL_EF_DATA:
				ReadTable(DLDH.SK_EF_MAX_LENGTH, 0, 0, out dt.skillEfData, out _, out _);
				break;
			case GEventHeader.EV_DATA_LIST_ITEM_DATA:
				ReadTable(DLDH.IT_MAX_LENGTH, DLDH.IT_STR_MAX_LENGTH, DLDH.IT_IS_MAX_LENGTH, out dt.itemData, out dt.itemStr, out dt.isItem);
				break;
			case GEventHeader.EV_DATA_LIST_SKILL_FLG_DATA:
				ReadTable(DLDH.SK_FLG_MAX_LENGTH, DLDH.SK_FLG_STR_MAX_LENGTH, 0, out dt.skillFlagData, out dt.skillFlagStr, out _);
				break;
			case GEventHeader.EV_DATA_LIST_WEAPON_DATA:
				ReadTable(DLDH.WE_MAX_LENGTH, 0, 0, out dt.weaponData, out _, out _);
				break;
			case GEventHeader.EV_DATA_LIST_CHARA_DATA:
				// A character's row, then its skill entries (id and level) as a second table.
				ReadTable(DLDH.CH_MAX_LENGTH, DLDH.CH_STR_MAX_LENGTH, 0, out dt.charData, out dt.charStr, out _);
				ReadTable(DLDH.CH_SK_COUNT * DLDH.CH_SK_MAX_LENGTH, 0, 0, out dt.charSkillData, out _, out _);
				break;
			case GEventHeader.EV_DATA_LIST_EFFECT_DATA:
				ReadTable(DLDH.EFF_MAX_LENGTH, DLDH.EFF_STR_MAX_LENGTH, 0, out dt.effData, out dt.effStr, out _);
				break;
			case GEventHeader.EV_DATA_LIST_ENEMY_DATA:
				ReadTable(DLDH.EN_MAX_COUNT, DLDH.EN_STR_MAX_COUNT, 0, out dt.enemyData, out dt.enemyStr, out _);
				break;
			case GEventHeader.EV_DATA_LIST_EXP_DATA:
				ReadTable(1, 0, 0, out dt.expData, out _, out _);
				break;
			case GEventHeader.EV_DATA_LIST_SKILL_EX_TALK_DATA:
				ReadTable(0, 1, 0, out _, out dt.skillExTalkStr, out _);
				break;
			case GEventHeader.EV_DATA_LIST_MAP_DATA:
				ReadTable(DLDH.MAP_MAX_LENGTH, DLDH.MAP_STR_MAX_LENGTH, 0, out dt.mapData, out dt.mapStr, out _);
				ReadMapIcon(dt);
				break;
			case GEventHeader.EV_DATA_LIST_CHAPTER_BIG_DATA:
				ReadTable(DLDH.CH_B_MAX_LENGTH, DLDH.CH_B_STR_MAX_LENGTH, 0, out dt.chBData, out dt.chBStr, out _);
				break;
			case GEventHeader.EV_DATA_LIST_CHAPTER_SMALL_DATA:
				ReadTable(DLDH.CH_S_MAX_LENGTH, DLDH.CH_S_STR_MAX_LENGTH, 0, out dt.chSData, out dt.chSStr, out _);
				break;
			case GEventHeader.EV_DATA_LIST_GROW_DATA:
				ReadTable(DLDH.GR_MAX_LENGTH, 0, 0, out dt.growData, out _, out _);
				break;
			case GEventHeader.EV_TALK_CHARA_IMAGE:
				ReadTable(1, 0, 0, out dt.talkCharaData, out _, out _);
				break;
			case GEventHeader.EV_SET_MAP_CHAR:
				Field.LoadingCharaData(this);
				break;
			case GEventHeader.EV_SET_MAP_EVENT:
				Field.LoadingEventData(this);
				break;
			case GEventHeader.EV_SET_TREASURE:
				Field.LoadTreasureData(this);
				break;
			case GEventHeader.EV_SET_FIELD_ITEM:
				Field.LoadFieldItemData(this);
				break;
			case GEventHeader.EV_SET_GATE:
				Field.LoadGateData(this);
				break;
			case GEventHeader.EV_DATA_LIST_ENC_TABLE_DATA:
				SetMapTable();
				break;
			case GEventHeader.EV_DATA_LIST_ENC_DATA:
				SetEncountArea();
				break;
			default:
				return UnknownEvent(_nowEvent);
			}
			return true;
		}
	}
}
