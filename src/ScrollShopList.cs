/*
 * Fills a scrolling shop list in one of two modes picked by the id passed to SetNodeCreateLength.
 * Id 0 is buy mode, which lists itemData rows whose buy kind matches a bit in ShopKind. Any other
 * id is sell mode, which lists items the player holds that are flagged sellable.
 * SetNodeCreateLength must run first, because it sets IsBuy and counts the matches that size the
 * list. SetNodeUnique then finds the item for a node index by scanning again with the same filter,
 * and SetNode fills in that node.
 */
using UnityEngine;
using UnityEngine.UI;
using DataListDataHeader;

public class ScrollShopList : ScrollController
{
	private bool IsBuy = true;
	private const string NAME_PATH = "Name";
	private const string GOLD_PATH = "Gold";
	private const string ICON_PATH = "Icon";

	/// <summary>
	/// Bit mask of buy kinds this shop sells: bit k-1 admits kind k, so ShopKind 5 (binary 101)
	/// admits kinds 1 and 3.
	/// </summary>
	public int ShopKind;

	protected override void SetNodeUnique (int _index, GameObject _obj){
		OriginalGameData tgd = OriginalGameData.Instance;

		//Data array search
		if(IsBuy){
			int dataLength = tgd.itemData.GetLength(0);
			int setCount = 0;
			// setCount counts the matches skipped so far. With _index 2 and matches at rows 4, 7
			// and 9, the node is filled from row 9; an _index past the last match leaves the node
			// untouched.
			for(int j=0 ; j<dataLength ; j++){
				//Item kind check
				if(!IsCheckBuyItem(tgd.itemData[j, DLDH.IT_BUY_KIND])){ continue; }

				//Node data setting
				if(_index != setCount){ setCount++; }else{
					_obj.GetComponent<ButtonAnimation>().HardKeyGroupIndex = _index;
					SetNode(_obj, j);
					break;
				}
			}
		}else{
			// Sell mode scans GetItemArrayLength rows instead of the itemData length used in buy
			// mode.
			int dataLength = tgd.GetItemArrayLength();
			int setCount = 0;
			for(int j=0 ; j<dataLength ; j++){
				//Item kind check
				if(!IsCheckSellItem(j)){ continue; }

				//Node data setting
				if(_index != setCount){ setCount++; }else{
					_obj.GetComponent<ButtonAnimation>().HardKeyGroupIndex = _index;
					SetNode(_obj, j);
					break;
				}
			}
		}
	}

	/// <summary>
	/// The row index is used directly as the item ID for itemStr, itemData and the button's
	/// SelectNumber.
	/// </summary>
	public void SetNode(GameObject _obj, int _itemID){
		OriginalGameData tgd = OriginalGameData.Instance;
		ButtonAnimation bAnim = _obj.GetComponent<ButtonAnimation>();

		//Node data setting
		bAnim.SelectNumber = _itemID;
		_obj.transform.Find(NAME_PATH).GetComponent<Text>().text = tgd.itemStr[_itemID,DLDH.IT_STR_NAME];
		if(IsBuy){
			_obj.GetComponent<Button>().interactable = true;
			_obj.transform.Find(GOLD_PATH).GetComponent<Text>().text = tgd.itemData[_itemID,DLDH.IT_BUY_PRICE] + " G";
		}else{
			// A sell node stays listed but is disabled once the held count is zero or less.
			if(tgd.GetItem(_itemID) <= 0){
				_obj.GetComponent<Button>().interactable = false;
			}else{
				_obj.GetComponent<Button>().interactable = true;
			}
			_obj.transform.Find(GOLD_PATH).GetComponent<Text>().text = tgd.itemData[_itemID,DLDH.IT_SELL_PRICE] + " G";
		}

		//Flash check
		if(NowSelectID != -1){
			if(NowSelectID == bAnim.SelectNumber){ bAnim.EntryFlashManager(); }
			else{ bAnim.RemoveFlashManager(); }
		}

		//Item setting
		_obj.transform.Find (ICON_PATH).gameObject.GetComponent<Image>().sprite = OriginalTexture.Instance.ItemSprite[tgd.itemData[_itemID, DLDH.IT_IMG_KIND]][tgd.itemData[_itemID, DLDH.IT_IMG_NUM]];

		//Drag setting
		SetDragEvent(bAnim);
	}



	//Node create set
	protected override void SetNodeCreateLength(int _id){
		OriginalGameData tgd = OriginalGameData.Instance;

		//Mode check
		if(_id == 0){ IsBuy = true; }
		else{ IsBuy = false; }

		//Length getting
		int arrayAccessLength;
		int nodeLength = 0;
		if(IsBuy){
			arrayAccessLength = tgd.itemData.GetLength(0);
			for(int j=0 ; j<arrayAccessLength ; j++){
				if(!IsCheckBuyItem(tgd.itemData[j, DLDH.IT_BUY_KIND])){ continue; }
				nodeLength++;
			}
		}else{
			arrayAccessLength = tgd.GetItemArrayLength();
			for(int j=0 ; j<arrayAccessLength ; j++){
				if(!IsCheckSellItem(j)){ continue; }
				nodeLength++;
			}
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



	//Buy item check
	private bool IsCheckBuyItem(int _kind){
		// Kind 0 is never sold, which also keeps the shift below from using -1.
		if(_kind == 0){ return false; }

		// Kind 3 with ShopKind 6 (binary 110) tests 1<<2 = 4, and 6 & 4 = 4, so it is listed.
		if((ShopKind & (1 << (_kind-1))) > 0){ return true; }

		return false;
	}
	//Sell item check
	private bool IsCheckSellItem(int _id){
		OriginalGameData tgd = OriginalGameData.Instance;

		if(tgd.GetItem(_id) <= 0){ return false; }
		if(!tgd.isItem[_id,DLDH.IT_IS_SELL]){ return false; }
		return true;
	}
}
