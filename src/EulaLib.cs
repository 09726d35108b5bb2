/*
 * Wraps an EULA component that Awake adds to this GameObject when IsEnable is on, and forwards
 * agree, check, version and show calls to it. With IsEnable off, nothing is added, IsAgree returns
 * false, GetVersion returns an empty string and the other calls do nothing.
 */
using UnityEngine;

// 利用規約(EULA)を扱うクラス
public class EulaLib : SingletonMonoBehaviour<EulaLib> 
{
    // Inspectorから変更できるようにしておく
    [SerializeField] private bool IsEnable = true;

    // EULAのコンポーネントを格納する変数
    private priritecEulaUnity Eula { get; set; }

	void Awake () 
    {
        // 2重生成されていないかチェック
        CheckInstance();

        // 初期化
        Initialize();
	}

    // 適正確認
    private bool IsCheckProc()
    {
        if( !IsEnable ) {
            return false;
        }

        return true;
    }


    // 初期化
    private void Initialize()
    {
        if( !IsCheckProc() ) {
            return;
        }

        // EULAのコンポーネントをゲームオブジェクトに追加
        Eula = gameObject.AddComponent<priritecEulaUnity>();
        // The other methods assume Eula exists. That holds only if IsEnable was already true at
        // Awake, so IsEnable must not be switched on later.
        Eula.eulaInit();
    }

    public bool IsAgree()
    {
        if( !IsCheckProc() ) {
            return false;
        }

        return Eula.eulaCheck();
    }

    public void Agree()
    {
        if( !IsCheckProc() ) {
            return;
        }

        Eula.eulaCheckOK();
    }

    public string GetVersion()
    {
        if( !IsCheckProc() ) {
            return string.Empty;
        }

        return Eula.eulaVer();
    }

    public void Show()
    {
        if( !IsCheckProc() ) {
            return;
        }

        Eula.eulaView();
    }
}
