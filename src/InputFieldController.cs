using UnityEngine;
using UnityEngine.UI;

//***************************************************
/// <summary>
///		Input系の管理を行う物
/// </summary>
//***************************************************
public class InputFieldController : MonoBehaviour
{
	//***************************************************

	/// <summary>
	/// 自身のInputField用のプロパティ
	/// </summary>
	/// <value>The self input.</value>
	private UnityEngine.UI.InputField SelfInput
	{
		get 
		{ 
			// The component is looked up once and cached.
			if( this.___selfInput == null )
			{
				this.___selfInput = this.gameObject.GetComponent< UnityEngine.UI.InputField >();
			}
			return this.___selfInput;
		}
	}

	#region アタッチ変数
	/// <summary>
	/// デフォルトの文字列
	/// </summary>
	[SerializeField] private string DefaultText = string.Empty;

	/// <summary>
	/// 文字数制限
	/// </summary>
	[SerializeField] private int		 LimitWordCount = -1;
	#endregion


	#region private変数
	/// <summary>
	/// 自身のInputField
	/// </summary>
	private UnityEngine.UI.InputField ___selfInput;
	/// <summary>
	/// 削除用ワード
	/// </summary>
	private string[] DeleteWord = new string[]
	{
		"\n" ,
		"\t" ,
		"%" ,
	};
	#endregion

	/// <summary>
	/// 直前に入力された文字列
	/// </summary>
	[System.NonSerialized] public string PrevWord = string.Empty;

	//***************************************************
	#region ライフサイクル
	/// <summary>
	/// 最起動
	/// </summary>
	private void Start()
	{
		this.SelfInput.text = this.DefaultText;
		this.PrevWord		= this.SelfInput.text;
	}
	#endregion
	//***************************************************

	#region メソッド
	/// <summary>
	/// 入力文字確認
	/// </summary>
	public void CheckWord()
	{
		//	入力されていなかったらスルー
		if( this.PrevWord == this.SelfInput.text ) { return; }

		//	除外用文字列を除去
		var m_word = this.SelfInput.text;
		for( int i = 0 ; i < this.DeleteWord.Length ; i++ )
		{
			// Newlines, tabs and percent signs are stripped before the text is written back.
			m_word = m_word.Replace( this.DeleteWord[i] , string.Empty );
		}

		//	サロゲートなら除去
		foreach( var m_char in m_word )
		{
			//	サロゲート文字なら除去
			if( char.IsSurrogate( m_char ) )
			{
				// The foreach runs over the original string, which reassigning m_word does not
				// change.
				m_word = m_word.Replace( m_char.ToString() , string.Empty );
			}
		}

		//	文字列確定
		this.SelfInput.text = m_word;
		// Storing the cleaned text means the next call returns early unless the user edits again.
		this.PrevWord		= this.SelfInput.text;
	}

	/// <summary>
	/// InputField以外をタッチしている状態でフォーカスが外れた時の処理
	/// </summary>
	public void EditEnd()
	{
		//	文字数制限チェック
		if( this.LimitWordCount >= 0 )
		{
			var m_text = this.SelfInput.text;
			// A limit of -1 (the default) turns off truncation, and Length counts UTF-16 units.
			if( m_text.Length > this.LimitWordCount )
			{
				//	制限を超えた分の文字は切り捨てる
				this.SelfInput.text = m_text.Substring( 0 , this.LimitWordCount );
			}
		}

		//	未入力だったらデフォルトの文字を入力する
		if( this.SelfInput.text.Length == 0 ) 
		{
			// An empty field after truncation falls back to the default text, which then also goes
			// through the cleaning check.
			this.SelfInput.text = this.DefaultText;
		}

		//	文字列チェック
		this.CheckWord();
	}
	#endregion
	//***************************************************

}
