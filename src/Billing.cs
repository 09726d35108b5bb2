/*
 * Connects the game to a native Android billing helper through AndroidJavaObject calls, and owns
 * the GShop that runs a purchase or restore as a per-frame state machine. Awake runs Init and then
 * Create. Create is the only place IsCreate becomes true, and every native call other than create
 * is guarded by CanProcBilling, so with IsBilling off they all return false or -1, or do nothing.
 * A caller opens a shop run with ShopStartUp. Update then calls GShop.ProcMain each frame, and
 * GShop calls back into RequestBilling, RequestRestore, SetRetCoin, GetRetCoin and
 * IsBougthAdsDelete here.
 */
using UnityEngine;

public class Billing : SingletonMonoBehaviour<Billing>
{
    // クラスパス
    private const string CLASS_PATH = "jp.priritec.BillingUtility";

    // メソッド
    private const string CREATE_METHOD = "create";
    private const string RELEASE_METHOD = "release";
    private const string BOUGHT_METHOD = "IsBougthItem";
    private const string REQ_BILL_METHOD = "BillingRequest";
    private const string REQ_REST_METHOD = "RestoreRequest";
    private const string SET_POINT = "setPoint";
    private const string ADD_POINT = "addPoint";
    private const string GET_POINT = "getPoint";
    private const string USE_POINT = "usePoint";
    private const string SET_RET_COINT = "SetRetCoin";
    private const string GET_RET_COINT = "GetRetCoin";

    // 定数
    private const int ADS_DELETE_ITEM = 0;

    // ログTAG
    private const string LOG_TAG = "BILLING_LOG : ";

    // 最大乗算ポイント
    private const int MAX_POINT = 10000;

    // ショップ処理結果
    public const int RET_INIT 	= 0;
    /// <summary>
    /// Together with RET_INIT above, these are the codes GetRetCoin reports. GShop ends a run on
    /// RET_FAILED and RET_INIT alike.
    /// </summary>
    public const int RET_SUCCESS = 1;
    public const int RET_FAILED	= 2;

    // ショップ処理の開始種別
    public const int CONNECT_BUY 		= 0;	// 購入を開始する
    /// <summary>
    /// Passed to ShopStartUp and kept by GShop as its connect type: CONNECT_BUY sends a purchase
    /// request and CONNECT_UPDATE sends a restore request.
    /// </summary>
    public const int CONNECT_UPDATE 	= 1;	// 更新を開始する

	/// <summary>
	/// Product codes indexed by IsBougthItem. It holds one code, so ADS_DELETE_ITEM (0) is the only
	/// valid index.
	/// </summary>
	private string[] ItemCode = new string[] { "kemcoit01310000" };
    private bool IsCreate { get; set; }
    public bool IsShopProc { get; set; }

	private GShop ___gShop;
    /// <summary>
    /// Creates the GShop on first access and returns the same instance afterwards. ShopCreate reads
    /// it only to force that creation early.
    /// </summary>
    private GShop gShop {
        get {
            if( ___gShop == null ) {
                ___gShop = new GShop();
            }

            return ___gShop;
        }
    }

	[SerializeField] private bool IsBilling = true;

	private AndroidJavaObject ___javaClass;
	/// <summary>
	/// Built on first use, which is the create call in Create. AndroidJavaObject needs the Android
	/// player.
	/// </summary>
	private AndroidJavaObject JavaClass
	{
	    get
	    {
	        if (___javaClass == null)
	        {
		        ___javaClass = new AndroidJavaObject(CLASS_PATH);
	        }

            return ___javaClass;
        }
	}

	// Use this for initialization
	private void Awake ()
    {
        // Init must run before Create, because Create returns early once IsCreate is true.
        CheckInstance();
        Init ();
        Create ();
	}
	
    private void Init()
    {
        IsCreate = false;
    }
	// Update is called once per frame
    void Update()
    {
        // プロセスが通っていなかったら無視
        if( !CanProcBilling() ) {
            return;
        }

        // Steps the GShop state machine once per frame only while a run opened by ShopStartUp is
        // in progress.
        if( IsShopProc ) {
            ShopProc();
        }
    }

    public bool CanUseBilling()
    {
        if( !IsBilling ) {
            return false;
        }

        return true;
    }

    public bool CanProcBilling()
    {
        return IsCreate;
    }

