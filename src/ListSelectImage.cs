/*
 * Places a highlight image over the selected list entry and keeps it there as the list content
 * scrolls. SetData stores the entry's ID and position, and the SelectPos setter adds the X and Y
 * margins at assignment. Whenever an ID is set, LateUpdate puts this rect at that position plus
 * the content's anchored position. Init clears the selection back to -1.
 */
using UnityEngine;

//***************************************************
/// <summary>
///		リスト選択時レアリティ画像を表示する物
/// </summary>
//***************************************************
public class ListSelectImage : MonoBehaviour
{
	//***************************************************

	/// <summary>
	/// プロパティ
	/// </summary>
	public RectTransform SelfRect { get { return this.selfRect; } }
	public RectTransform ContentRect { get { return this.contentRect; } }
	public float MarginX 
	{ 
		get { return this.marginX; } 
		set { this.marginX = value; } 
	}
	public float MarginY 
	{
		get { return this.marginY; } 
		set { this.marginY = value; } 
	}
	public Vector2 SelectPos 
	{ 
		get { return this.selectPos; } 
		set 
		{ 
			this.selectPos = value; 
			// The margins are applied only when the position is set, so changing MarginX
			// afterwards does not shift a stored position.
			this.selectPos.x += this.MarginX;
			this.selectPos.y += this.MarginY;
		}
	}
	public int SelectID { get; set; }

	#region アタッチ変数
	[SerializeField, Tooltip( "自身のRect" )] private RectTransform selfRect = null;
	[SerializeField, Tooltip( "ContentのRect" )] private RectTransform contentRect = null;
	[SerializeField, Tooltip( "X補正値" )] private float	marginX	= 0.0f;
	[SerializeField, Tooltip( "Y補正値" )] private float	marginY	= 0.0f;
	#endregion

	#region private変数
	private Vector2 selectPos	= Vector2.zero;
	#endregion

	//***************************************************
	#region ライフサイクル
	/// <summary>
	/// 前起動
	/// </summary>
	private void Awake()
	{
		this.Init();
	}

	/// <summary>
	/// 後更新
	/// </summary>
	private void LateUpdate()
	{
		//	選択時の処理
		if( this.SelectID != -1 )
		{
			var m_vec = this.SelectPos;
			// With margins (10, -5), SetData(2, (100, 200)) stores (110, 195). If the content sits
			// at (0, 50), this rect is placed at (110, 245).
			m_vec += this.ContentRect.anchoredPosition;
			this.SelfRect.anchoredPosition = m_vec;
		}
	}
	#endregion
	//***************************************************

	//***************************************************
	#region メソッド
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		this.SelectID = -1;
		this.SelectPos = Vector2.zero;
	}

	/// <summary>
	/// データ更新
	/// </summary>
	/// <param name="_id">I.</param>
	public void SetData( int _id , Vector2 _pos )
	{
		this.SelectID = _id;
		this.SelectPos = _pos;
	}
	#endregion
	//***************************************************
}
