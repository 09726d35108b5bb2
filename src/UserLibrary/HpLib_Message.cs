using UnityEngine;
using UnityEngine.UI;

namespace UserLibrary
{
	/// <summary>
	/// The message window on Canvas_Talk: a name and a text that appears by the talk speed; a tap
	/// shows the rest of the page, and the next tap (or auto-next) closes it. Layer 0 is the main
	/// message, layer 1 the name.
	/// </summary>
	public abstract class HpLib_Message<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
	{
		public const string WINDOW_PATH = "Window";
		public const string NAME_PATH = "Window/Name";
		public const string TEXT_PATH = "Window/Text";

		public bool IsActive { get; private set; }
		public bool IsTalkingNow { get { return IsActive && ShowLength < TalkText.Length; } }
		public bool IsWindowOn { get; private set; }
		public string TalkName { get; private set; }
		public string TalkText { get; private set; }
		protected int ShowLength { get; set; }
		private bool isTalkStart;

		protected void Awake()
		{
			CheckInstance();
			TalkName = string.Empty;
			TalkText = string.Empty;
		}

		/// <summary>The game's own step at a page turn; true lets the page turn.</summary>
		public abstract bool CheckCustomScript(bool _isGoNext);

		/// <summary>Opens a page with a name and a text.</summary>
		public void SetTalk(string _name, string _text)
		{
			TalkName = _name;
			TalkText = _text;
			ShowLength = 0;
			IsActive = true;
			isTalkStart = true;
		}

		/// <summary>True once, on the first step of a new page.</summary>
		public bool IsTalkStart()
		{
			bool b = isTalkStart;
			isTalkStart = false;
			return b;
		}

		/// <summary>Shows _speed more characters; a tap shows the whole page, and a tap or auto-next on a whole page closes it.</summary>
		public void MessageProc(int _speed, bool _isNext, bool _isAuto)
		{
			if (!IsActive) { return; }
			// The press that moves the message on acts once (HardKeyManager's wait for the frame).
			if (_isNext) { HardKeyManager.Instance.SetMissNextLimit(); }
			if (ShowLength < TalkText.Length)
			{
				ShowLength = _isNext ? TalkText.Length : Mathf.Min(TalkText.Length, ShowLength + Mathf.Max(1, _speed));
				return;
			}
			if ((_isNext || _isAuto) && CheckCustomScript(_isNext))
			{
				IsActive = false;
			}
		}

		public void DrawMessage()
		{
			UIManager ui = UIManager.Instance;
			ui.SetUIChildActive(UserUI.eUIKind.Canvas_Talk, WINDOW_PATH, IsActive || IsWindowOn);
			Text m_name = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Talk, NAME_PATH);
			Text m_text = ui.GetUIChild<Text>(UserUI.eUIKind.Canvas_Talk, TEXT_PATH);
			m_name.text = IsActive ? TalkName : string.Empty;
			m_text.text = IsActive ? TalkText.Substring(0, ShowLength) : string.Empty;
		}

		// The window's own Text draws the page, so the layers' layout, colour, alpha and shadow
		// settings are not kept.
		public void SetPosition(byte _layer, short _x, short _y) { }
		public void SetFontSize(byte _layer, short _size) { }
		public void SetLineLength(byte _layer, short _length) { }
		public void SetLineCount(byte _layer, short _count) { }
		public void SetLineSpace(byte _layer, float _space) { }
		public void SetAlignment(byte _layer, TextAnchor _anchor) { }
		public void SetAlignGeometry(byte _layer, bool _isOn) { }
		public void SetWidthOverMode(byte _layer, HorizontalWrapMode _mode) { }
		public void SetHeightOverMode(byte _layer, VerticalWrapMode _mode) { }
		public void SetDefaultColor(byte _layer, Color _color) { }
		public void OnMessageWindow() { IsWindowOn = true; }
		public void OffMessageWindow() { IsWindowOn = false; }
		public void OnMessageShadow() { }
		public void OffMessageShadow() { }
		public void SetMessageShadow(short _x, short _y, short _depth, bool _isOutline) { }
		public void TextWindowShow() { IsWindowOn = true; }
		public void TextWindowHide() { IsWindowOn = false; }
		public void TextWindowSetAlpha(float _alpha) { }

		/// <summary>Clears the page; with _isAll the name too.</summary>
		public void CleanText(bool _isAll)
		{
			TalkText = string.Empty;
			ShowLength = 0;
			if (_isAll) { TalkName = string.Empty; }
		}
	}
}
