/*
 * Base MonoBehaviour for game scenes. It registers itself with SceneManager in Start and removes
 * itself by SceneKind in OnDestroy, wraps the GEvent singleton for event playback, flags and
 * event-data reads, and drives the item and skill selection lists. A derived Update calls
 * UpdateBefore, then its own logic, then UpdateAfter, which advances the event IDs held in Evt.t
 * and fires any one-shot callback. The list methods keep the highlighted row index in
 * exData[_itemID] or exData[_skillID], so InitEx must allocate exData past that index before
 * OnItemList or OnSkillList runs. A list is opened by On*List, polled each frame through
 * Select*List, and closed by YesNoItemList, BackItemList or the Back results.
 */
using UnityEngine;
using UnityEngine.UI;
using UserUI;
using UserLibrary;
using UserScene;
using DataListDataHeader;

/// <summary>
/// シーンの基底クラス
/// </summary>
public class BaseScene : MonoBehaviour {

	#region シーンクラスで実装する変数と関数

	// 名前でシーンをアクセスする為に用意
	[SerializeField, Tooltip("他クラスからSceneを指定する際に使用されます。")] protected UserScene.eSceneKind sceneKind;
	/// <summary>
	/// This key identifies the scene to SceneManager on removal and tags the events this scene
	/// sets, deletes and plays through GEvent.
	/// </summary>
	public UserScene.eSceneKind SceneKind{ get{ return sceneKind; } set{ sceneKind = value; } }	//シーン種類

	#endregion

	#region 基底で用意する変数と関数

	GEvent gEvt;
	/// <summary>
	/// GEvent.Instance is fetched on first access and cached in gEvt after that.
	/// </summary>
	public GEvent Evt{ get{ if( gEvt == null ){ gEvt = GEvent.Instance; } return gEvt; } } //GEvent
	System.Action updateAfterCallBack;	//アップデート最後に暫定的に呼ばれるデリゲート（恒久的に呼びたい場合は継承したアップデート内から直接呼ぶ）
	/// <summary>
	/// The setter appends with += instead of replacing, so several assignments queue several
	/// handlers. UpdateAfter calls them all once and then clears them.
	/// </summary>
	public System.Action UpdateAfterCallBack{ get{ return updateAfterCallBack; } set{ updateAfterCallBack += value; } }

	// 記憶領域
	protected int exDataLength = 0;
	/// <summary>
	/// Scratch arrays sized by InitEx. The list methods use one int slot as the selected row, with
	/// -1 meaning no row.
	/// </summary>
	protected int[] exData = null;
	protected int exDatafLength = 0;
	protected float[] exDataf = null;
	protected int exStrLength = 0;
	protected string[] exStr = null;
	protected int isExLength = 0;
	protected bool[] isEx = null;

	/// <summary>基底の初期化。Awake内で呼び出す</summary>
	protected void Init() {
		
		// Arms OnSceneChangeAfter so its body runs once after the next scene change.
		IsSceneChangeInit = true;
	}
	/// <summary>配列情報を含めて基底を初期化。Awake内で呼び出す</summary>
	protected void InitEx( int _dataLength, int _datafLength, int _strLength, int _isExLength ) {

		// Every array is nulled first, so a length of zero or less leaves that array null while
		// its length field keeps its old value. For example, InitEx(2,0,0,0) gives exData two ints
		// and leaves exDataf, exStr and isEx null.
		exData = null;
		exDataf = null;
		exStr = null;
		isEx = null;

		if( _dataLength > 0 ) {

			exDataLength = _dataLength;
			exData = new int[exDataLength];
		}
		if( _datafLength > 0 ) {

			exDatafLength = _datafLength;
			exDataf = new float[exDatafLength];
		}
		if( _strLength > 0 ) {

			exStrLength = _strLength;
			exStr = new string[exStrLength];
		}
		if( _isExLength > 0 ) {

			isExLength = _isExLength;
			isEx = new bool[isExLength];
		}
	}

