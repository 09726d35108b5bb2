/*
 * Scrolls a Text leftward inside a mask when the text is wider than the mask, pausing before and
 * after each pass. SetInit resizes the text to its preferred size, resets position and timers, and
 * decides whether scrolling is needed; it runs at Start and after every SetText. Update waits
 * StartWaitTime, moves the text left at ScrollSpeed units per second, and once the text has fully
 * left its start, waits EndWaitTime and snaps it back. Waits use real time, while movement uses
 * Time.deltaTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollText : MonoBehaviour
{
	[SerializeField] private RectTransform MaskRect;
	[SerializeField] private Text SelfText;

	[SerializeField] private float ScrollSpeed = 1.0f;
	[SerializeField] private float StartWaitTime = 1.0f;
	[SerializeField] private float EndWaitTime = 1.0f;
	/// <summary>
	/// -1 scrolls forever. Any other value N stops after N+1 passes, because scrolling stops only
	/// once ScrollCount exceeds N.
	/// </summary>
	[SerializeField] private int LimitScrollCount = -1;

	private int ScrollCount;
	private float StartTime;
	private float EndTime;
	private bool IsEnd;
	private float SelfPosX;
	private bool IsScroll;

	private void Start(){
		SetInit();
	}

	private void Update(){
		//IsScroll check
		if(!IsScroll){ return; }

		//In end
		if(IsEnd){
			if(EndTime > Time.realtimeSinceStartup){ return; }
			IsEnd = false;
			SelfPosX = 0.0f;
			SelfText.rectTransform.anchoredPosition = new Vector2(SelfPosX, SelfText.rectTransform.anchoredPosition.y);
			StartTime = Time.realtimeSinceStartup + StartWaitTime;
		}

		//Start check
		if(StartTime > Time.realtimeSinceStartup){ return; }


		//Scroll
		SelfPosX -= ScrollSpeed * Time.deltaTime;
		SelfText.rectTransform.anchoredPosition = new Vector2(SelfPosX, SelfText.rectTransform.anchoredPosition.y);

		//End check
		if(SelfPosX < -(SelfText.rectTransform.sizeDelta.x)){
			// A pass is counted when the position falls below minus the text width.
			ScrollCount++;
			if(LimitScrollCount != (-1) && LimitScrollCount < ScrollCount){
				// The text stops back at its start, in view.
				IsScroll = false;
				SelfPosX = 0.0f;
				SelfText.rectTransform.anchoredPosition = new Vector2(SelfPosX, SelfText.rectTransform.anchoredPosition.y);
			}

			EndTime = Time.realtimeSinceStartup + EndWaitTime;
			IsEnd = true;
		}
	}

	private void SetInit(){
		ScrollCount = 0;
		StartTime = Time.realtimeSinceStartup + StartWaitTime;
		EndTime = 0.0f;
		IsEnd = false;
		SelfPosX = 0.0f;
		SelfText.rectTransform.anchoredPosition = new Vector2(SelfPosX, 0.0f);
		// Sizing to the preferred width makes the width tests in this method and in Update match
		// the text content.
		SelfText.rectTransform.sizeDelta = new Vector2(SelfText.preferredWidth, SelfText.preferredHeight);

		//Scroll check
		if(SelfText.rectTransform.sizeDelta.x <= MaskRect.sizeDelta.x){
			IsScroll = false;
		}else{
			IsScroll = true;
		}
	}

	public void SetText(string _text){
		SelfText.text = _text;

		SetInit();
	}
}
