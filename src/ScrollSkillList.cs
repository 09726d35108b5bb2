using UnityEngine;
using UnityEngine.UI;
using DataListDataHeader;

/// <summary>
/// Lists the skills of the character at index CharaID, taken from btSK_PL.
/// </summary>
public class ScrollSkillList : ScrollController
{
	public int CharaID{ get; set; }

	public bool IsBattle;
	public bool IsSilence;
	private const string READY_PATH = "Ready";
	private const string ICON_PATH = "Icon";
	[SerializeField] private float BattleNonReadyColor = 0.5f;

	protected override void SetNodeUnique (int _index, GameObject _obj){
		OriginalGameData tgd = OriginalGameData.Instance;

		// Each character has 10 skill slots; this must match the count in SetNodeCreateLength.
		int dataLength = 10;
		int setCount = 0;
		for(int j=0 ; j<dataLength ; j++){
			int id = tgd.btSK_PL[CharaID,j,0];
			//ID check
			if(id < 0){ continue; }

			//Node data setting
			if(_index != setCount){ setCount++; }else{
				ButtonAnimation bAnim = _obj.GetComponent<ButtonAnimation>();
				bAnim.SelectNumber = id;
				bAnim.HardKeyGroupIndex = _index;

				Image image = _obj.transform.Find(ICON_PATH).gameObject.GetComponent<Image>();
				image.sprite = OriginalTexture.Instance.SkIconSprite[tgd.skillData[id, DLDH.SK_IMG_KIND]][tgd.skillData[id,DLDH.SK_IMG_NUM]];

				//Ready check
				if(IsBattle && !IsSilence && tgd.IsCheckSkillData(0, CharaID, id)){
					_obj.transform.Find(READY_PATH).GetComponent<Image>().gameObject.SetActive(true);
					// A node greyed before turns back once its skill is ready.
					image.color = Color.white;
				}else{
					_obj.transform.Find(READY_PATH).GetComponent<Image>().gameObject.SetActive(false);
					if(IsBattle){ image.color = new Color(BattleNonReadyColor, BattleNonReadyColor, BattleNonReadyColor); }
				}

				//Flash check
				if(NowSelectID != -1){
					if(NowSelectID == bAnim.SelectNumber){
						// In battle the Ready image flashes together with the button.
						if(IsBattle){ bAnim.EntryFlashManager(new Image[]{ _obj.GetComponent<Image>(), _obj.transform.Find(READY_PATH).GetComponent<Image>() }); }
						else{ bAnim.EntryFlashManager(); }
					}else{ bAnim.RemoveFlashManager(); }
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

		//ID storage
		CharaID = _id;

		//Length getting
		tgd.SetPlayerSkillData(CharaID);
		int dataLength = 10;
		int nodeLength = 0;
		for(int j=0 ; j<dataLength ; j++){
			//Skill ID check
			if(tgd.btSK_PL[CharaID, j, 0] < 0){ continue; }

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
}
