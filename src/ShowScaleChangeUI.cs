/*
 * Animates a window's RectTransform size open or closed over ChangeSpeed seconds of real time.
 * SetChangeData starts a change: showing grows from zero to a width that fits the text, and hiding
 * shrinks from the current size to zero. Update interpolates linearly each frame. At the end it
 * snaps to the target and sets IsEnded, and when showing it also plays a sound and shows the
 * tap-wait image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowScaleChangeUI : MonoBehaviour
{
	public bool IsSetting{ get; set; }
	public bool IsEnded{ get; set; }
	public bool IsInitCheckEnded{ get; set; }
	public float TargetWidth{ get; set; }
	public float TargetHeight{ get; set; }
	private float NowWidth{ get; set; }
	private float NowHeight{ get; set; }
	[SerializeField] private RectTransform SelfRect;
	[SerializeField] private Text SelfText;
	[SerializeField] private Image TapWaitObject;
	[SerializeField] private float MaxCorrectWidth = 100;

	[SerializeField] private float MaxWidth = 500.0f;
	[SerializeField] private float MaxHeight = 150.0f;
	[SerializeField] private float ChangeSpeed = 0.8f;
	public float EndTime{ get; set; }
	public bool IsShow{ get; set; }

	private void Start(){
		IsSetting = false;
		IsEnded = true;
	}

	private void Update(){
		//End check
		if(IsEnded){ return; }
		if(!IsSetting){ return; }

		//Value setting
		float per = 1.0f;
		if(Time.realtimeSinceStartup <= EndTime){
			// per runs from 0 to 1: with ChangeSpeed 0.8 and 0.2 s left, per is 1 - 0.25 = 0.75.
			per = 1.0f - ((EndTime - Time.realtimeSinceStartup) / ChangeSpeed);
		}else{
			//End
			SelfRect.sizeDelta = new Vector2(TargetWidth, TargetHeight);
			IsSetting = false;
			IsEnded = true;

			//Drop sound setting
			if(IsShow){
				AudioManager.Instance.PlaySe(eSeNameExtension.GetName(SeList.Instance.WindowScaleLimit), 0.0f);
				TapWaitObject.gameObject.SetActive(true);
			}

			return;
		}

		//Scale reset
		if(IsShow){
			SelfRect.sizeDelta = new Vector2(TargetWidth * per, TargetHeight * per);
		}else{
			SelfRect.sizeDelta = new Vector2((NowWidth - (NowWidth * per)), (NowHeight - (NowHeight * per)));
		}
	}

	public void SetChangeData(bool _isShow){
		//Setting
		IsSetting = true;
		IsEnded = false;
		IsInitCheckEnded = true;
		IsShow = _isShow;
		EndTime = Time.realtimeSinceStartup + ChangeSpeed;

		//Scale reset
		if(IsShow){
			// With MaxWidth 500 and MaxCorrectWidth 100, text 450 wide gives a width of 550, while
			// text 300 wide gives 500.
			if(MaxWidth - MaxCorrectWidth < SelfText.preferredWidth){
				TargetWidth = SelfText.preferredWidth + MaxCorrectWidth;
			}else{
				TargetWidth = MaxWidth;
			}
			TargetHeight = MaxHeight;
			SelfRect.sizeDelta = new Vector2(0.0f, 0.0f);
		}else{
			TargetWidth = 0.0f;
			TargetHeight = 0.0f;
			// The starting size is saved so the shrink in Update scales from it.
			NowWidth = SelfRect.sizeDelta.x;
			NowHeight = SelfRect.sizeDelta.y;
		}
		TapWaitObject.gameObject.SetActive(false);
	}
}
