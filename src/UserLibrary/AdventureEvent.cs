/*
 * Runs adventure-scene event scripts. PlayAll plays each active event slot whose bit is clear in a
 * stop mask. While GMessage is active, it also masks the slot that last started a talk. GameEvent
 * folds talk-range and select-range numbers to their range start; the handlers then branch on
 * PrevEventNumber and read their operands from the slot's stream, and all other numbers go to
 * GameOriEvent. MainProc hands the frame to SelCtrl while it is checking; otherwise it gathers
 * advance input for MessageProc, which paces GMessage, counts auto-advance and plays talk SEs.
 */
using UnityEngine;
using AUDIO;
namespace UserLibrary{
	public abstract class AdventureEvent<T> : HpLib_Event<T> where T : UserLibrary.SingletonMonoBehaviour<T> {

		/// <summary>
		/// Number of MessageProc calls skipped between processed updates while no advance input
		/// arrives; 0 turns the wait off.
		/// </summary>
		[SerializeField,Range(0, 180)]
		[Tooltip("会話を1回進めるのに、\n何フレーム待機させるかを設定してください。")]
		protected int talkWaitFrame;

		/// <summary>
		/// Sent to GMessage.MessageProc on each processed update as the number of characters to
		/// advance at once.
		/// </summary>
		[SerializeField,Range(1, 100)]
		[Tooltip("会話を１度に進める文字数を設定してください。")]
		protected int talkSpeed = 1;

		/// <summary>
		/// Counted in processed MessageProc updates, not seconds; 0 or less turns auto-advance off.
		/// </summary>
		[SerializeField,Range(0, 120)]
		[Tooltip("次の文章へ自動で移動する時間を設定してください。")]
		protected float autoNextTime;

		[SerializeField]
		[Tooltip("会話の最初にSEを鳴らすかどうかです。\n再生するSEは SeList で設定します。")]
		protected bool isPlayTalkStartSe;

		[SerializeField]
		[Tooltip("会話中にSEを鳴らすかどうかです。\n再生するSEは SeList で設定します。")]
		protected bool isPlayTalkNowSe;

		/// <summary>
		/// MainProc uses it every frame without a null check, so it must be assigned.
		/// </summary>
		[Header("----- Select -----")]
		[SerializeField]
		public SelectController SelCtrl;


		// ############ プロパティ #############
		public int TalkWaitFrame{
			// These setters write the serialized fields, so script commands such as EV_TALK_SPEED
			// replace the inspector values, and Init does not restore them.
			get{ return talkWaitFrame; }
			set{ talkWaitFrame = value; }
		}
		public int TalkSpeed{
			get { return talkSpeed; }
			set { talkSpeed = value; }
		}
		public float AutoNextTime{
			get { return autoNextTime; }
			set { autoNextTime = value; }
		}
		public bool IsPlayTalkStartSe{
			get { return isPlayTalkStartSe; }
			set { isPlayTalkStartSe = value; }
		}
		public bool IsPlayTalkNowSe{
			get { return isPlayTalkNowSe; }
			set { isPlayTalkNowSe = value; }
		}

		//#################  プロパティ  ###################
		int TalkWaitFrameCount{ get; set; }
		int AutoNextCount{ get; set; }
		/// <summary>
		/// True only on the update where AutoNextCount reaches AutoNextTime.
		/// </summary>
		bool IsAutoNext{ get; set; }


		// 下部共通処理イベント
		public int MessagePlayEventer{ get; set; }


		// ############# 関数 ##############
		new protected void Awake(){
			base.Awake ();
			Init ();
		}
		protected void Init(){
			TalkWaitFrameCount = 0;
			AutoNextCount = 0;
			IsAutoNext = false;
			MessagePlayEventer = 0;
		}


		/// <summary>
		/// すべてのイベントを動かす
		/// </summary>
		/// <returns>The number of event movements</returns>
		public override int PlayAll(){
			return PlayAll (UserScene.eSceneKind.Init);
		}
		public int PlayAll( UserScene.eSceneKind _e ){
			return PlayAll (0, _e);
		}


