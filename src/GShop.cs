/*
 * Runs one purchase or restore as a state machine that Billing steps through ProcMain once per
 * frame while its IsShopProc flag is set. StartUp resets the state and records the connect type.
 * ProcMain then waits for network access, clears the return code, notes whether ad removal was
 * already owned and sends the request. It then polls GetRetCoin and, on the end state, starts a
 * countdown. When the countdown finishes, ProcEnd releases Billing and lets OriginalGameData run
 * its post-shop step. The player becomes premium only if ad removal went from not owned to owned
 * during the run.
 */
using UnityEngine;

// Billingに置く関数が冗長になるため、Update処理を分割
public class GShop 
{
    // サブプロセス
    private const int SUB_PROC_START = 0;
    /// <summary>
    /// Sub-process values only need to be distinct. ProcMain compares them by equality, never by
    /// order.
    /// </summary>
    private const int SUB_PROC_MAIN = 1;
    private const int SUB_PROC_BUY_END_WAIT_0 = 41;
    private const int SUB_PROC_BUY_END_WAIT_1 = 61;
    private const int SUB_PROC_BUY_FAILED = 42;
    private const int SUB_PROC_END = 59;
    private const int SUB_PROC_OTHER = 60;

    /// <summary>
    /// Number of ProcMain calls counted down after SUB_PROC_END before ProcEnd runs.
    /// </summary>
    private const int END_TIMER = 10;
    public const int START_TYPE_GAME = 0;

    private bool IsActive = false;
    private int SubProc = 0;
    private bool IsUpdate = false;
    private int EndTimer = 0;
    private int StartType; // Billingクラスのstart( START_TYPE_GAME ) 0の時のみ
    private int ConnectType; //UPDATE だったらアップデータにつなぐ
    private bool IsNowBuyState = false;
    private bool IsPrevBuyState = false;

    public void Create()
    {
        Initialize();
    }

    private void Initialize()
    {
        IsActive = false;
        SubProc = SUB_PROC_START;
        IsUpdate = false;
    }

    // 接続タイプでスタートアップ処理を実行
    public void StartUp( int _connectType , int _startType )
    {
        // Initialize restarts at SUB_PROC_START, so a StartUp during a run abandons any request
        // still being waited on.
        Initialize();

        ConnectType = _connectType;
        StartType = _startType;
        ProcStart();
    }

    // プロセス開始からことが開始する
    private void ProcStart()
    {
        IsActive = true;
        EndTimer = 0;
    }
    // プロセス終了の処理
    private void ProcEnd()
    {
        IsActive = false;
        SingletonMonoBehaviour<Billing>.Instance.IsShopProc = false;

        // Billing's flag is cleared first, so the shop stops being stepped, and then
        // OriginalGameData runs its post-shop step.
        SingletonMonoBehaviour<OriginalGameData>.Instance.ShopEndAfterProc();
    }

    private void ProcEndStart()
    {
        // Only game starts wait out END_TIMER calls. Any other start type ends at once.
        if (StartType == START_TYPE_GAME)
        {
            EndTimer = END_TIMER;
        }
        else
        {
            ProcEnd();
        }
    }

    private void SetNowState()
    {
        IsPrevBuyState = false;
        IsNowBuyState = false;

        // Records ad-removal ownership before the request. A premium player skips the native query
        // and keeps false.
        if( !SingletonMonoBehaviour<OriginalGameData>.Instance.IsPremium() ) {
            IsPrevBuyState = SingletonMonoBehaviour<Billing>.Instance.IsBougthAdsDelete();
        }
    }

	// メイン
    public void ProcMain()
    {
        Billing m_billing = SingletonMonoBehaviour<Billing>.Instance;
        OriginalGameData m_gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;


        // 終了待ちのタイマー
        if( EndTimer > 0 ) {
            // While the countdown runs, the state machine is not stepped. Trace: END sets 10, the
            // next nine calls count 9 down to 1, and the tenth reaches 0 and calls ProcEnd.
            EndTimer--;
            if( EndTimer <= 0 ) {
                ProcEnd();
            }

            return;
        }

        // アクティブ処理中ではなければ。
        if( !IsActive ) {
            return;
        }

        switch (SubProc)
        {
            case SUB_PROC_START:// ことスタートプロセス
                SubProc = SUB_PROC_MAIN;
            break;

            // 通信可能状態かどうか
            // 通信ができない状態であれば、なにもしない
            case SUB_PROC_MAIN:

                IsUpdate = false;

                switch( ConnectType ) {
                    case Billing.CONNECT_BUY :

                        // Without network access, SubProc stays at SUB_PROC_MAIN and the check
                        // repeats next frame. The same holds in the update branch below.
                        if( !Util.IsCheckAccess() ) {
                            break;
                        }

                        // The return code is set to 0, which is RET_INIT, before the request is
                        // sent.
                        m_billing.SetRetCoin(0);
                        SubProc = SUB_PROC_BUY_END_WAIT_0;

                        SetNowState();
                        m_billing.RequestBilling();

                    break;
                    case Billing.CONNECT_UPDATE :

                        if( !Util.IsCheckAccess() ) {
                            break;
                        }

                        IsUpdate = true;
                        SubProc = SUB_PROC_BUY_END_WAIT_1;

                        SetNowState();
                        m_billing.RequestRestore();
                    break;
                }

            break;

            // リターンコードの取得
            // 購入成功か失敗かが入る
            case SUB_PROC_BUY_END_WAIT_1:
            case SUB_PROC_BUY_END_WAIT_0:

                // RET_FAILED and RET_INIT end the run. Any other value, such as the -1 Billing
                // returns before Create, leaves SubProc as is so the next frame polls again.
                switch( m_billing.GetRetCoin() ) {
                    case Billing.RET_SUCCESS:

                        // If the player is already premium, success leaves SubProc unchanged and
                        // this state keeps polling.
                        if( !m_gameData.IsPremium() ) {

                            IsNowBuyState = m_billing.IsBougthAdsDelete();

                            // 今回新たに広告削除を購入していたら、プレミアムに更新
                            if( IsNowBuyState && !IsPrevBuyState ) {
                                // Example: not owned before and owned now upgrades the player to
                                // premium. A restore of an item already owned gives true and true
                                // and changes nothing.
                                m_gameData.UpdatePremium();
                            }
                            SubProc = SUB_PROC_END;
                        }

                        break;

                    case Billing.RET_FAILED:
                    case Billing.RET_INIT:  
                    SubProc = SUB_PROC_END;
                    break;
                }

            break;

            case SUB_PROC_BUY_FAILED:
            break;

            // Runs once: it starts the end timer and parks in SUB_PROC_OTHER; the shop flag stays
            // on so the timer counts, and ProcEnd clears it.
            case SUB_PROC_END:
            ProcEndStart();
            SubProc = SUB_PROC_OTHER;
            break;

            case SUB_PROC_OTHER:
            break;
        }
    }

    // アップデート待ちからの応答
    public bool IsShopGoToUpdate()
    {
        // Initialize does not clear ConnectType, so this reflects the latest StartUp even after
        // the run has ended. Before any StartUp it is 0, which is CONNECT_BUY.
        return ConnectType == Billing.CONNECT_UPDATE;
    }
}
