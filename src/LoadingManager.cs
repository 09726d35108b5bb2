/*
 * Shows a fading loading overlay, with an optional progress bar and animated text, while queued
 * work runs. Callers set up with InitAction, register enumerator factories with SetAction or
 * AddAction, and then call LoadStart. LoadStart starts LoadProc, and also LoadTextProc unless the
 * overlay was left shown by the previous load. LoadProc fades in, steps each registered enumerator
 * once per frame and treats each yielded float as progress for the bar. It then fades out and
 * hides the overlay, unless IsAfterHideCansel asked to keep it shown. Fades and text timing use
 * real time, so they keep running when the time scale is zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//***************************************************
/// <summary>
/// ロード処理を管理するマネージャ
/// ・シーン移行時の表示管理
/// ・オンライン時の通信開始時、通信完了時の表示管理
/// </summary>
//***************************************************
public class LoadingManager : SingletonMonoBehaviour< LoadingManager >
{
	//***************************************************

	private const int TEXT_COUTN_MAX = 2;


	#region プロパティ

	/// <summary>
	/// 処理に使うフェードインの時間(デバッグスキップフラグが立っていた場合0f)
	/// </summary>
	/// <value>The fade in time.</value>
	public float FadeInTime { get { return this.IsDebugSkip == true ? 0f : this.fadeInTime; } set { this.fadeInTime = value; } }

	/// <summary>
	/// 処理に使うフェードアウトの時間(デバッグスキップフラグが立っていた場合0f)
	/// </summary>
	/// <value>The fade out time.</value>
	public float FadeOutTime { get { return this.IsDebugSkip == true ? 0f : this.fadeOutTime; } set { this.fadeOutTime = value; } }

	public bool IsDebugSkip { get { return this.isDebugSkip; } set { this.isDebugSkip = value; } }
	public bool IsLoadBarView { get { return this.isLoadBarView; } set { this.isLoadBarView = value; } }
	public bool IsNowLoading { get; set; }

	/// <summary>
	/// 処理終了後に表示を終了させるかどうか(falseで表示させる)
	/// </summary>
	/// <value><c>true</c> if this instance is hide cansel; otherwise, <c>false</c>.</value>
	public bool IsAfterHideCansel { get; set; }
	/// <summary>
	/// Copied from IsAfterHideCansel at the end of a load. While it is true, the next load skips
	/// resetting the alpha, skips the fade-in and starts no second text animation.
	/// </summary>
	private bool IsHideCansel { get; set; }

	private string SetDefText { get; set; }
	private int SetTextCount { get; set; }
	private bool IsSetTextProc { get; set; }


	#endregion

	#region アタッチ変数
	[SerializeField]
	[Tooltip("開発用に待機時間関係を全てスキップする判定です。\n本番の時は必ずチェックをはずしてください。")]
	private bool isDebugSkip = false;


	[Header( "----- ui -----" )]
	[SerializeField] private GameObject	UICtrl			= null;
	[SerializeField] private CanvasGroup  UIGroup		= null;
	[SerializeField] private Text		  LoadText		= null;
	[SerializeField] private GameObject	BarBackRect		= null;
	[SerializeField] private RectTransform BarFrontImage= null;
	[SerializeField] private RectTransform BarMaskRect	= null;

	[Space( 10 )]
	[SerializeField, Range( 0.1f , 5f ) , Tooltip( "フェードインにかかる時間を設定してください。" )]
	private float fadeInTime = 0.3f;

	[SerializeField, Range( 0.1f , 5f ) , Tooltip( "フェードアウトにかかる時間を設定してください。" )]
	private float  fadeOutTime = 0.3f;

	[SerializeField] private float LoadTextAnimetionTime	= 0.25f;
	[SerializeField] private bool  isLoadBarView			= true;
	#endregion


	#region private変数
	/// <summary>
	/// 処理させるメソッド
	/// </summary>
	private Func< IEnumerator< float > > action;
	#endregion

	//***************************************************
	#region メソッド


	/// <summary>
	/// アクションリストと処理数をセットアップ
	/// </summary>
	/// <param name="_isLoadBarView">If set to <c>true</c> is load bar view.</param>
	/// <param name="_isAfterHideCansel">If set to <c>true</c> is after hide cansel.</param>
	public void InitAction( bool _isLoadBarView , bool _isAfterHideCansel = false )
	{
		this.action = null;
		this.NowProcCount	= 0;
		this.IsLoadBarView	= _isLoadBarView;
		this.IsAfterHideCansel = _isAfterHideCansel;
	}

	/// <summary>
	/// アクションリストセット
	/// </summary>
	/// <param name="_action">Action.</param>
	public void SetAction( Func< IEnumerator< float > > _action , int _count )
	{
		this.action = _action;
		// ProcCount is the denominator of the bar's fill.
		this.ProcCount = _count;
	}

	/// <summary>
	/// アクション追尾
	/// </summary>
	/// <param name="_action">Action.</param>
	public void AddAction( Func< IEnumerator< float > > _action , int _count )
	{
		// LoadProc steps each added action's enumerator in turn.
		this.action	   += _action;
		// ProcCount is replaced rather than added to, so callers pass the total count.
		this.ProcCount = _count;
	}

	/// <summary>
	/// 処理回数
	/// </summary>
	/// <value>The proc count.</value>
	public int ProcCount { get; set; }

	/// <summary>
	/// 処理回数
	/// </summary>
	/// <value>The proc count.</value>
	public int NowProcCount { get; set; }

	#endregion
	//***************************************************
	#region ライフサイクル

	private void Awake()
	{
		this.CheckInstance();
		this.IsNowLoading = false;
		this.IsAfterHideCansel = false;
		this.IsHideCansel = false;
		this.SetDefText = string.Empty;
		this.SetTextCount = 0;
		this.IsSetTextProc = false;
		this.UICtrl.SetActive( false );
	}

	#endregion
	//***************************************************
	#region コルーチン
	/// <summary>
	/// ロード処理開始
	/// </summary>
	/// <returns>The process.</returns>
	private IEnumerator LoadProc()
	{
		this.IsNowLoading = true;
		var m_ui = SingletonMonoBehaviour< UIManager >.Instance;

		// UIConを表示
		this.UICtrl.SetActive( true );

		//	非表示スキップ時はこんがらない
		if( this.IsHideCansel == false )
		{
			this.UIGroup.alpha			= 0f;
			this.BarFrontImage.sizeDelta =  GetBarSize( 0f );
		}
		this.BarBackRect.SetActive( this.IsLoadBarView );

		if( this.IsHideCansel == false )
		{
			//	Debug skip
			var m_fadeInTime = Time.realtimeSinceStartup + this.FadeInTime;

			//	フェードイン(unscaled)
			while( Time.realtimeSinceStartup < m_fadeInTime )
			{
				// Alpha rises linearly with the elapsed share of the fade: 0.1 s into a 0.3 s fade
				// gives 1 - 0.2/0.3 ≈ 0.33. When debug skip makes the time 0, the loop does not
				// run and alpha jumps straight to 1.
				this.UIGroup.alpha = 1f - ( m_fadeInTime - Time.realtimeSinceStartup ) / this.FadeInTime;
				yield return null;
			}

			//	完全表示
			this.UIGroup.alpha = 1f;
		}

		//	ロード処理
		if( this.action != null )
		{
			//	保険
			while( this.UICtrl.activeInHierarchy == false )
			{ 
				// Re-activates the overlay and waits one frame at a time until it is really active
				// in the hierarchy, so this also keeps waiting while any parent is inactive.
				this.UICtrl.SetActive( true );
				yield return null;
			}

			//	保険
			while( this.IsLoadBarView == true && this.BarBackRect.activeInHierarchy == false )
			{ 
				this.BarBackRect.SetActive( this.IsLoadBarView );
				yield return null;
			}

			//	リスト処理開始
			foreach( Func< IEnumerator< float > > m_action in this.action.GetInvocationList() )
			{
				// Each delegate in the invocation list is called in registration order, and its
				// enumerator is stepped to the end, one step per frame.
				var m_result = m_action();
				while( m_result.MoveNext() == true )
				{
					var m_rate = m_result.Current;

					//	保険
					if( m_rate < 0f ) { m_rate = 0f; }

					//	バーの更新
					if( this.IsLoadBarView == true )
					{
						// With NowProcCount 1, a rate of 0.5 and ProcCount 4, the bar fills 0.375
						// of the mask width.
						this.BarFrontImage.sizeDelta = GetBarSize( (this.NowProcCount + m_rate) / this.ProcCount );
					}

					yield return null;
				}
			}
		}

		//	保険
		if( this.IsLoadBarView == true )
		{
			this.BarFrontImage.sizeDelta = GetBarSize( 1 );
		}

		//	非表示スキップか判定
		this.IsHideCansel = this.IsAfterHideCansel;

		//	非表示スキップ時はこんがらない
		if( this.IsHideCansel == false )
		{

			//	Debug skip
			var m_fadeOutTime = Time.realtimeSinceStartup + this.FadeOutTime;

			//	フェードアウト(unscaled)
			while( Time.realtimeSinceStartup <= m_fadeOutTime )
			{
				// Alpha falls linearly from 1 toward 0 over the fade-out time.
				this.UIGroup.alpha = ( m_fadeOutTime - Time.realtimeSinceStartup ) / this.FadeOutTime;
				yield return null;
			}

			//	非表示に
			this.UIGroup.alpha = 0;
			this.UICtrl.SetActive( false );
		}

		//	処理完了
		this.IsNowLoading = false;

		//	非表示スキップでなければロードテキストの処理を終了します
		if( this.IsHideCansel == false )
		{
			// Stops the loop in LoadTextProc. When the overlay is kept shown, this is skipped and
			// the text keeps animating into the next load.
			this.IsSetTextProc = false;
		}
	}

	/// <summary>
	/// Returns the mask size with its width scaled by the rate, clamped to [0.01, 1]: a 600 x 20
	/// mask at 0.375 gives 225 x 20. Each call also logs the counts.
	/// </summary>
	private Vector2 GetBarSize( float _rate )
	{
		Debug.Log( "LOAD_PROC : " + this.NowProcCount + " MAX_PROC : " + this.ProcCount + " RATE : " + _rate );
		if( _rate < 0.01f ) 
		{
			_rate = 0.01f;
		}
		else if( _rate > 1f ) 
		{
			_rate = 1f; 
		}

		var m_vec = this.BarMaskRect.sizeDelta;
		m_vec.x *= _rate;

		return m_vec;
	}

	/// <summary>
	/// ロードテキストのアニメーション
	/// </summary>
	/// <returns>ロードテキストコルーチン</returns>
	private IEnumerator LoadTextProc()
	{
		while (this.IsSetTextProc == true)
		{
			yield return new WaitForSecondsRealtime(this.LoadTextAnimetionTime);
			// The count cycles 0, 1, 2, so the text shows one to three dots after the base text.
			// It changes every LoadTextAnimetionTime real seconds.
			this.SetTextCount++;
			if (this.SetTextCount > LoadingManager.TEXT_COUTN_MAX)
			{
				this.SetTextCount = 0;
			}

			this.LoadText.text = this.SetDefText;
			for (int i = 0; i < this.SetTextCount + 1; i++)
			{
				this.LoadText.text += ".";
			}
		}
	}
	#endregion
	//***************************************************
	#region メソッド
	/// <summary>
	/// ロード開始
	/// </summary>
	public void LoadStart(int _now = -1, int _max = -1 )
	{
		//カウントがない場合のフォーマット
		if (_now == -1 && _max == -1)
		{
			this.SetDefText = "Now Loading";
		}
		else
		{
			// Leaving both arguments at -1 gives the plain text. Otherwise a now/max counter is
			// appended, so (2, 5) gives "Now Loading 2/5".
			this.SetDefText = "Now Loading " + _now + "/" + _max;
		}


		this.LoadText.text = this.SetDefText + ".";
		this.SetTextCount = 0;
		this.IsSetTextProc = true;

		StartCoroutine( LoadProc() );

		if (this.IsHideCansel == false)
		{
			StartCoroutine(LoadTextProc());
		}
	}
	#endregion
	//***************************************************

}
