/*
 * Registers the images in EntryImageList with ButtonFlashManager under FlashKind, and unregisters
 * them later. Registration happens at Start and, when IsActiveEntry is set, on each enable.
 * Removal happens on destroy and, when IsActiveEntry is set, on disable. IsEntryed keeps the
 * images from being added or removed twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteFlashEntry : MonoBehaviour {
	private bool IsEntryed;

	[SerializeField] private eFlashKind FlashKind;
	[SerializeField] private Image[] EntryImageList;
	[SerializeField] private bool IsActiveEntry;
	[SerializeField] private bool IsEntryFlash = true;

	private void Start(){ EntryFlash(); }
	private void OnDestroy(){ RemoveFlash(); }
	private void OnEnable(){ if(IsActiveEntry){ EntryFlash(); } }
	private void OnDisable(){ if(IsActiveEntry){ RemoveFlash(); } }

	//Flash entry
	private void EntryFlash(){
		//Entry check
		if(IsEntryed){ return; }
		if(!IsEntryFlash){ return; }
		if(EntryImageList == null){ return; }
		int max = EntryImageList.Length;
		if(max == 0){ return; }

		// Set only once images are really added, so RemoveFlash does nothing when flashing is off
		// or the list is null or empty.
		IsEntryed = true;
		ButtonFlashManager buttonFlashManager = ButtonFlashManager.Instance;
		for(int i=0 ; i<max ; i++){ buttonFlashManager.AddImage(EntryImageList[i], (int)FlashKind); }
	}

	//Flash remove
	private void RemoveFlash(){
		//Entry check
		if(!IsEntryed){ return; }
		IsEntryed = false;

		int max = EntryImageList.Length;
		ButtonFlashManager buttonFlashManager = ButtonFlashManager.Instance;
		for(int i=0 ; i<max ; i++){ buttonFlashManager.RemoveImage(EntryImageList[i]); }
	}
}