	/// <summary>Startで基底を使う場合呼び出す関数</summary>
	protected void Start() {

		// A derived class that declares its own Start must call this one, or the scene never
		// enters SceneManager's list.
		SceneManager.Instance.EntrySceneList( this );
	}
	/// <summary>Updateで継承先のUpdate前に呼ぶ基底</summary>
	protected bool UpdateBefore() {
		// FlashProc runs before MainProc every frame, and MainProc's result goes back to the
		// derived Update.
		Evt.FlashProc();
		return Evt.MainProc();
	}
	/// <summary>Updateで継承先のUpdate後に呼ぶ基底</summary>
	protected void UpdateAfter() {

		if (UpdateAfterCallBack != null) {

			UpdateAfterCallBack();

			// Clearing after the call makes handlers one-shot: each fires on exactly one
			// UpdateAfter.
			updateAfterCallBack = null;
		}

		// Shifts the ID pipeline at the end of the frame: t[2] keeps the previous ID, and the next
		// ID set by SetNextEventID becomes current. Example: t[0]=3, t[1]=5 gives t[2]=3, t[0]=5,
		// with t[1] still 5.
		Evt.t[2] = Evt.t[0];
		Evt.t[0] = Evt.t[1];
	}

	#endregion

	#region 現在シーン変換中か？

	/// <summary>現在シーン変換中かをチェック</summary>
	protected bool IsSceneChangeInit{ get; set; }
	protected bool IsSceneChange() { return SceneChangeManager.Instance.IsNowSceneChange; }

	#endregion

	#region OnDestroy時に登録を削除
	
	public void OnDestroy () {

		// Removal is skipped when no SceneManager instance is available.
		if( SceneManager.Instance != null ) {

			SceneManager.Instance.RemoveSceneList( SceneKind );
		}
    }

	#endregion

	#region シーン変換完了時に最初に一度だけ通る関数（こだわって一度だけにしたい場合）

	/// <summary>シーン変換終了（シーンの状態関係なくイベントシーンも含む）に最初に一度だけ通る（基底）</summary>
	protected void OnSceneChangeAfter() {
		
		// Example: Init sets the flag true. The first call clears it and runs the body, and later
		// calls return here until Init is called again.
		if( !IsSceneChangeInit ) { return; }   //まだ終わっていないのでとおさない
		
		IsSceneChangeInit = false;

		// The UI event system is re-enabled through a coroutine when it is found disabled.
		if( !UIManager.Instance.IsEventSystemEnable() ) {
			
			StartCoroutine( UIManager.Instance.EventSystemLoadAfterEnable() );
		}

        OnSceneChangeAfterChild();	// 継承先がある場合
	}
	/// <summary>シーン変換終了（シーンの状態関係なくイベントシーンも含む）に最初に一度だけ通る（継承先）</summary>
	virtual protected void OnSceneChangeAfterChild() {}	// 継承先がある場合

	#endregion

	#region イベント

	/// <summary>イベントプレイヤーにイベントを渡す</summary>
	protected void SetEventer( string _binName, string _evName ) {
		
		// The event is tagged with this scene's kind, which AllDeleteEventer and IsPlayAllEvent
		// use to pick this scene's events.
		Evt.SetEventer( _binName, _evName, SceneKind );
    }
	/// <summary>指定したインデックスからイベントを削除する</summary>
	protected void DeleteEventer( int _index ) {
		
		Evt.DeleteEventer( _index );
	}
    /// <summary>保持している全てのイベントを削除する</summary>
	protected void AllDeleteEventer() {
		
		Evt.DeleteAllEventer( SceneKind );
	}

	#endregion

	#region フラグ操作

	/// <summary>フラグがONかチェック</summary>
	protected bool IsCheckFlagNumber( int _flag ) {
		
		return Evt.CheckFlag( _flag );
	}
	/// <summary>フラグをON</summary>
	protected void FlagNumberON( int _flag ) {
		
		Evt.ms_EV_EF_ON( _flag );
	}
	/// <summary>フラグをOFF</summary>
	protected void FlagNumberFF( int _flag ) {
		
		Evt.ms_EV_EF_OFF( _flag );
	}

	#endregion

	#region イベント関連取得

	/// <summary>イベントの文字列取得</summary>
	protected string GetEventString() {
		
		return Evt.ReadEventString();
	}
	/// <summary>イベントからデータ型int取得</summary>
	protected int GetEventInt() {
		
		return Evt.ReadEvent( 4 );
	}
	/// <summary>イベントからデータ型short取得</summary>
	protected short GetEventShort() {
		
		// The int from ReadEvent is cast, so only its low 16 bits survive here and its low 8 bits
		// in GetEventByte.
		return (short)Evt.ReadEvent( EventWriteLength.I_16 );
	}
	/// <summary>イベントからデータ型byte取得</summary>
	protected byte GetEventByte() {

		return (byte)Evt.ReadEvent( 1 );
	}

	#endregion

	#region IDから操作