		/// <summary>
		/// すべてのイベントを動かす
		/// </summary>
		/// <returns>The number of event movements</returns>
		public override int PlayAll( int _stopFlag ){
			int i;
			int count = 0;
			bool isMes = SingletonMonoBehaviour<GMessage>.Instance.IsActive;
			// Bit i of _stopFlag blocks slot i; because C# uses only the low five bits of an int
			// shift count, only slots below 32 get distinct bits.
			for(i=0; i<EventMaxNumber; i++) {
				if (isMes) {
					// Example: with MessagePlayEventer 2 and GMessage active, 0b100 is added to
					// the mask, so slot 2 is skipped.
					_stopFlag |= 1 << MessagePlayEventer;
				}
				if (isEventActive [i] && (_stopFlag & (1 << i)) == 0) {
					Play (i);
					count++;
				}
			}
			return count;
		}
		public int PlayAll( int _stopFlag, UserScene.eSceneKind _e ){
			int i;
			int count = 0;
			bool isMes = SingletonMonoBehaviour<GMessage>.Instance.IsActive;
			// Fills UseEventNumberMin and UseEventNumberMax for the scene kind; the loop then
			// scans that half-open range instead of all EventMaxNumber slots.
			SetUseEventNumber (_e);
			for(i=UseEventNumberMin; i<UseEventNumberMax; i++) {
				if (isMes) {
					_stopFlag |= 1 << MessagePlayEventer;
				}
				if (isEventActive [i] && (_stopFlag & (1 << i)) == 0) {
					Play (i);
					count++;
				}
			}
			return count;
		}


		/// <summary> イベントの ボタン操作 </summary>
		public override bool MainProc(){
			if ( !base.MainProc() ) { return false; }

			// While selection is being checked, the message does not advance and MainProc returns
			// false; SelectProc runs only when IsCheckEvent is false and may write jumpNumber.
			if( SelCtrl.IsCheckProc() ){
				if (!SelCtrl.IsCheckEvent ()) {
					SelCtrl.SelectProc (ref jumpNumber);
				}
				return false;
			}

			// Messageを進めるクリック
			bool isMessageNext
				= SingletonMonoBehaviour<TouchManager>.Instance.GetTouch( TouchManager.eTouchState.Clicked );

			// キー操作
			if (!isMessageNext) {
				if (SingletonMonoBehaviour<HardKeyManager>.Instance.
				    GetInputKey (eHardKeyKind.A, eHardKeyInput.Down) ||
					SingletonMonoBehaviour<HardKeyManager>.Instance.
					GetInputKey (eHardKeyKind.B, eHardKeyInput.Down)) {
					isMessageNext = true;
				}
			}

			// デバッグメッセージスキップ
			if (SingletonMonoBehaviour<DebugController>.Instance.IsDebugMessageAutoSkip) {
				isMessageNext = true;
			}

			// Called even without input, so the wait gate and the auto-advance count still move
			// every frame.
			MessageProc (isMessageNext);

			return true;
		}


		//===========================================================================
		// 共通イベント
		//===========================================================================
		public override bool GameEvent( int _nowEvent ){
			// 処理の際、範囲処理に変更する
			// 範囲のように、同じ処理を使うときは代表の番号に置き換えて、処理を行う
			while (true) {
				// Any number inside a range collapses to that range's start so one case serves it;
				// the handlers find the real command in PrevEventNumber.
				if (EventHeader.EV_TALK_RANGE_S <= _nowEvent && _nowEvent < EventHeader.EV_TALK_RANGE_E) {
					_nowEvent = EventHeader.EV_TALK_RANGE_S;
				} else if (EventHeader.EV_SELECT_RANGE_S <= _nowEvent && _nowEvent < EventHeader.EV_SELECT_RANGE_E) {
					_nowEvent = EventHeader.EV_SELECT_RANGE_S;
				}
				switch( _nowEvent ){
				case EventHeader.EV_TALK_RANGE_S:	// 会話
					// continue restarts the while loop with the same number until the handler
					// returns true; PlayEventTalk and PlayEventSelect both always return true, so
					// only one pass is made.
					if( !PlayEventTalk() ) { continue; }
					break;

				case EventHeader.EV_SELECT_RANGE_S:
					if (!PlayEventSelect()) { continue; }
					break;
					
				default:
					// Other numbers go to the subclass, and its false result makes GameEvent
					// return false.
					if( !GameOriEvent(_nowEvent) ){
						return false;
					}
					break;
				}
				break;
			}
			return true;
		}
		public abstract bool GameOriEvent( int _nowEvent );

