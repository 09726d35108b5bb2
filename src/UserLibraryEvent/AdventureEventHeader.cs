using UnityEngine;

namespace UserLibraryEvent{
	public class AdventureEventHeader {

		/** 変数一覧 **/
		//会話処理
		public const int EV_TALK_RANGE_S = 500;		// 会話処理開始番号
		public const int EV_TALK_RANGE_E = 800;		// 会話処理終了番号
		public const int EV_TALK_POSITION = 500;	// 0メインメッセージ,1名前,2吹き出しの中身	[N1x,y,Nx1,x,y,N2x,y]
		public const int EV_TALK_FONT_SIZE = 501;	// 0メインメッセージ,1名前	[N1,数値,Nx1,数値]
		public const int EV_TALK_LINE_LENGTH = 502;	// 0メインメッセージ,1名前	[N1,数値,Nx1,数値]
		public const int EV_TALK_LINE_COUNT = 503;	// 0メインメッセージ,1名前	[N1,数値,Nx1,数値]
		public const int EV_TALK_LINE_SPACE = 504;	// 0メインメッセージ,1名前	[N1,数値,Nx1,数値]
		public const int EV_TALK_ALIGNMENT = 505;	// 0メインメッセージ,1名前	[N1,数値] <= 位置
		public const int EV_TALK_ALIGN_GEOMETORY = 506;	// 0メインメッセージ,1名前	[N1,数値]
		public const int EV_TALK_WIDTH_OVER_MODE = 507;	// 0メインメッセージ,1名前	[N1,数値]
		public const int EV_TALK_HEIGHT_OVER_MODE = 508;// 0メインメッセージ,1名前	[N1,数値]
		public const int EV_TALK_DEFAULT_COLOR = 509;	// 0メインメッセージ,1名前	[N1,数値]
		public const int EV_TALK_SPEED_WAIT = 510;	// 1フレーム分停止の回数	[N,数値]
		public const int EV_TALK_SPEED = 511;		// 1度に進める文字数	[N,数値]
		public const int EV_TALK_AUTO_NEXT_TIME = 512;	// 自動で次のメッセージに進むまでの時間	[N,数値]
		public const int EV_TALK_SE = 513;			// 会話の始め0/会話中1	[N0SE番号,NSE番号]
		public const int EV_ON_MES_WIN = 514;		// テキストウィンドウ表示	[]
		public const int EV_OFF_MES_WIN = 515;		// テキストウィンドウ非表示	[]
		public const int EV_CLEAR_MES_WIN = 516;		// 会話ウィンドウクリア	[]
		public const int EV_TALK_SHADOW_ON = 517;			// 影をON	[]
		public const int EV_TALK_SHADOW_OFF = 518;			// 影をOFF	[]
		public const int EV_TALK_SHADOW_SET = 519;			// 影のサイズ変更	[Nx,Ny,N濃さ,N陰1p or 無し0]
		public const int EV_TALK_UI_ON = 520;				// テキストUI表示	[filterType]
		public const int EV_TALK_UI_OFF = 521;				// テキストUI非表示	[filterType]
		public const int EV_MES_WIN_SHAKE = 522;			// テキストUI表示	[filterType]
		public const int EV_MES_WIN_SHOW = 523;			// テキストUI表示	[]
		public const int EV_MES_WIN_HIDE = 524;			// テキストUI非表示	[]
		public const int EV_MES_WIN_ALPHA = 525;			// 会話ウィンドウの透明度を変更	[0％～100％]

		//選択肢
		public const int EV_SELECT_RANGE_S = 800;	// 選択肢開始番号
		public const int EV_SELECT_RANGE_E = 900;	// 選択肢終了番号
		public const int EV_SEL_SET = 800;			// 選択肢を作る	[Nn,N文章/n]x3
		public const int EV_SEL_WAIT = 801;			// 各選択肢	[ ]
		public const int EV_SEL_INIT_DEFAULT = 802;	// 初期カーソル位置の決定	[ ]
		/// <summary>
		/// PlayEventSelect has no branch for this code, so it returns true without reading
		/// anything.
		/// </summary>
		public const int EV_SEL_SET_DEFAULT = 803;	// 選択肢の可否	[ ]
		public const int EV_SEL_WAIT_TIME = 804;	// 受け付けない時間	[Nフレーム]
		public const int EV_SEL_SET_FLAG = 805;		//フラグで選択肢の使用可否	[数、最初の位置]
		public const int EV_SEL_SET_SAME = 806;		// 選択を中心に変更	[]
		/// <summary>
		/// 807 falls in the selection range, but PlayEventSelect has no branch for it, so it does
		/// nothing there.
		/// </summary>
		public const int EV_QUS_SET = 807;			// クエスト状態設定	[scriptKeyNumber,questKeyNumber]
	}
}