	/// <summary>イベントプレイヤーIDセット</summary>
	protected void SetEventID( int _id ) {
		
		Evt.t[0] = _id;
	}
	/// <summary>イベントプレイヤーNextIDセット</summary>
	protected void SetNextEventID( int _id ) {
		
		Evt.t[1] = _id;
	}
	/// <summary>イベントプレイヤーIDゲット</summary>
	protected int GetEventID() {
		
		return Evt.t[0];
	}
	/// <summary>イベントプレイヤーNextIDゲット</summary>
	protected int GetNextEventID() {
		
		return Evt.t[1];
	}

	#endregion

	#region イベントプレイヤー関連

	/// <summary>イベントプレイヤーを全部再生させて終了を常に通知する</summary>
	protected bool IsPlayAllEvent() { return IsPlayAllEvent( false ); }
	protected bool IsPlayAllEvent( bool _isCheck ) {

		// t[4] keeps the previous PlayAll result and t[3] the new one, which IsEventPlaying tests
		// for greater than zero. This method returns true whatever PlayAll returned.
		Evt.t[4] = Evt.t[3];
		Evt.t[3] = Evt.PlayAll( SceneKind );

		return true;
	}

	#endregion

	#region すべてのイベント関連プレイヤーが機能していないか

	/// <summary>すべてのイベント関連プレイヤーを調べる</summary>
	protected bool IsStopEventPlayng() {

		//現在停止しているのはプレイヤーから呼ばれた機能（イベント・エディタ）システムメッセージ・選択肢・入力制御ロック・UI消失・ＴＥＬＯＰ

		if( Evt.IsPlayerStopEvent || Evt.IsSysMes || Evt.SelCtrl.IsCheckProc() || Evt.IsInputDisable || Evt.ConsumeUI.IsProc || Evt.IsTelop ) {

			return true;
		}

		return false;
	}
	/// <summary>演出イベント演奏中を調べる</summary>
	protected bool IsEventPlaying() {

		return GEvent.Instance.t[3] > 0 ? true : false;
	}

	#endregion

	#region 全てのイベント関連プレイヤーが機能しているか

	/// <summary>全てのイベント関連プレイヤーが機能しているか</summary>
	protected bool IsPlayAllEventNowPlaying() {

		// Advances event playback one step, then reports whether anything is blocking.
		IsPlayAllEvent();
		return IsStopEventPlayng();
	}

	#endregion

	#region アイテム関連