	// Billingクラスへのアクセス
	public void Create ()
    {
        // With IsBilling off in the Inspector, IsCreate stays false, so every
        // CanProcBilling-guarded method below does nothing or returns false or -1.
        if( !CanUseBilling() ) {
            return;
        }

		if (IsCreate)
		{
			return;
		}
		// Set before the native call, so any later Create returns at the check above.
		IsCreate = true;

		Debug.Log(LOG_TAG + "create");
		JavaClass.Call (CREATE_METHOD, MAX_POINT, 1, 2);     // (最大乗算ポイント , BM使用フラグ , 2)
        ShopCreate();
	}

    public void RequestBilling()
    {
        if( !CanProcBilling() ) {
            return;
        }

        Debug.Log(LOG_TAG + "BillingRequest");
        // Wrapping ItemCode in an outer array makes the params object[] of Call receive the
        // string[] as one argument. Passing ItemCode directly would be taken as the argument list
        // itself, with each code sent as a separate argument.
        JavaClass.Call (REQ_BILL_METHOD, new string[][]{ ItemCode });
    }

    public void RequestRestore() 
    {
        if( !CanProcBilling() ) {
            return;
        }

        Debug.Log(LOG_TAG + "RestoreRequest");
        JavaClass.Call(REQ_REST_METHOD);	
    }

    public bool IsBougthItem( int _index )
    {
        if( !CanProcBilling() ) {
            return false;
        }

        Debug.Log(LOG_TAG + "IsBougthItem");
        // An index outside ItemCode throws IndexOutOfRangeException before any native call is
        // made.
        return JavaClass.Call<bool>(BOUGHT_METHOD, ItemCode[_index]);
    }

    public bool IsBougthAdsDelete()
    {

        // Premium players count as owning ad removal without a native query.
        if( SingletonMonoBehaviour<OriginalGameData>.Instance.IsPremium() ) {
            return true;
        }

        return IsBougthItem( ADS_DELETE_ITEM );
    }

    public void SetRetCoin( int _value )
    {
        if( !CanProcBilling() ) {
            return;
        }

        Debug.Log(LOG_TAG + "SetRetCoin");
        JavaClass.Call(SET_RET_COINT,_value);
    }

    public int GetRetCoin()
    {
        // Returns -1 before Create has succeeded. -1 matches none of the RET_ codes, so GShop
        // keeps waiting on it.
        if( !CanProcBilling() ) {
            return -1;
        }

        Debug.Log(LOG_TAG + "GetRetCoin");
        return JavaClass.Call<int>(GET_RET_COINT);
    }

	public void SetPoint( int _value )
    {
        if( !CanProcBilling() ) {
            return;
        }

        Debug.Log(LOG_TAG + "setPoint");
        JavaClass.Call(SET_POINT, _value);
    }

    public void AddPoint( int _value )
    {
        if( !CanProcBilling() ) {
            return;
        }

        Debug.Log(LOG_TAG + "addPoint");
        JavaClass.Call(ADD_POINT, _value);
    }

    public int GetPoint()
    {
        if( !CanProcBilling() ) {
            return -1;
        }

        Debug.Log(LOG_TAG + "getPoint");
        return JavaClass.Call<int>(GET_POINT);
    }

    public void UsePoint( int _value )
    {
        if( !CanProcBilling() ) {
            return;
        }

        Debug.Log(LOG_TAG + "usePoint");
        JavaClass.Call(USE_POINT, _value);
    }

    // ショップ処理の作成
    private void ShopCreate()
    {
        // 生成されてなかったら、ここで生成される
        GShop m_shop = gShop;
    }
    private void ShopRelease()
    {
        if( gShop == null ) {
            return;
        }
    }
    /// <summary>
    /// Resets GShop and starts it; IsShopProc stays true until GShop.ProcEnd.
    /// </summary>
    public void ShopStartUp( int _connect )
    {
        if( gShop == null ) {
            return;
        }

        // Update only steps the run while CanProcBilling is true, so without a successful Create
        // the run never advances.
        IsShopProc = true;

        gShop.StartUp( _connect, GShop.START_TYPE_GAME );
    }
    private void ShopProc()
    {
        if( gShop == null ) {
            return;
        }

        gShop.ProcMain();
    }

    public bool IsShopGoToUpdate()
    {
        if( gShop == null ) {
            return false;
        }

        // ConnectType survives the end of a run, so this still reports the latest StartUp after
        // the shop has finished.
        return gShop.IsShopGoToUpdate();
    }


}