		public override bool ms_EV_TALK(){
			// イベント発火
			MessagePlayEventer = playingNumber;

			return base.ms_EV_TALK();
		}

		public void MessageProc( bool _isMessageNext ){

			// Gmessageの供給を設定フレーム分待機させる
			if( talkWaitFrame > 0 && !_isMessageNext ){
				// Example with talkWaitFrame 2 and no input: calls one and two raise the count to
				// 1 and 2 and return, and call three resets it and proceeds. Any advance input
				// bypasses the gate without resetting the count.
				if( TalkWaitFrameCount >= talkWaitFrame ){
					TalkWaitFrameCount = 0;
				} else {
					TalkWaitFrameCount++;
					return;
				}
			} 

			// クリック処理の情報を常に送ることで、
			// 処理を止めつつループを廻せるようにした

			GMessage g = SingletonMonoBehaviour<GMessage>.Instance;

			// GMessage処理
			bool isTalkStart = g.IsTalkStart();

			// 自動スキップ終了
			if (isTalkStart) {
				// A new talk restarts the auto-advance count, and the increment below then makes
				// this update count as 1.
				AutoNextCount = 0;
				IsAutoNext = false;
			}

			// 自動スキップ判定
			if (AutoNextTime > 0) {
				// Example with AutoNextTime 3: counts 1 and 2 leave IsAutoNext false, and count 3
				// sets it true and resets the count to 0.
				AutoNextCount++;
				if (AutoNextCount >= AutoNextTime) {
					AutoNextCount = 0;
					IsAutoNext = true;
				} else {
					IsAutoNext = false;
				}
			} else {
				IsAutoNext = false;
			}

			g.MessageProc( talkSpeed, _isMessageNext, IsAutoNext );
			g.DrawMessage();

			// Sポジの分岐
			bool isPlayStartSe = false;
			// 最初にSEを入れるかどうか
			if( IsPlayTalkStartSe && isTalkStart ){
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(  
					SingletonMonoBehaviour<SeList>.Instance.TalkStart.GetName(), 0.0f );
				isPlayStartSe = true;
			}
			// isPlayStartSe keeps the talking SE from playing on the same update as the start SE.
			if( IsPlayTalkNowSe && !isPlayStartSe && g.IsTalkingNow ){
				SingletonMonoBehaviour<AudioManager>.Instance.PlaySe( 
					SingletonMonoBehaviour<SeList>.Instance.TalkNow.GetName(), 0.0f );
			}
		}


