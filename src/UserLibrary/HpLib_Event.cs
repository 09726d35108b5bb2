using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace UserLibrary
{
	/// <summary>
	/// The event player. Events come from Resources/Event/&lt;bin&gt;.bytes: repeated entries of a
	/// u16 name length, the UTF-8 name, an i32 body length and the body. A body is commands: a u16
	/// code, then its arguments, little-endian. Each scene kind plays its events in its own slots.
	/// </summary>
	public abstract class HpLib_Event<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
	{
		private const string EVENT_PATH = "Event/";
		/// <summary>Slots per scene kind; PlayAll masks slots by bit, so all of them stay under 32.</summary>
		private const int SLOT_PER_KIND = 6;
		public const int FLAG_MAX = 4096;
		private const int EX_LENGTH = 16;

		public int EventMaxNumber { get { return SLOT_PER_KIND * System.Enum.GetValues(typeof(UserScene.eSceneKind)).Length; } }
		public int UseEventNumberMin { get; private set; }
		public int UseEventNumberMax { get; private set; }

		protected bool[] isEventActive;
		protected byte[][] eventData;
		public int[] readPosition;
		protected string[] eventBin;
		protected string[] eventName;
		/// <summary>Where the command now running began in each slot.</summary>
		private int[] commandStart;

		/// <summary>The slot now playing.</summary>
		protected int playingNumber;
		/// <summary>The code of the command now running.</summary>
		public int PrevEventNumber { get; set; }
		/// <summary>The answer last chosen, for the branch on a choice.</summary>
		public int jumpNumber;

		public int[] exdata = new int[EX_LENGTH];
		public string[] exmoji = new string[EX_LENGTH];
		public bool[] isex = new bool[EX_LENGTH];

		/// <summary>The game's flags, kept in the save.</summary>
		public bool[] Flag = new bool[FLAG_MAX];

		private static readonly Dictionary<string, Dictionary<string, byte[]>> binCache = new Dictionary<string, Dictionary<string, byte[]>>();

		protected void Awake()
		{
			CheckInstance();
			int n = EventMaxNumber;
			isEventActive = new bool[n];
			eventData = new byte[n][];
			readPosition = new int[n];
			eventBin = new string[n];
			eventName = new string[n];
			commandStart = new int[n];
			SetUseEventNumber(UserScene.eSceneKind.Init);
		}

		/// <summary>Limits the slots to those of the scene kind.</summary>
		public void SetUseEventNumber(UserScene.eSceneKind _e)
		{
			UseEventNumberMin = (int)_e * SLOT_PER_KIND;
			UseEventNumberMax = UseEventNumberMin + SLOT_PER_KIND;
		}

		/// <summary>The named events of one file; null when the file is missing.</summary>
		private static Dictionary<string, byte[]> LoadBin(string _binName)
		{
			Dictionary<string, byte[]> m_bin;
			if (binCache.TryGetValue(_binName, out m_bin)) { return m_bin; }
			TextAsset m_asset = Resources.Load<TextAsset>(EVENT_PATH + _binName);
			if (m_asset == null) { return null; }
			m_bin = new Dictionary<string, byte[]>();
			byte[] b = m_asset.bytes;
			int p = 0;
			while (p + 2 <= b.Length)
			{
				int m_nameLen = b[p] | b[p + 1] << 8;
				string m_name = Encoding.UTF8.GetString(b, p + 2, m_nameLen);
				p += 2 + m_nameLen;
				int m_len = b[p] | b[p + 1] << 8 | b[p + 2] << 16 | b[p + 3] << 24;
				p += 4;
				byte[] m_body = new byte[m_len];
				System.Array.Copy(b, p, m_body, 0, m_len);
				m_bin[m_name] = m_body;
				p += m_len;
			}
			binCache[_binName] = m_bin;
			return m_bin;
		}

		/// <summary>Puts the named event in a free slot of the scene kind; false when it is missing or no slot is free.</summary>
		public bool SetEventer(string _binName, string _evName, UserScene.eSceneKind _kind)
		{
			Dictionary<string, byte[]> m_bin = LoadBin(_binName);
			byte[] m_body;
			if (m_bin == null || !m_bin.TryGetValue(_evName, out m_body))
			{
				Debug.LogError("event not found: " + _binName + "/" + _evName);
				return false;
			}
			SetUseEventNumber(_kind);
			for (int i = UseEventNumberMin; i < UseEventNumberMax; i++)
			{
				if (isEventActive[i]) { continue; }
				isEventActive[i] = true;
				eventData[i] = m_body;
				readPosition[i] = 0;
				eventBin[i] = _binName;
				eventName[i] = _evName;
				return true;
			}
			Debug.LogError("no free event slot for " + _binName + "/" + _evName);
			return false;
		}

		public void DeleteEventer(int _index)
		{
			isEventActive[_index] = false;
			eventData[_index] = null;
			eventBin[_index] = null;
			eventName[_index] = null;
		}

		public void DeleteAllEventer(UserScene.eSceneKind _kind)
		{
			SetUseEventNumber(_kind);
			for (int i = UseEventNumberMin; i < UseEventNumberMax; i++) { DeleteEventer(i); }
		}

		public void DeleteAllEventer()
		{
			for (int i = 0; i < EventMaxNumber; i++) { DeleteEventer(i); }
		}

		public bool IsPlayingEventer(string _binName, string _evName)
		{
			for (int i = 0; i < EventMaxNumber; i++)
			{
				if (isEventActive[i] && eventBin[i] == _binName && eventName[i] == _evName) { return true; }
			}
			return false;
		}

		public virtual int PlayAll()
		{
			return PlayAll(0);
		}

		public virtual int PlayAll(int _stopFlag)
		{
			int count = 0;
			for (int i = 0; i < EventMaxNumber; i++)
			{
				if (isEventActive[i] && (_stopFlag & (1 << i)) == 0) { Play(i); count++; }
			}
			return count;
		}

		/// <summary>
		/// Runs the slot's commands until the event ends or a command waits. A command that steps
		/// the read position back to itself waits for the next frame.
		/// </summary>
		public void Play(int _slot)
		{
			if (!isEventActive[_slot]) { return; }
			int m_prevPlaying = playingNumber;
			playingNumber = _slot;
			while (isEventActive[_slot])
			{
				if (readPosition[_slot] + 2 > eventData[_slot].Length) { DeleteEventer(_slot); break; }
				int m_start = readPosition[_slot];
				commandStart[_slot] = m_start;
				PrevEventNumber = ReadEvent(EventWriteLength.I_16);
				bool m_isNext = PrevEventNumber < EventHeader.EV_TALK_RANGE_S ? BaseEvent(PrevEventNumber) : GameEvent(PrevEventNumber);
				if (!isEventActive[_slot] || !m_isNext || readPosition[_slot] <= m_start) { break; }
			}
			playingNumber = m_prevPlaying;
		}

		/// <summary>The base player's own commands; false waits for the next frame.</summary>
		private bool BaseEvent(int _code)
		{
			switch (_code)
			{
			case EventHeader.EV_JUMP:
				readPosition[playingNumber] = ReadEvent(4);
				return true;
			case EventHeader.EV_JUMP_FLAG_OFF:
			{
				bool m_flag = CheckFlag((short)ReadEvent(EventWriteLength.I_16));
				int m_pos = ReadEvent(4);
				if (!m_flag) { readPosition[playingNumber] = m_pos; }
				return true;
			}
			case EventHeader.EV_JUMP_SELECT:
			{
				int m_answer = (short)ReadEvent(EventWriteLength.I_16);
				int m_pos = ReadEvent(4);
				if (jumpNumber != m_answer) { readPosition[playingNumber] = m_pos; }
				return true;
			}
			case EventHeader.EV_FLAG_ON:
				ms_EV_EF_ON((short)ReadEvent(EventWriteLength.I_16));
				return true;
			case EventHeader.EV_TALK:
				return ms_EV_TALK();
			}
			Debug.LogError("unknown event code " + _code + " in " + eventBin[playingNumber] + "/" + eventName[playingNumber]);
			DeleteEventer(playingNumber);
			return false;
		}

		/// <summary>The answer for the branch on a choice.</summary>
		public void SetJumpNumber(int _number)
		{
			jumpNumber = _number;
		}

		/// <summary>Steps back to the start of the command now running (its _codeLength-byte code), so it runs again next frame.</summary>
		public void ReverseNowEvent(int _codeLength)
		{
			readPosition[playingNumber] = commandStart[playingNumber];
		}

		/// <summary>Starts a talk with a name and a text; the event waits while the message shows.</summary>
		public virtual bool ms_EV_TALK()
		{
			string m_name = ReadEventString();
			string m_text = ReadEventString();
			SingletonMonoBehaviour<GMessage>.Instance.SetTalk(m_name, m_text);
			return false;
		}

		/// <summary>The game's commands from 500 up; false waits for the next frame.</summary>
		public abstract bool GameEvent(int _nowEvent);

		/// <summary>The per-frame input for the event player.</summary>
		public virtual bool MainProc()
		{
			return true;
		}

		/// <summary>Reads _length bytes as a little-endian value; the callers' casts give the sign.</summary>
		public int ReadEvent(int _length)
		{
			byte[] b = eventData[playingNumber];
			int p = readPosition[playingNumber];
			int v = 0;
			for (int i = 0; i < _length; i++) { v |= b[p + i] << (8 * i); }
			readPosition[playingNumber] = p + _length;
			return v;
		}

		/// <summary>A u16 byte length, then UTF-8 bytes.</summary>
		public string ReadEventString()
		{
			int m_len = ReadEvent(EventWriteLength.I_16);
			string s = Encoding.UTF8.GetString(eventData[playingNumber], readPosition[playingNumber], m_len);
			readPosition[playingNumber] += m_len;
			return s;
		}

		public bool GetReadEventBool()
		{
			return ReadEvent(1) != 0;
		}

		/// <summary>An i16 divided by 10 to the power _digit.</summary>
		public float GetReadEventFloatShort(int _digit)
		{
			return (short)ReadEvent(EventWriteLength.I_16) / Mathf.Pow(10f, _digit);
		}

		public bool CheckFlag(int _flag)
		{
			return 0 <= _flag && _flag < FLAG_MAX && Flag[_flag];
		}

		public void ms_EV_EF_ON(int _flag)
		{
			Flag[_flag] = true;
		}

		public void ms_EV_EF_OFF(int _flag)
		{
			Flag[_flag] = false;
		}
	}
}
