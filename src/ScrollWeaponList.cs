/*
 * Lists held equipment of one kind that the character CharaID may equip. SetNodeCreateLength
 * stores _id as ItemKind and counts rows passing IsCheckItemKind to size the list. CharaID must
 * already be set, since the filter reads its bit. SetNodeUnique repeats the same scan to find the
 * match for a node index, then fills in name, stat value, stat icon, item icon, flash and drag.
 * Both scans use the same filter so that node indices line up with the count.
 */
using UnityEngine;
using UnityEngine.UI;
using DataListDataHeader;

public class ScrollWeaponList : ScrollController
{
	/// <summary>
	/// ItemKind holds the item kind the list shows (5 weapons, 6 armour).
	/// </summary>
	private int ItemKind{ get; set; }
	/// <summary>
	/// Picks the bit tested in a weapon's equip flag: character 2 tests the value 4.
	/// </summary>
	public int CharaID{ get; set; }
	private const string NAME_PATH = "Name";
	private const string VALUE_PATH = "Value";
	private const string S_ICON_PATH = "SIcon";
	private const string ICON_PATH = "Icon";

	/// <summary>
	/// ATSprite is shown when the weapon's first stat is 2 and DFSprite when it is 3. For any other
	/// value, the SIcon sprite keeps whatever the node last showed.
	/// </summary>
	[SerializeField] private Sprite ATSprite;
	[SerializeField] private Sprite DFSprite;

	protected override void SetNodeUnique (int _index, GameObject _obj){
		OriginalGameData tgd = OriginalGameData.Instance;

		//Data array search
		int dataLength = tgd.GetItemArrayLength();
		int setCount = 0;
		for(int j=0 ; j<dataLength ; j++){
			//Item kind check
			if(!IsCheckItemKind(j)){ continue; }

			//Node data setting
			if(_index != setCount){ setCount++; }else{
				ButtonAnimation bAnim = _obj.GetComponent<ButtonAnimation>();
				// SelectNumber comes from the IT_ID column, so NowSelectID is compared against
				// that value.
				bAnim.SelectNumber = tgd.itemData[j, DLDH.IT_ID];
				bAnim.HardKeyGroupIndex = _index;
				_obj.transform.Find(NAME_PATH).gameObject.GetComponent<Text>().text = tgd.itemStr[j,DLDH.IT_STR_NAME];
				// The shown value is the first stat value of the weapon row reached through the
				// item's IT_WE index.
				_obj.transform.Find(VALUE_PATH).gameObject.GetComponent<Text>().text = tgd.weaponData[tgd.itemData[j,DLDH.IT_WE],DLDH.WE_ST_VA_0].ToString();

				//Icon setting
				switch(tgd.weaponData[tgd.itemData[j,DLDH.IT_WE],DLDH.WE_ST_0]){
				case 2:
					_obj.transform.Find(S_ICON_PATH).gameObject.GetComponent<Image>().sprite = ATSprite;
					break;
				case 3:
					_obj.transform.Find(S_ICON_PATH).gameObject.GetComponent<Image>().sprite = DFSprite;
					break;
				}

				//Texture setting
				_obj.transform.Find (ICON_PATH).gameObject.GetComponent<Image>().sprite = OriginalTexture.Instance.ItemSprite[tgd.itemData[j, DLDH.IT_IMG_KIND]][tgd.itemData[j, DLDH.IT_IMG_NUM]];

				//Flash check
				if(NowSelectID != -1){
					if(NowSelectID == bAnim.SelectNumber){ bAnim.EntryFlashManager(); }
					else{ bAnim.RemoveFlashManager(); }
				}

				//Drag setting
				SetDragEvent(bAnim);
				break;
			}
		}
	}



	//Node create set
	protected override void SetNodeCreateLength(int _id){
		OriginalGameData tgd = OriginalGameData.Instance;

		//Value storage
		ItemKind = _id;

		//Length getting
		int arrayAccessLength = tgd.GetItemArrayLength();
		int nodeLength = 0;
		for(int j=0 ; j<arrayAccessLength ; j++){
			//Item kind check
			if(!IsCheckItemKind(j)){ continue; }

			nodeLength++;
		}

		//Max length
		if(nodeLength <= NodeLength){
			CreateLength = nodeLength;
			ListType = eListType.Limit;
		}else{
			CreateLength = NodeLength;
			LimitInfiniteNodeLength = nodeLength;
			ListType = eListType.LimitInfinite;
		}
	}

	//Weapon or Armour check
	private bool IsCheckItemKind(int _id){
		// Accepts a row only if the item is held, its IT_KIND equals ItemKind, and the equip flag
		// has bit CharaID set. Any ItemKind other than 5 or 6 rejects every row and gives an empty
		// list.
		OriginalGameData tgd = OriginalGameData.Instance;

		//Status check
		if(tgd.GetItem(_id) <= 0){ return false; }

		//Kind check
		switch(ItemKind){
		case 5://Weapon
			if(tgd.itemData[_id, DLDH.IT_KIND] < 5){ return false; }
			if(tgd.itemData[_id, DLDH.IT_KIND] >= 6){ return false; }
			// With an equip flag of 5 (binary 101), CharaID 2 passes (5 & 4) and CharaID 1 fails
			// (5 & 2 = 0).
			if((tgd.weaponData[tgd.itemData[_id, DLDH.IT_WE],DLDH.WE_EQ_FLG] & (1 << CharaID)) == 0){ return false; }
			break;
		case 6://Armour
			if(tgd.itemData[_id, DLDH.IT_KIND] < 6){ return false; }
			if(tgd.itemData[_id, DLDH.IT_KIND] >= 7){ return false; }
			if((tgd.weaponData[tgd.itemData[_id, DLDH.IT_WE],DLDH.WE_EQ_FLG] & (1 << CharaID)) == 0){ return false; }
			break;
		default:
			return false;
		}

		return true;
	}
	//Equip check
	private bool IsCheckOtherPlayerEquip(int _id){
		// Starts from the held count and subtracts one for each party member whose dataChara slot
		// 2 or 3 holds this id. Holding 2 with two members equipping it leaves 0, which gives
		// false.
		OriginalGameData tgd = OriginalGameData.Instance;

		//Data array check
		int itemNum = tgd.GetItem(_id);

		//Party member check
		for(int j=0 ; j<4 ; j++){
			//Number of check
			int charaID = tgd.dataParty[j];
			// A negative party entry marks an empty slot.
			if(charaID < 0){ continue; }

			//Equip check
			if(_id == tgd.dataChara[charaID][2]){ itemNum--; }
			if(_id == tgd.dataChara[charaID][3]){ itemNum--; }
		}

		return itemNum > 0;
	}
}