	/// <summary>選択할 아이템을 전달하는 리스트 표시 처리</summary>
	protected bool OnItemList( int _itemID, bool _isBattle ) {

		UIManager UI = UIManager.Instance;
		OriginalGameData OGD = OriginalGameData.Instance;

		ScrollItemList m_list = UI.GetUIChild<ScrollItemList>( UserUI.eUIKind.Canvas_List_Item, "ScrollView/Content" );
		m_list.IsBattle = _isBattle;
		int itemArrayLength = OGD.GetItemArrayLength();
		bool isList = false;
		// Stops at the first item index that IsCheckItemKind accepts. Without one, nothing can be
		// listed.
		for( int i = 0; i < itemArrayLength; i++ ) {

			if( m_list.IsCheckItemKind( i ) ) {

				isList = true;
				break;
			}
		}
		if( !isList ) {

			// With nothing to list, a system message and the cancel sound play, no UI opens, and
			// false is returned.
			Evt.SetSystemMessage( false, "アイテムを所持していません", true, 0.3f, 0, -1 );
			AudioManager.Instance.PlaySe( eSeNameExtension.GetName(SeList.Instance.CanselSe), 0f );
			return false;
		}
		UI.SetUIActive( UserUI.eUIKind.Canvas_List_Item, true );
		m_list.CreateList( -1 );	//リストを作る
		SetItemListText( -1, false );
		SetItemListButtonActive( false );

		// The slot stays -1 until the delayed callback selects the first row. The callback runs
		// one frame later, after CreateList has built the nodes.
		exData[_itemID] = -1;
		StartCoroutine(Util.DelayMethodFrame( 1, () => { exData[_itemID] = SetInitListStartSelect( m_list ); if( exData[_itemID] != -1 ) {	ItemListSelect( _itemID, exData[_itemID], -1 ); } } ));	//★わざと１フレ待つ

		// Two rectangles, the back window and the window; a click outside both counts as Back in
		// IsCheckListRect.
		CreateListRect( 2 );
		SetListRect( 0, UI.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_List_Item, "BackWindow" ) );
		SetListRect( 1, UI.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_List_Item, "Window" ) );

		HardKeyManager.Instance.SetGroup(eHardKeyButtonKind.Common_Item_List, 0);

		return true;
	}
	/// <summary>選択肢を返して終了</summary>
	protected void OffItemList() {

		UIManager UI = UIManager.Instance;

		UI.GetUIChild<ScrollItemList>( UserUI.eUIKind.Canvas_List_Item, "ScrollView/Content" ).RemoveList();	//リスト消滅

		UI.SetUIActive( UserUI.eUIKind.Canvas_List_Item, false );
	}
	/// <summary>リストを指定した列に移動</summary>
	protected void ItemListSelect( int _itemID, int _newID, int _oldID ) {

		exData[_itemID] = _newID;
		SetItemListText( exData[_itemID], false );

		SetListSelectImageData( UIManager.Instance.GetUIChild<ScrollItemList>( UserUI.eUIKind.Canvas_List_Item, "ScrollView/Content" ), exData[_itemID], _oldID );
	}
	/// <summary>選択肢から返答を受け取る</summary>
	protected bool SelectItemList( int _itemID, bool _isBattle ) {

		UIManager UI = UIManager.Instance;
		// The UI button choice is the default, and the hard-key cursor replaces it while the
		// item-list key group is current.
		int n = UI.GetButtonEventSelect();

		HardKeyManager HardKey = HardKeyManager.Instance;
		if( HardKey.IsCheckEnable() && HardKey.IsCheckNowKey( (int)eHardKeyButtonKind.Common_Item_List ) ) {
			
			n = HardKey.GetGroupButtonSelNumber();
			// A cursor resting on the stored row gives -1 (no action) unless A is pressed, which
			// re-picks the stored row. Example: stored 2, cursor on 2: no key gives -1 and false,
			// while pressing A gives 2 and a second choice of the same row.
			if( exData[_itemID] == n ) { n = -1; }
			if( HardKey.GetInputKey( eHardKeyKind.A, eHardKeyInput.Down, true, -1 ) ) { n = exData[_itemID]; }
		}
		
		if( n < 0 ) {	//-1だった場合
			
			return false; //終了
		}

		// A new row moves the cursor and returns false. Choosing the row that is already
		// highlighted a second time chooses it: in battle it opens the use confirmation.
		if( exData[_itemID] != n ) {	//配列にIDを記憶していないか比較の為の値とチェックした時
			
			// Moving to another row in battle hides the use button left over from an earlier
			// confirmation.
			if( _isBattle ) {
				
				SetItemListButtonActive( false );
			}

			ItemListSelect( _itemID, n, exData[_itemID] );	//選択したリストを移動する・・ボタン・テキストセット

			if( !_isBattle ) {

				return false;   //★★★戦闘以外でここでいったん抜ける２回目の選択をするときは呼び出し元でもう一回メソッドをコールされる
			}
			
		} else if( _isBattle ) {	//比べてしっかり問題ないか安全チェックが通った時
			
			SetItemListButtonActive( true );
			SetItemListText( n, true );

			// Group 0 is saved here so the No branch of YesNoItemList can restore the list cursor
			// with ResotreGroupSave.
			HardKey.SetGroupSave( 0 ); //セーブしておく
			HardKey.SetGroup( eHardKeyButtonKind.Common_Item_Sel, 0 );
		}

		// True in battle both after moving and after confirming. Outside battle it is true only
		// when the already-highlighted row is chosen again, and nothing else happens then.
		return true;
	}
	/// <summary>アイテムを使いますか？</summary>
	protected bool YesNoItemList( int _itemID, ref bool _isYes ) {

		UIManager UI = UIManager.Instance;
		
		HardKeyManager HardKey = HardKeyManager.Instance;
		bool isKeyAnswer = false;
		if( HardKey.IsCheckEnable() && HardKey.IsCheckNowKey( (int)eHardKeyButtonKind.Common_Item_Sel ) ) {	//重複する場合

			// Up and down move the yes/no cursor, A reads the answer from the group, and B counts
			// as an answer of No.
			if( HardKey.GetInputAxis( eHardKeyKind.L_AxisU ) ) {

				HardKey.MoveGroup( -1, 0 );

			} else if( HardKey.GetInputAxis( eHardKeyKind.L_AxisD ) ) {

				HardKey.MoveGroup( +1, 0 );

			} else if( HardKey.GetInputKey( eHardKeyKind.A, eHardKeyInput.Down, true, -1 ) ) {

				isKeyAnswer = HardKey.GetGroupButtonYesNo( ref _isYes );

			} else if( HardKey.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down, true, -1 ) ) {

				isKeyAnswer = true;
				_isYes = false;
			}
		}
		// A key answer takes precedence. Otherwise the UI yes/no button may supply _isYes.
		if( isKeyAnswer || UI.IsButtonEventYesNo( ref _isYes ) ) {	//選択肢メソッドでもらうか、キーでもらう

			if( _isYes ){

				// Yes closes the list. The chosen item index is still in exData[_itemID] for the
				// caller.
				OffItemList();

			} else {

				// No returns to browsing: the button is hidden, the row's normal text is shown
				// again and the list cursor is restored.
				SetItemListButtonActive( false );
				SetItemListText( exData[_itemID], false );
				HardKey.ResotreGroupSave( 0 );
			}

			return true;
		}

		return false;
	}

	/// <summary>選択肢関係の後始末する時用に</summary>
	protected bool BackItemList() {

		HardKeyManager HardKey = HardKeyManager.Instance;
		bool isBack = false;
		// B counts only while the item-list key group is current.
		if( HardKey.IsCheckNowKey( (int)eHardKeyButtonKind.Common_Item_List ) && HardKeyManager.Instance.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down, true, -1 ) ) {

			isBack = true;
		}

		// The Back button, B, or a click outside the list rectangles (after the 0.15 s grace)
		// closes the list.
		if( UIManager.Instance.GetButtonEventUnique() == UserUI.eButtonUniquType.Back || isBack || IsCheckListRect() ) {

			OffItemList();
			return true;
		}

		return false;
	}

	//UIは代入できないのでテキスト計算はそういう計算サポートクラスでやります・・
	protected void SetItemListText( int _id, bool _isUse ) {

        // -1 means nothing is selected, so the prompt text is shown instead.
        if ( _id == -1 ) {

			SetItemListClear();
			return;
		}

		Text Txt_Nm = UIManager.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_List_Item, "Window/Name" );
		Text Txt_Te = UIManager.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_List_Item, "Window/Text" );
		Text Txt_Cn = UIManager.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_List_Item, "Window/Count" );
		Text Txt_Hv = UIManager.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_List_Item, "Window/Have" );

		if( !_isUse ) {

			//名前、テキスト、所有回数
			Txt_Nm.text = GetCreateItemListNameText( _id );
			Txt_Te.text = GetCreateItemListSelectText( _id );

			OriginalGameData OGD = OriginalGameData.Instance;
            // Items with this flag show fixed text instead of a count, and the "Have" label is
            // blanked.
            if ( OGD.isItem[_id, DLDH.IT_IS_USE_INF] ) {   //一度しか使えないフラグ

                Txt_Cn.text = "こわれない";
				Txt_Hv.text = string.Empty;
			} else {

				Txt_Cn.text = OGD.GetItem( _id, false ).ToString();
				Txt_Hv.text = "所持数";
			}

		} else { //使用確認の時

			//名前、テキスト
			Txt_Nm.text = string.Empty;
			// The confirmation shows only the question built from the item name.
			Txt_Te.text = GetCreateItemListUseText( _id );
			Txt_Cn.text = string.Empty;
			Txt_Hv.text = string.Empty;
		}

	}
	//文字列抜き差し
	protected string GetCreateItemListNameText( int _id ) { return "【" + OriginalGameData.Instance.itemStr[_id, DLDH.IT_STR_NAME] + "】"; }
	protected string GetCreateItemListSelectText( int _id ) { return OriginalGameData.Instance.itemStr[_id, DLDH.IT_STR_TEXT]; }
	protected string GetCreateItemListUseText( int _id ) { return GetCreateItemListNameText( _id ) + " を使用しますか？"; }
	//クリア
	void SetItemListClear() {

		UIManager.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_List_Item, "Window/Name" ).text = string.Empty;
		UIManager.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_List_Item, "Window/Text" ).text = "どうぐを選択してください";
        UIManager.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_List_Item, "Window/Count" ).text = string.Empty;
		UIManager.Instance.GetUIChild<Text>( UserUI.eUIKind.Canvas_List_Item, "Window/Have" ).text = string.Empty;
	}
	//ボタン属性
	protected void SetItemListButtonActive( bool _isActive ) {

		UIManager.Instance.SetUIChildActive( UserUI.eUIKind.Canvas_List_Item, "Button", _isActive );
	}

	#endregion

	#region スキル

	/// <summary>選択할 스킬을 전달하는 리스트 표시 처리</summary>
	protected bool OnSkillList( int _skillID, bool _isBattle, int _charID, int _charImageNum, bool _isSilence ) {

		UIManager UI = UIManager.Instance;
		OriginalGameData OGD = OriginalGameData.Instance;

		OGD.SetPlayerSkillData( _charID );

		int btSKMax = 10;
		bool isList = false;
		// A character has at least one skill when any of the first 10 slots has a value of 0 or
		// more at index 0.
		for( int i = 0; i < btSKMax; i++ ) {

			if( OGD.btSK_PL[_charID, i, 0] >= 0 ) {

				isList = true;
				break;
			}
		}
		if( isList == false ) {

			Evt.SetSystemMessage( false, "スキルを習得していません", true, 0.3f, 0, -1 );
			AudioManager.Instance.PlaySe( eSeNameExtension.GetName(SeList.Instance.CanselSe), 0f );
			return false;
		}

		UI.SetUIActive( UserUI.eUIKind.Canvas_Battle_Skill, true );
		SetSkillListText( -1, -1 );
		Image Image_Pl = UI.GetUIChild<Image>( UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/Player" );
		Image_Pl.sprite = OriginalTexture.Instance.PartySprite[_charImageNum];
		Image_Pl.SetNativeSize();
		// The sprite is shown at three times its source pixel size.
		Image_Pl.rectTransform.sizeDelta = new Vector2( Image_Pl.sprite.rect.width * 3, Image_Pl.sprite.rect.height * 3 );

		ScrollSkillList m_list = UI.GetUIChild<ScrollSkillList>( UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/List/ScrollView/Content" );
		m_list.IsBattle = _isBattle;
		m_list.IsSilence = _isSilence;
		m_list.CreateList( _charID );	//リストを作る
		UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/Title" ).text = OGD.charStr[_charID, DLDH.CH_STR_NAME] + "のスキル";

		exData[_skillID] = -1;
		// In battle both the button image and its "Ready" child flash. SkillListSelect runs even
		// when the start row is -1; it then skips the highlight and clears the text.
		StartCoroutine( Util.DelayMethodFrame( 1, () => { if( _isBattle ) { exData[_skillID] = SetInitListStartSelect( m_list, (_button) => { return new Image[] { _button.gameObject.GetComponent<Image>(), _button.transform.Find( "Ready" ).gameObject.GetComponent<Image>()}; } ); } else { exData[_skillID] = SetInitListStartSelect( m_list ); }	SkillListSelect( _skillID, exData[_skillID], -1, _isBattle, _charID ); } ) );	//★わざと１フレ待つ

		// The outside-click rectangles are rebuilt only in battle. SelectSkillList tests them only
		// when _isBattle is true.
		if( _isBattle ) {

			CreateListRect( 2 );
			SetListRect( 0, UI.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image" ) );
			SetListRect( 1, UI.GetUIChild<RectTransform>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu" ) );
		}

		HardKeyManager.Instance.SetGroup(eHardKeyButtonKind.Common_Skill_List, 0);

		return true;
	}
	/// <summary>選択肢を返して終了</summary>
	protected void OffSkillList() {

		UIManager UI = UIManager.Instance;
		SetSkillListText( -1, -1 );
		UI.GetUIChild<ScrollSkillList>( UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/List/ScrollView/Content" ).RemoveList();	//リスト消滅
		UI.SetUIActive( UserUI.eUIKind.Canvas_Battle_Skill, false );
	}
	/// <summary>リストを指定した列に移動</summary>
	protected void SkillListSelect( int _skillID, int _newID, int _oldID, bool _isBattle, int _charID ) {

        exData[_skillID] = _newID;
        // With -1 no row is highlighted, and SetSkillListText then clears the description.
        if ( exData[_skillID] != -1 ) {

			if( _isBattle ) {
				
				SetListSelectImageData( UIManager.Instance.GetUIChild<ScrollSkillList>( UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/List/ScrollView/Content" ), exData[_skillID], _oldID, (_button) => { return new Image[]{_button.gameObject.GetComponent<Image>(), _button.transform.Find("Ready").gameObject.GetComponent<Image>()}; } );

			} else {

				SetListSelectImageData( UIManager.Instance.GetUIChild<ScrollSkillList>( UserUI.eUIKind.Canvas_Battle_Skill, "Base/Image/List/ScrollView/Content" ), exData[_skillID], _oldID );
			}
		}
		SetSkillListText( _charID, exData[_skillID] );
	}
	/// <summary>選択肢から返答を受け取る</summary>
	/// <returns>イベントのチェック内容を返す</returns>
	protected eButtonUniquType SelectSkillList( int _skillID, bool _isBattle, int _charID, bool _isSilence ) {

		UIManager UI = UIManager.Instance;
		eButtonUniquType eButtonU = UI.GetButtonEventUnique();
		OriginalGameData OGD = OriginalGameData.Instance;

		HardKeyManager HardKey = HardKeyManager.Instance;
		// Back is tested before any selection, and B closes the list whatever key group is active.
		if( eButtonU == eButtonUniquType.Back || HardKey.GetInputKey( eHardKeyKind.B, eHardKeyInput.Down, true, -1 ) ) {

			OffSkillList();
			return eButtonUniquType.Back;
		}

		int n = UI.GetButtonEventSelect();
		// Unlike the item list, the hard-key override here applies whenever keys are enabled,
		// without testing the current group.
		if( HardKey.IsCheckEnable() ) {	//重複する場合

			n = HardKey.GetGroupButtonSelNumber();
			if( exData[_skillID] == n ) { n = -1; }
			if( HardKey.GetInputKey( eHardKeyKind.A, eHardKeyInput.Down, true, -1 ) ) { n = exData[_skillID]; }
		}
		if( n < 0 ) {   //-1だった場合
			
			// In battle, no selection plus a click outside the list rectangles closes the list as
			// Back.
			if( _isBattle && IsCheckListRect() ) {

				OffSkillList();
				return eButtonUniquType.Back;
			}
			return eButtonUniquType.None; //終了
		}

		if( exData[_skillID] != n ) {	//配列にIDを記憶していないか比較の為の値とチェックした時
			
			SkillListSelect( _skillID, n, exData[_skillID], _isBattle, _charID );	//選択したリストを移動する・・ボタン・テキストセット

		} else if( _isBattle && !_isSilence && OGD.btSK_PL[_charID, OGD.GetBattleSkillDataID( 0, _charID, exData[_skillID] ), 2] == 1 ) {	//比べてしっかり問題ないか安全チェックが通った時

			OffSkillList();
			return eButtonUniquType.Skill_Use;
		}

		return eButtonUniquType.None;
	}
	//説明テキストセット
	protected void SetSkillListText( int _charID, int _id ) {

		UIManager UI = UIManager.Instance;

        if ( _id == -1 ) {

			UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Name" ).text = string.Empty;
			UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Effect" ).text = string.Empty;
			UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Flag" ).text = string.Empty;
			UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Limit" ).text = string.Empty;

		} else {

			UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Name" ).text = GetCreateSkillName( _id );
			UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Effect" ).text = GetCreateSkillEf( _id );
			UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Flag" ).text = GetCreateSkillFlg( _id );
			UI.GetUIChild<Text>( UserUI.eUIKind.Canvas_Battle_Skill, "Menu/Limit" ).text = GetCreateSkillLimit( _charID, _id );
		}
	}
	//文字列抜き差し
	protected string GetCreateSkillName( int _id ) { return "【" + OriginalGameData.Instance.skillStr[ _id, DLDH.SK_STR_NAME ] + "】"; }
	protected string GetCreateSkillEf( int _id ) { return OriginalGameData.Instance.skillStr[_id, DLDH.SK_STR_TEXT]; }
	protected string GetCreateSkillFlg( int _id ) { OriginalGameData OGD = OriginalGameData.Instance; int flagID = OGD.skillData[_id, DLDH.SK_FLG]; return OGD.skillFlagStr[flagID, DLDH.SK_FLG_STR_TEXT]; }
	/// <summary>
	/// Both counts at -1 give an empty string. Otherwise the result is "c/n", for example c=1, n=3
	/// gives "1/3".
	/// </summary>
	protected string GetCreateSkillFlgCount( int _id ) { OriginalGameData OGD = OriginalGameData.Instance; int c = 0, n = 0; OGD.GetSkilFlagCount( OGD.skillData[_id, DLDH.SK_FLG], ref c, ref n ); if( c == -1 && n == -1 ) { return string.Empty; } return c + "/" + n; }

	protected string GetCreateSkillLimit( int _charID, int _id) {

		OriginalGameData OGD = OriginalGameData.Instance;
		int flagID = OGD.skillData[_id, DLDH.SK_FLG];
		string limitText = string.Empty;
		// Type 0 returns fixed text, and types 1 to 3 fill the [値] placeholder with the limit
		// value. Example: type 2 with value 3 gives "クールタイム：3ターン". Any other type keeps an empty
		// template, so the result is empty.
		switch( OGD.skillFlagData[flagID, DLDH.SK_FLG_LIMIT] ) {

			case 0: return "なし";
			case 1: limitText = "使用回数：[値]回"; break;
			case 2: limitText = "クールタイム：[値]ターン"; break;
			case 3: limitText = "有効ターン：[値]ターン"; break;
		}
		return limitText.Replace( "[値]", OGD.skillFlagData[flagID, DLDH.SK_FLG_LIMIT_VA].ToString() );
	}

	#endregion
	
	#region その他

	/// <summary>リストの選択表示を新しい列に移す</summary>
	protected void SetListSelectImageData( ScrollController _ctrl, int _newID = -1, int _oldID = -1, System.Func<ButtonAnimation, Image[]> _multiEntryAction = null ) {

		// NowSelectID is set even when both IDs are -1, and in that case the loop ends at once.
		_ctrl.NowSelectID = _newID;
		foreach( RectTransform node in _ctrl.NodeList ) {

			if( _oldID == -1 && _newID == -1 ) { break; }

			ButtonAnimation button = node.GetComponent<ButtonAnimation>();
			// Each ID is reset to -1 once its button is handled, so the loop breaks as soon as
			// both the old and the new button are done.
			if( _oldID != -1 && button.SelectNumber == _oldID ) {

				button.RemoveFlashManager( false );
				_oldID = -1;
			}
			if( _newID != -1 && button.SelectNumber == _newID ) {

				if( _multiEntryAction == null ) {

					button.EntryFlashManager();

				} else {

					button.EntryFlashManager( _multiEntryAction( button ) );
				}
				_newID = -1;
			}
		}
	}
	/// <summary>リストの最初の列を選択状態にしてその番号を返す</summary>
	protected int SetInitListStartSelect( ScrollController _ctrl, System.Func<ButtonAnimation, Image[]> _multiEntryAction = null ) {

		// Without a start node nothing is highlighted and -1 is returned, which the callers store
		// as "no row".
		GameObject startObj = _ctrl.GetStartNodeObject();
		int selectNumber = -1;
		if( startObj != null ) {

			ButtonAnimation button = startObj.GetComponent<ButtonAnimation>();
			if( _multiEntryAction == null ) {

				button.EntryFlashManager();

			} else {

				button.EntryFlashManager( _multiEntryAction( button ) );
			}
			// The start object is also recorded as the UI's current list selection.
			UIManager.Instance.ButtonSelectListObject = startObj;
			selectNumber = button.SelectNumber;
		}
		return selectNumber;
	}

	//選択肢以外をクリックしたら戻るエリアを作る為の処理
	Rect[] listRect = null;
	void CreateListRect( int _length ) {

		listRect = null;
		// A new array is created on each open, so rectangles from an earlier list never remain.
		listRect = new Rect[_length];
	}
	void SetListRect( int _index, RectTransform _rect ) {

		listRect[_index].x = 0;
		listRect[_index].y = 0;
		// sizeDelta is scaled by the real screen rate to get screen pixels.
		listRect[_index].width = _rect.sizeDelta.x * Util.GetRealScreenRate().x;
		listRect[_index].height = _rect.sizeDelta.y * Util.GetRealScreenRate().y;
		// Centering offsets the position by the pivot. Example: width 200 with pivot x 0 puts the
		// center 100 right of position.x, and pivot 0.5 puts it at position.x.
		listRect[_index].center = new Vector2( _rect.position.x + ( listRect[_index].width * 0.5f - listRect[_index].width * _rect.pivot.x ), _rect.position.y + ( listRect[_index].height * 0.5f - listRect[_index].height * _rect.pivot.y ) );
		// A 0.15 s grace window keeps the click that opened the list from counting as an outside
		// click.
		listRectWait = Time.realtimeSinceStartup + 0.15f;
	}
	float listRectWait = 0;
	bool IsCheckListRect() {

		// True only after the grace window, and only for a click that lands in none of the
		// rectangles.
		if( listRectWait > Time.realtimeSinceStartup ) { return false; }

		TouchManager TM = TouchManager.Instance;
		if( !TM.GetTouch( TouchManager.eTouchState.Clicked ) ) { return false; }

		int length = listRect.Length;
		for( int i = 0; i < length; i++ ) {

			if( TM.GetTouch( TouchManager.eTouchState.Clicked, listRect[i] ) ) {

				return false;
			}
		}

		return true;
	}

	#endregion
}
