/*
 * Shows up to ButtonList.Length choice buttons on the Canvas_Select UI and reports which one is
 * picked. SelectSet opens the choice: it activates the first _count buttons, lays them out, sets
 * their texts and interactable flags, records the default, and points the hard-key group at it.
 * SelectProc is polled each frame. It reads UI clicks, hard keys and an optional timeout, returns
 * true while an event choice is still pending, and when something is picked writes it to _jump for
 * event choices and closes the canvas. TimeWaitOn makes the default be picked after a delay, and
 * SameOn stops the next event choice from writing _jump.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectController : MonoBehaviour
{
	[SerializeField] private Button[] ButtonList = new Button[3];
	/// <summary>
	/// The layout is chosen by the button count minus 2: two buttons use entry 0 and three use
	/// entry 1.
	/// </summary>
	[SerializeField] private SelPosSetting[] PositionSetting = new SelPosSetting[2];
	[System.Serializable] public class SelPosSetting{ public Vector2[] SelPos = new Vector2[3]; }
	[SerializeField] public string[] TextSetting = new string[3];

	private bool IsProc = false;
	private bool IsEvent = false;
	private bool IsTimeWait = false;
	private float TimeWaitEnd;
	private float TimeWaitSet;
	private bool IsSame;
	private Text[] ___textList;
	private RectTransform[] ___rectList;
	private int DefSelNumber = -1;

	private void Awake(){
		// Hides every button, places it in the three-button layout, and sets its default text.
		for(int nodeLength=ButtonList.Length, j=0 ; j<nodeLength ; j++){
			SetButtonActive(j, false);
			GetRectList(j).anchoredPosition = PositionSetting[1].SelPos[j];
			GetTextList(j).text = TextSetting[j];
		}
	}


	public void SetButtonActive(int _index, bool _isActive){ ButtonList[_index].gameObject.SetActive(_isActive); }

	public void SelectSet(int _count, string[] _texts, bool[] _interactables, int _defNumber, bool _isEvent){
		//Setting
		int posID = _count - 2;
		for(int nodeLength=ButtonList.Length, j=0 ; j<nodeLength ; j++){
			if(j < _count){
				SetButtonActive(j, true);
				// _interactables and _texts need at least _count entries.
				ButtonList[j].interactable = _interactables[j];
				GetRectList(j).anchoredPosition = PositionSetting[posID].SelPos[j];
				GetTextList(j).text = _texts[j];
			}else{ SetButtonActive(j, false); }
		}

		//Active
		IsProc = true;
		IsEvent = _isEvent;
		DefSelNumber = _defNumber;
		UIManager.Instance.SetUIActive(UserUI.eUIKind.Canvas_Select, true);

		//HardKey check
		HardKeyManager hardManager = HardKeyManager.Instance;
		hardManager.SetGroup(eHardKeyButtonKind.Common_Select, DefSelNumber);
	}
	public bool SelectProc(ref int _jump){
		if(!IsProc){ return false; }

		//Select check
		int selTgt = UIManager.Instance.GetButtonEventSelect();

		//HardKey check
		HardKeyManager hardManager = HardKeyManager.Instance;
		// With hard keys enabled, left and right on the stick move the group selection, and
		// pressing A picks the group's current button.
		if(hardManager.IsCheckEnable()){
			//Slide setting
			if(hardManager.GetInputAxis(eHardKeyKind.L_AxisR)){ hardManager.MoveGroup(-1, 0, false, true); }
			else if(hardManager.GetInputAxis(eHardKeyKind.L_AxisL)){ hardManager.MoveGroup(1, 0, false, true); }

			//Decide setting
			if(hardManager.GetInputKey(eHardKeyKind.A, eHardKeyInput.Down)){ selTgt = hardManager.GetGroupButtonSelNumber(); }
		}

		//Time wait check
		if(IsTimeWait){
			// After the timeout, the default number is picked, replacing any pick made this frame.
			if(TimeWaitEnd < Time.realtimeSinceStartup){
				selTgt = DefSelNumber;
				IsTimeWait = false;
			}
		}

		//Target check
		if(selTgt < 0){ return IsEvent; }

		//Positive choice
		if(IsEvent){
			// SameOn's flag is cleared by the first event choice, which then leaves _jump
			// unchanged.
			if(!IsSame){ _jump = selTgt; }
			else{ IsSame = false; }
		}

		//End
		IsProc = false;
		IsEvent = false;
		IsTimeWait = false;
		UIManager.Instance.SetUIActive(UserUI.eUIKind.Canvas_Select, false);

		// Returns false once closed, so a caller that loops while this is true stops.
		return false;
	}
	public void TimeWaitOn(float _time){
		IsTimeWait = true;
		TimeWaitSet = _time;
		TimeWaitEnd = Time.realtimeSinceStartup + TimeWaitSet;
	}
	public void SameOn(){ IsSame = true; }

	public bool IsCheckProc(){ return IsProc; }
	public bool IsCheckEvent(){ return IsEvent; }

	private Text GetTextList(int _index){
		// Built once on first use from ButtonList, then reused.
		if(___textList == null){
			int nodeLength = ButtonList.Length;
			___textList = new Text[nodeLength];
			for(int i=0 ; i<nodeLength ; i++){
				___textList[i] = ButtonList[i].gameObject.GetComponentInChildren<Text>();
			}
		}

		return ___textList[_index];
	}
	private RectTransform GetRectList(int _index){
		if(___rectList == null){
			int nodeLength = ButtonList.Length;
			___rectList = new RectTransform[nodeLength];
			for(int i=0 ; i<nodeLength ; i++){ ___rectList[i] = ButtonList[i].gameObject.GetComponent<RectTransform>(); }
		}

		return ___rectList[_index];
	}
}
