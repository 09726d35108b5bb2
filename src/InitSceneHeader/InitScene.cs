/*
 * Runs the first scene's startup. A small turn state in exData slot 0 makes Update call LoadData
 * once, and LoadData hands ChangeTitleSceneAsync to LoadingManager. That coroutine chains nested
 * float iterators for the data lists, the images, save-data setup, settings, the switch to the
 * title scene and title setup, and bumps LoadingManager.NowProcCount after each step. Every yield
 * here returns -1 except values forwarded from the scene change, and each inner iterator is
 * drained with MoveNext/Current, so the driver sees one flat sequence. Awake must size the
 * extension arrays before Init writes the turn state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using InitSceneHeader;

// 定数クラス
namespace InitSceneHeader
{
    /// <summary>
    /// Turn values stored in exData[I_TURN_STATE]; TURN_START triggers the load once, and
    /// TURN_LOAD_NOW is where the state rests afterwards.
    /// </summary>
    public class ISH
    {
        // ターン定義
        public const int TURN_START = 0;  // ロード
        public const int TURN_LOAD_NOW = 1;  // ロードより
    }
}

/// <summary>
/// インシーン.
/// 最初のシーン
/// </summary>
public class InitScene : BaseScene
{

    //==========================================================================
    //定数定義

    //拡張変数の定義
    private const int EX_INT_LEN = 1;
    /// <summary>
    /// Only the int array gets a slot (EX_INT_LEN = 1); the float, string and bool lengths are 0,
    /// so the matching reset loops in Init run zero times.
    /// </summary>
    private const int EX_FLOAT_LEN = 0;
    private const int EX_STR_LEN = 0;
    private const int EX_IS_LEN = 0;


    /// <summary>
    /// Index into exData for the turn state; with EX_INT_LEN at 1 it is the only valid index.
    /// </summary>
    private const int I_TURN_STATE = 0;               	    // 通常処理のステートワーク



    /// <summary>
    /// Copied into the user data only when UserMapID is still -1 at the very end of loading; left
    /// at its default of -1 it changes nothing.
    /// </summary>
    [SerializeField]
    private int startMapID = -1; // 開始時マップ

    // アクセスメソッド
    //--------------------------------------------------------------------------
    public int StartMapID
    {
        get { return this.startMapID; }
        set { this.startMapID = value; }
    }

	//==========================================================================
	// 通常処理

	// Initialize
	//--------------------------------------------------------------------------
	void Awake() {

		// Order matters: base setup first, then InitEx gets the array lengths, and only then does
		// Init write exData[I_TURN_STATE], since Init indexes those arrays.
		base.Init();
   		InitEx(
			EX_INT_LEN,
			EX_FLOAT_LEN,
			EX_STR_LEN,
			EX_IS_LEN
		);

		Init();

	}

// 汎用初期化
//------------------------------------------------------------------------------
	void Init(){
		int i;

		// Each extension array is zeroed up to its declared length; strings get no reset loop.
		for( i = 0; i < EX_INT_LEN; i++ ) {
			exData[ i ] = 0;
		}

		for( i = 0; i < EX_FLOAT_LEN; i++ ) {
			exDataf[ i ] = 0.0f;
		}

		for( i = 0; i < EX_IS_LEN; i++ ) {
			isEx[ i ] = false;
		}

		exData[I_TURN_STATE] = ISH.TURN_START; // 最初はデータ読み込み

	}




	//通常処理
	//--------------------------------------------------------------------------
	void Start () {
        base.Start();

    }

    // 更新処理
    //--------------------------------------------------------------------------
    void Update ()
    {
        // While IsSceneChange reports true the turn is left untouched.
        if (IsSceneChange()) return;

        //ステート毎の処理
        while (true) {
            // A handler returning false re-runs the switch in the same frame, so a turn can chain
            // straight into the next one; both handlers here return true, so each Update makes a
            // single pass, and any other value falls to default and does nothing.
            switch (exData[I_TURN_STATE]) {
                case ISH.TURN_START: if (TurnStart() == false) continue; break;
                case ISH.TURN_LOAD_NOW: if (TurnLoad() == false) continue; break;

                default: break;// 通常処理
            }
            break;
        }
    }

    /// ターン切り替え
    //----------------------------------------------------------------------
    void ChangeTurn( int _turn ) {
        exData[ I_TURN_STATE ] = _turn;
    }
    // ターンスタート
    //----------------------------------------------------------------------
    bool TurnStart() {

        // LoadData runs once, because the turn moves to TURN_LOAD_NOW right after and that state
        // never calls it again.
        LoadData();
        ChangeTurn(ISH.TURN_LOAD_NOW);
        return true;
    }

    // ターンロード中
    //----------------------------------------------------------------------
    bool TurnLoad()
    {
        // Does no work; nothing in this class moves the turn on from here except Init.
        return true;
    }


    // データ読み込みを開始する
    //--------------------------------------------------------------------------
    void LoadData()
    {
        var lm = LoadingManager.Instance; // ロードマネージャー

        lm.InitAction(true, false);
        // The 24 passed with the coroutine equals the number of NowProcCount increments in
        // ChangeTitleSceneAsync: 15 from the data lists, 4 from the images and 5 from the later
        // steps.
        lm.SetAction( ChangeTitleSceneAsync, 24 );

        lm.LoadStart(-1, -1);

    }

    // 指定したデータリストを読み込む
    //--------------------------------------------------------------------------
    void LoadDataList( string _fileName ) {
        SetEventer( "ev_data", _fileName ); // 読み込むファイル名を指定
        IsPlayAllEvent(); // イベント処理が終わるまで処理を進めない

        // One increment per file; the 14 calls from the iterator below make up 14 of the 24 passed
        // in LoadData.
        LoadingManager.Instance.NowProcCount++;
    }

    /// <summary>
    /// Iterator overload: loads fourteen files through "ev_data", then the character talk images
    /// through "ev_talk_c", yielding -1 after each so every file takes its own step of the driving
    /// coroutine.
    /// </summary>
    IEnumerator<float> LoadDataList()
    { // スキルデータ

        LoadDataList( "SKILL_DATA" );
        yield return -1.0f;

        LoadDataList( "SKILL_EF_DATA" );
        yield return -1.0f;

        LoadDataList("SKILL_FLAG_DATA");
        yield return -1.0f;

        LoadDataList("SKILL_EX_TALK_DATA");
        yield return -1.0f;

        LoadDataList( "CHARA_DATA" );
        yield return -1.0f;

        LoadDataList( "ITEM_DATA" );
        yield return -1.0f;

        LoadDataList( "WEAPON_DATA" );
        yield return -1.0f;

        LoadDataList( "EFFECT_DATA" );
        yield return -1.0f;

        LoadDataList("ENEMY_DATA");
        yield return -1.0f;

        LoadDataList("EXP_DATA");
        yield return -1.0f;

        LoadDataList("MAP_DATA");
        yield return -1.0f;

        LoadDataList( "CHAPTER_BIG_DATA" );
        yield return -1.0f;

        LoadDataList( "CHAPTER_SMALL_DATA" );
        yield return -1.0f;

        LoadDataList("GROW_DATA");
        yield return -1.0f;

        // This file uses the "ev_talk_c" event instead, so the wait-and-count steps of
        // LoadDataList are repeated inline here.
        SetEventer("ev_talk_c", "TALK_CHARA_IMAGE");
        IsPlayAllEvent(); // イベント処理が終わるまで処理を進めない
        LoadingManager.Instance.NowProcCount++;
        yield return -1.0f;

    }

    // 指定した画像を読み込む
    //--------------------------------------------------------------------------
    void LoadImage( int _kind ) {
        var im = OriginalTexture.Instance; // 画像マネージャー

        im.LoadResourceImageData( _kind );
        LoadingManager.Instance.NowProcCount++;
    }

    // イメージ系の読み込み
    //--------------------------------------------------------------------------
    IEnumerator<float> LoadImage()
    { 

        // Four kinds are loaded, 0, 4, 5 and 6, each on its own step, adding 4 to NowProcCount.
        LoadImage( 0 );
        yield return -1.0f;

        LoadImage( 4 );
        yield return -1.0f;

        LoadImage( 5 );
        yield return -1.0f;

        LoadImage( 6 );
        yield return -1.0f;

    }
    /// <summary>
    /// ロード完了時の処理
    /// </summary>
    IEnumerator<float> ChangeTitleSceneAsync()
    { 

        Util.ClearConsole();

        var m_hk = HardKeyManager.Instance; // ハードキーチェック

        // HardKeyManager processing is switched off only when no hard key device is found;
        // otherwise IsProc keeps its value.
        if (!m_hk.IsCheckHardKeyDevice()) {
            m_hk.IsProc = false;
        }

        var m_dt = OriginalGameData.Instance; // 取り回しがいいので別名付け

        IEnumerator< float > m_dataList;

    //--------------------------------------------------------
    // (1)ゲームデータの読み込み(非同期で)

        m_dataList = LoadDataList();

        // Draining the inner iterator here forwards each of its yields upward, so the driver steps
        // through the files one by one.
        while( m_dataList.MoveNext()) { yield return m_dataList.Current; }

    //--------------------------------------------------------
    // (2)画像データの読み込み(ここも非同期で)
        yield return -1.0f;

        IEnumerator< float > m_image;

        m_image = LoadImage();
        while( m_image.MoveNext()) { yield return m_image.Current; }


    //--------------------------------------------------------
    // (4)各データのセーブ情報を初期化
        yield return -1.0f;

        // Save-data setup comes only after every data list and image has been requested.
        m_dt.SaveDataInit();
        LoadingManager.Instance.NowProcCount++;

    //--------------------------------------------------------
    // (5)設定データの読み込み
        yield return -1.0f;

        m_dt.SaveGameData(false, 0, 1);
        LoadingManager.Instance.NowProcCount++;

    //--------------------------------------------------------
    // (6)購入データを読み込み
        yield return -1.0f;

        m_dt.SaveGameData(false, 1, 11);
        LoadingManager.Instance.NowProcCount++;

    //--------------------------------------------------------
    // (7)描画初期化
        yield return -1.0f;

        // Play points are reset to 0 only when IsInitPlaySystem reports true; the BGM, SE, low-FPS
        // and FCM updates run every time.
        if (m_dt.IsInitPlaySystem()) {
            Billing.Instance.SetPoint(0); // プレーポイントを初期化
        }
        m_dt.UpdateSysBgm();
        m_dt.UpdateSysSe();
        m_dt.UpdateFpsLow();
        m_dt.UpdateSysFCM();

    //--------------------------------------------------------
    // (8)FCM情報初期化
        if (m_dt.SysFCM) {
            FbMessag.Instance.DeleteLocalMessage();
        }

    //--------------------------------------------------------
    // (9)タイトルに切り替え
        var m_change = SceneChangeManager.Instance;
        IEnumerator< float > m_scene; 
        m_scene = m_change.ChangeSceneAsync(eSceneName.TitleScene);

        // Drained like the loaders, so the values it yields pass straight through to the driver;
        // the step is counted only once the switch finishes.
        while( m_scene.MoveNext() ) { yield return m_scene.Current; }

        LoadingManager.Instance.NowProcCount++;

    //--------------------------------------------------------
    // (10)タイトル情報の初期化
        yield return -1.0f;

        var m_title = SceneManager.Instance.GetScene<TitleScene>( UserScene.eSceneKind.Title );

        // The title scene can still be missing right after the switch, so this polls once per
        // yield with no limit, waiting as long as GetScene returns null.
        while( m_title == null ) {
            yield return -1.0f;
            m_title = SceneManager.Instance.GetScene<TitleScene>( UserScene.eSceneKind.Title );
        }

        // Runs only once a TitleScene exists; the increment after it is the 24th and last.
        m_title.LoadAfterInitSetting(true);
        LoadingManager.Instance.NowProcCount++;

    //--------------------------------------------------------
    // (11)ユーザーデータにゲーム開始時の表示用マップを指定
        yield return -1.0f;

        // Only an unset map (-1) is replaced, so a map already in the user data is kept; this
        // final step adds nothing to NowProcCount.
        if (m_dt.UserMapID == -1) {
            m_dt.UserMapID = StartMapID; 
        }
    }
}