		//#####################################################
		//会話処理
		//#####################################################
		public bool PlayEventTalk(){
			switch(PrevEventNumber) {
			// Operands are pulled from the slot's stream in the order the call arguments appear,
			// because C# evaluates arguments left to right, so reordering the arguments changes
			// which value lands where.
			case EventHeader.EV_TALK_POSITION:
				// 【レイヤー番号,X座標,Y座標】
				SingletonMonoBehaviour<GMessage>.Instance.SetPosition( 
					(byte)ReadEvent(1), (short)ReadEvent(EventWriteLength.I_16), (short)ReadEvent(EventWriteLength.I_16));
				break;

			case EventHeader.EV_TALK_FONT_SIZE:
				// 【0メインメッセージ/１名前,フォントサイズ】
				SingletonMonoBehaviour<GMessage>.Instance.SetFontSize(
					(byte)ReadEvent(1), (short)ReadEvent(EventWriteLength.I_16));
				break;

			case EventHeader.EV_TALK_LINE_LENGTH:
				// 【0メインメッセージ/１名前,１行の文字最大量】
				SingletonMonoBehaviour<GMessage>.Instance.SetLineLength( 
					(byte)ReadEvent(1), (short)ReadEvent(EventWriteLength.I_16) );
				break;

			case EventHeader.EV_TALK_LINE_COUNT:
				// 【0メインメッセージ/１名前,行数最大】
				SingletonMonoBehaviour<GMessage>.Instance.SetLineCount( 
					(byte)ReadEvent(1), (short)ReadEvent(EventWriteLength.I_16) );
				break;
			
			case EventHeader.EV_TALK_LINE_SPACE:
				//【0メインメッセージ/１名前,行と行の間隔】
				SingletonMonoBehaviour<GMessage>.Instance.SetLineSpace(
					(byte)ReadEvent(1), GetReadEventFloatShort(3) );
				break;
			
			case EventHeader.EV_TALK_ALIGNMENT:
				// 【0メインメッセージ/１名前,アライメント】
				exdata[0] = (byte)ReadEvent(1);
				// Codes 1 to 8 run row by row from UpperCenter to LowerRight, e.g. 4 gives
				// MiddleCenter; any other value keeps UpperLeft.
				TextAnchor ta = TextAnchor.UpperLeft;
				switch((short)ReadEvent(EventWriteLength.I_16) ){
				case 1: ta = TextAnchor.UpperCenter;break;
				case 2: ta = TextAnchor.UpperRight;	break;
				case 3: ta = TextAnchor.MiddleLeft;	break;
				case 4: ta = TextAnchor.MiddleCenter;break;
				case 5: ta = TextAnchor.MiddleRight;break;
				case 6: ta = TextAnchor.LowerLeft;	break;
				case 7: ta = TextAnchor.LowerCenter;break;
				case 8: ta = TextAnchor.LowerRight;	break;
				}
				SingletonMonoBehaviour<GMessage>.Instance.SetAlignment(
					(byte)exdata[0], ta );
				break;
			
			// The second byte gives true only when it equals 1; every other value gives false.
			case EventHeader.EV_TALK_ALIGN_GEOMETORY:
				// 【0メインメッセージ/１名前,0true/1false】
				SingletonMonoBehaviour<GMessage>.Instance.SetAlignGeometry( 
					(byte)ReadEvent(1), (((byte)ReadEvent(1) == 1) ? true : false) );
				break;
			
			// 1 selects Wrap; anything else selects Overflow.
			case EventHeader.EV_TALK_WIDTH_OVER_MODE:
				// 【0メインメッセージ/１名前,0ワードラップ\n1オーバーフロー】\
				SingletonMonoBehaviour<GMessage>.Instance.SetWidthOverMode( 
					(byte)ReadEvent( 1 ),
					(((byte)ReadEvent(1) == 1) ? HorizontalWrapMode.Wrap : HorizontalWrapMode.Overflow) );
				break;
			
			// 1 selects Truncate; anything else selects Overflow.
			case EventHeader.EV_TALK_HEIGHT_OVER_MODE:
				// 【0メインメッセージ/１名前,0ワードラップ\n1オーバーフロー】\
				SingletonMonoBehaviour<GMessage>.Instance.SetHeightOverMode(
					(byte)ReadEvent( 1 ),
					(((byte)ReadEvent(1) == 1) ? VerticalWrapMode.Truncate : VerticalWrapMode.Overflow) );
				break;

			case EventHeader.EV_TALK_DEFAULT_COLOR:
				// 0メインメッセージ/１名前,3ピンク\n1白\n2黒\n4赤（エラー用）5真っ青
				SingletonMonoBehaviour<GMessage>.Instance.SetDefaultColor(
					(byte)ReadEvent(1), Util.colorList[ (short)ReadEvent(EventWriteLength.I_16) ] );
				break;
			
			case EventHeader.EV_TALK_SPEED_WAIT:
				// 【1フレーム分停止の回数】
				// 0で停止間隔なし
				TalkWaitFrame = (short)ReadEvent( EventWriteLength.I_16 );
				break;

			case EventHeader.EV_TALK_SPEED:
				// 【1度に進める文字数】
				this.TalkSpeed = (short)ReadEvent( EventWriteLength.I_16 );
				break;

			case EventHeader.EV_TALK_AUTO_NEXT_TIME:
				// 【自動で次のメッセージに進むまでの時間】
				AutoNextTime = (short)ReadEvent( EventWriteLength.I_16 );
				break;

			case EventHeader.EV_TALK_SE:
				// 【会話の始め0/会話中1、SE番号】
				exdata[0] = (byte)ReadEvent( 1 );
				exdata[1] = (short)ReadEvent( EventWriteLength.I_16 );
				// Both operands are read before this check, so an SE number not in eSeName skips
				// only the assignment and the stream stays aligned. Target 0 sets the start SE;
				// any other target sets the talking SE.
				if( !Util.IsEnumDefined<eSeName>( exdata[1] ) ){ break; }
				if( exdata[0] == 0 ){
					this.IsPlayTalkStartSe = true;
					SingletonMonoBehaviour<SeList>.Instance.TalkStart = (eSeName)exdata[1];
				} else { 
					this.IsPlayTalkNowSe = true;
					SingletonMonoBehaviour<SeList>.Instance.TalkNow = (eSeName)exdata[1];
				}
				break;
			
			case EventHeader.EV_ON_MES_WIN:
				// 【】
				// テキストウィンドウ表示
				SingletonMonoBehaviour<GMessage>.Instance.OnMessageWindow();
				break;
			
			case EventHeader.EV_OFF_MES_WIN:
				// 【】
				// テキストウィンドウ非表示
				SingletonMonoBehaviour<GMessage>.Instance.OffMessageWindow();
				break;
			
			case EventHeader.EV_CLEAR_MES_WIN:
				// 【】
				// 会話ウィンドウクリア
				SingletonMonoBehaviour<GMessage>.Instance.CleanText( true );
				break;
			
			case EventHeader.EV_TALK_SHADOW_ON:
				// 【】
				// 影をON
				SingletonMonoBehaviour<GMessage>.Instance.OnMessageShadow();
				break;
			
			case EventHeader.EV_TALK_SHADOW_OFF:
				// 【】
				// 影をOFF
				SingletonMonoBehaviour<GMessage>.Instance.OffMessageShadow();
				break;
			
			case EventHeader.EV_TALK_SHADOW_SET:
				// 【x,y,濃さ,1縁取りのON/0縁取りのOFF】
				// Text縁取りの設定
				SingletonMonoBehaviour<GMessage>.Instance.SetMessageShadow(
					(short)ReadEvent(EventWriteLength.I_16), (short)ReadEvent(EventWriteLength.I_16), (short)ReadEvent(EventWriteLength.I_16),
					GetReadEventBool() );
				break;
			
			// Operand 1 passes true to OnTalkUI and any other value passes false; the text is
			// cleared afterwards either way.
			case EventHeader.EV_TALK_UI_ON:
				// 【0無し/1メッセージ用ウィンドウ】
				// テキストUIの呼び出し

				// 引数を取らない型共通の処理(Animation再生のみ)
				this.OnTalkUI( ((byte)ReadEvent(1) == 1) ? true : false );

				// メッセージウィンドウ追加時クリア
				SingletonMonoBehaviour<GMessage>.Instance.CleanText( true );
				break;

			case EventHeader.EV_TALK_UI_OFF:
				// 【】
				// テキストUIを消す

				// 引数を取らない型共通の処理(Animation再生のみ)
				this.OffTalkUI();
				break;

			case EventHeader.EV_MES_WIN_SHAKE:
				// 【対象UI番号、揺れ幅】
				SingletonMonoBehaviour<UIManager>.Instance.SetUIShake<UnityEngine.UI.Image>(UserUI.eUIKind.Canvas_Talk, (short)ReadEvent(EventWriteLength.I_16), GetReadEventFloatShort(1));
				break;
			
			case EventHeader.EV_MES_WIN_SHOW:
				// 【】
				// 会話UI表示
				SingletonMonoBehaviour<GMessage>.Instance.TextWindowShow();
				break;
			
			case EventHeader.EV_MES_WIN_HIDE:
				// 【】
				// 会話UI非表示
				SingletonMonoBehaviour<GMessage>.Instance.TextWindowHide();
				break;
			
			case EventHeader.EV_MES_WIN_ALPHA:
				// 【0％～100％】
				// 会話ウィンドウの透明度を変更
				SingletonMonoBehaviour<GMessage>.Instance.TextWindowSetAlpha(
					(short)ReadEvent(EventWriteLength.I_16) / 100f );
				break;
			}
			return true;
		}

