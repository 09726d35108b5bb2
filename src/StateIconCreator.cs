/*
 * Keeps a row of battle state icons as children of this object, tracked in StateList. Each icon is
 * a clone of the scene's prefab with a turn-number image. AddState creates an icon, RemoveState
 * destroys every icon of a kind, OverrideState resets turn counts, and UpdateState counts each
 * icon down by one turn and removes those that reach zero. Add, remove and update then call
 * SetPosition, which lays the icons out left to right and narrows the spacing so the row fits
 * LimitWidth.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StateIconCreator : MonoBehaviour{
	List<StateIconCtrl> StateList = new List<StateIconCtrl>();
	private const string NUMBER_IMAGE_PATH = "StateTurn";

	[SerializeField] private float LimitWidth = 400.0f;

	private void SetNumberSprite(BattleScene _scene, int _kind, int _turn, Image _img){
		switch(_kind){
		// Kind 17 shows no number: its sprite is cleared and the image made fully transparent.
		case 17://DP sick
			_img.sprite = null;
			_img.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			break;
		default:
			//Turn number
			_img.sprite = _scene.StateIconNumSprite[Mathf.Abs(_turn)];
			break;
		}
	}



	//Add state
	public void AddState(BattleScene _scene, int _kind, int _turn){
		//Create clone
		GameObject cloneObject = Instantiate(_scene.StateIconPrefab);
		cloneObject.transform.SetParent(transform, false);

		//State setting
		Image stateImage = cloneObject.GetComponent<Image>();
		// Kinds below Plus use their own sprite. Kinds from Plus up use PlusUp or MinusUp offset
		// by kind minus Plus, chosen by the sign of _turn. For example, kind Plus+2 with turn -3
		// uses MinusUp+2, and a turn of 0 also takes the MinusUp branch.
		if(_kind < (int)OriginalGameData.eStateIcon.Plus){
			stateImage.sprite = OriginalTexture.Instance.StIconSprite[_kind];
		}else if(_turn > 0){
			stateImage.sprite = OriginalTexture.Instance.StIconSprite[(int)OriginalGameData.eStateIcon.PlusUp + (_kind-(int)OriginalGameData.eStateIcon.Plus)];
		}else{
			stateImage.sprite = OriginalTexture.Instance.StIconSprite[(int)OriginalGameData.eStateIcon.MinusUp + (_kind-(int)OriginalGameData.eStateIcon.Plus)];
		}

		//Turn setting
		Image numberImage = cloneObject.transform.Find(NUMBER_IMAGE_PATH).GetComponent<Image>();
		SetNumberSprite(_scene, _kind, _turn, numberImage);

		//Add list
		StateList.Add(new StateIconCtrl(stateImage.sprite, numberImage, (RectTransform)cloneObject.transform, _turn, _kind));
		SetPosition();
	}

	//Remove state
	public void RemoveState(BattleScene _scene, int _kind){
		//Remove check
		int listMax = StateList.Count;
		// Walks backwards so RemoveAt does not skip the next entry.
		for(int i=listMax-1 ; i>=0 ; i--){
			if(StateList[i].StateKind == _kind){
				Destroy(StateList[i].SelfRect.gameObject);
				StateList.RemoveAt(i);
			}
		}
		SetPosition();
	}

	//State over reset
	public void OverrideState(BattleScene _scene, int _kind, int _turn){
		int listMax = StateList.Count;
		// Updates every icon of the kind, and does not call SetPosition since the count is
		// unchanged.
		for(int i=0 ; i<listMax ; i++){
			if(StateList[i].StateKind == _kind){
				//Turn reset
				StateList[i].TurnCount = Mathf.Abs(_turn);
				SetNumberSprite(_scene, _kind, _turn, StateList[i].NumberImage);
			}
		}
	}

	public void UpdateState(BattleScene _scene){
		int listMax = StateList.Count;
		for(int i=listMax-1 ; i>=0 ; i--){
			//DP sick check
			if(StateList[i].StateKind == (int)OriginalGameData.eStateIcon.DPSick){
				// DP sick icons are never counted down here.
				continue;
			}

			//Turn reset
			StateList[i].TurnCount -= 1;

			//Remove check
			bool isRemove = false;
			// A state is removed when its count reaches exactly zero; a count that starts at zero
			// is kept, and its count stays at 0.
			if(StateList[i].TurnCount == 0){ isRemove = true; }
			// A count of 1 drops to 0 and the icon is removed; a count of 3 drops to 2 and shows
			// 2.
			switch(StateList[i].StateKind){
			case (int)OriginalGameData.eStateIcon.Denfence:
			case (int)OriginalGameData.eStateIcon.Guard:
				// Defence and Guard are never removed by turns.
				isRemove = false;
				break;
			}
			if(StateList[i].TurnCount < 0){ StateList[i].TurnCount = 0; }

			if(isRemove){
				Destroy(StateList[i].SelfRect.gameObject);
				StateList.RemoveAt(i);
			}else{
				//Turn number
				SetNumberSprite(_scene, StateList[i].StateKind, StateList[i].TurnCount, StateList[i].NumberImage);
			}
		}

		SetPosition();
	}

	private void SetPosition(){
		//Initial check
		int listMax = StateList.Count;
		if(listMax == 0){ return; }

		//Width check
		float width = StateList[0].SelfRect.sizeDelta.x;
		// Icons 64 wide, eight of them, need 512 > 400, so the spacing becomes 400 / 8 = 50.
		if(width * listMax > LimitWidth){ width = LimitWidth / listMax; }

		//Position setting
		float defY = StateList[0].SelfRect.anchoredPosition.y;
		for(int i=0 ; i<listMax ; i++){
			StateList[i].SelfRect.anchoredPosition = new Vector2(i * width, defY);
		}
	}

	public class StateIconCtrl{
		public Sprite StateSprite;
		public Image NumberImage;
		public RectTransform SelfRect;
		public int TurnCount = -1;
		public int StateKind = -1;

		public StateIconCtrl(Sprite _state, Image _num, RectTransform _rect, int _turn, int _kind){
			StateSprite = _state;
			NumberImage = _num;
			SelfRect = _rect;
			// Only the absolute turn is kept; the sign of _turn matters only for the sprite chosen
			// in AddState.
			TurnCount = Mathf.Abs(_turn);
			StateKind = _kind;
		}
	}
}
