/*
 * Registers itself with UIManager at Start under its uiKind, and removes that kind from UIManager
 * when destroyed, if an instance still exists.
 */
using UnityEngine;

public class UIController : MonoBehaviour {
	[SerializeField]
	[Tooltip("他クラスからUIを指定する際に使用されます。")]
	private UserUI.eUIKind uiKind;
	public UserUI.eUIKind UIKind {
		get { return uiKind; }
		set { uiKind = value; }
	}

	public void OnDestroy () {
		if (UIManager.Instance != null) {
			UIManager.Instance.RemoveUIList (UIKind);
		}
	}
	private void Awake(){ Init(); }
	private void Init () {

	}
	private void Start () {
		UIManager.Instance.EntryUIList (this);
	}
}