		//#####################################################
		//選択肢
		//#####################################################
		public bool PlayEventSelect(){

			bool isIn = false;
			if ( PrevEventNumber == EventHeader.EV_SEL_SET ) {
				isIn = true;
			}

			// Reads an option count and a second value passed as SelectSet's fourth argument, then
			// that many strings; the count must not exceed the length of exmoji and isex.
			if (isIn) {	// 選択肢設定
				// 【数, SE番号】
				exdata[0] = (short)ReadEvent( EventWriteLength.I_16 );
				exdata[1] = (short)ReadEvent( EventWriteLength.I_16 );
				
				// 選択肢生成
				for( int i=0; i<exdata[0]; i++ ){
					// 文章を取得 ( \nはないので注意 )
					exmoji[i] = ReadEventString();
					// 最初に文字列を見にいった時点で
					// 全てisexは手前で宣言したlengthが同じはずなので
					// 旧処理の、can(j2しか見ていない)を全て描画できるようにする
					isex[i] = true;
				}
				SelCtrl.SelectSet( exdata[0], exmoji, isex, exdata[1], true );
				
				return true;
			} else if (PrevEventNumber == EventHeader.EV_SEL_WAIT) {	// 選択肢決定
				// 【分岐回避数】
				if( SelCtrl.SelectProc( ref jumpNumber ) ){
					// When SelectProc returns true, this slot's read position steps back by two,
					// so its stream is read from there again on a later pass.
					readPosition[playingNumber] -= 2;
				}
				return true;
			} else if (PrevEventNumber == EventHeader.EV_SEL_INIT_DEFAULT) {		// 初期カーソル位置
				// なし
				// 初期はNoCancelで設定が行われているため

				return true;
			} else if (PrevEventNumber == EventHeader.EV_SEL_WAIT_TIME) {		// 受け付けない時間
				// 【無視するフレーム秒数】
				SelCtrl.TimeWaitOn( GetReadEventFloatShort( 1 ) );

				return true;
			} else if (PrevEventNumber == EventHeader.EV_SEL_SET_FLAG) {		// フラグで選択肢を
				// 【数、初期位置】

				// 選択肢生成
				exdata[0] = (short)ReadEvent( EventWriteLength.I_16 );			// 選択肢の最大数
				exdata[1] = (short)ReadEvent( EventWriteLength.I_16 );			// 初期
				// can is sized to this command's count; the first flag number of each option
				// decides whether its button stays active, and the second fills isex.
				bool[] can = new bool[ exdata[0] ];
				for( int i=0; i<exdata[0]; i++ ){
					// 文章を取得（\nが入っている）を編集してスタック
					exmoji[i] = ReadEventString();
					// 選択肢で使う変数の読み込み
					can[i] = CheckFlag( (short)ReadEvent( EventWriteLength.I_16 ) );
					isex[i] = CheckFlag( (short)ReadEvent( EventWriteLength.I_16 ) );
				}
				SelCtrl.SelectSet( exdata[0], exmoji, isex, exdata[1], true );

				// Example: with can [true, false], only option 1 is deactivated, after SelectSet
				// has built the buttons.
				for( int i=0; i<exdata[0]; i++ ){
					if( !can[i] ){
						SelCtrl.SetButtonActive( i, can[i] );
					}
				}

				return true;
			} else if (PrevEventNumber == EventHeader.EV_SEL_SET_SAME) {		// 選択肢のアウトラインを変更
				// 【】
				SelCtrl.SameOn();

				// SameOn is applied, then the command re-runs as EV_SEL_SET so its operands are
				// read exactly like a plain option set; the recursion stops there because
				// PrevEventNumber now matches EV_SEL_SET.
				PrevEventNumber = EventHeader.EV_SEL_SET;
				return PlayEventSelect();
			} else {
				return true;
			}
		}

		/// <summary> 会話ウィンドウ表示時のTalkウィンドウ生成 </summary>
		public virtual void OnTalkUI( bool _isMesWin ){

		}

		/// <summary> 会話ウィンドウ非表示時のTalkウィンドウ消去 </summary>
		public virtual void OffTalkUI(){

		}
	}
}
