/*
 * Shows a non-negative integer as a row of digit images under this transform. SetNumber splits the
 * value into digits and reuses the images it already has. It instantiates the scene's digit prefab
 * for any extra places, assigns each image its digit sprite from the scene, and destroys images
 * left over from a longer previous value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//***************************************************
/// <summary>
///		ゲージで使う数字を作る処理
/// </summary>
//***************************************************
public class GaugeNumberCreator : MonoBehaviour
{
	//***************************************************

	/// <summary>
	/// 数字同士のマージン
	/// </summary>
	/// <value>The maring x.</value>
	public float MaringX { get { return this.marginX; } set { this.marginX = value; } }
	[SerializeField]
	private float marginX = 0f;

	//***************************************************

	private List< UnityEngine.UI.Image > ImageList = new List< UnityEngine.UI.Image >();
	private List< int > NumberList = new List< int >();
	private int NumberValue = -1;

	/// <summary>
	/// 数字更新
	/// </summary>
	/// <param name="_scene">Scene.</param>
	/// <param name="_number">Number.</param>
	public void SetNumber( BattleScene _scene , int _number )
	{
		if( _number < 0 ) { return; }

		this.NumberList.Clear();
		this.NumberValue = _number;

		int m_value = _number;
		if( _number > 0 )
		{
			while( m_value != 0 )
			{
				// Digits come out least significant first, so 305 gives [5, 0, 3] and image 0
				// holds the ones digit.
				_number = m_value % 10;
				m_value /= 10;
				this.NumberList.Add( _number );
			}
		}
		else
		{
			this.NumberList.Add( 0 );
		}

		// 必要な分だけ数字の画像を追加する
		var m_imageCount = this.ImageList.Count;
		var m_nowCount = this.NumberList.Count;
		for( int n = 0 ; n < m_nowCount ; n++ )
		{
			if( n >= m_imageCount )
			{
				var m_obj = Instantiate( _scene.GaugeNumPrefab );
				m_obj.transform.SetParent( this.transform , false );
				var m_rect = (RectTransform)m_obj.transform;
				// New image n is offset from the prefab's own position by MaringX times n.
				m_rect.anchoredPosition = new Vector2(
					m_rect.anchoredPosition.x + this.MaringX * n ,
					m_rect.anchoredPosition.y
				);
				this.ImageList.Add( m_obj.GetComponent< Image >() );
			}

			//	元から存在する画像に数字を入れる
			this.ImageList[n].sprite = _scene.GetNumberSprite( this.NumberList[n] , 0 );
		}

		//	不要な画像は消す
		if( m_nowCount < m_imageCount )
		{
			var m_last = m_imageCount - 1;
			var m_deleteCount = m_imageCount - m_nowCount;

			// Images are removed from the end. With 3 images and 1 digit, m_last is 2 and the
			// delete count is 2, so indices 2 and 1 are removed.
			for( var m = m_last ; m > m_last - m_deleteCount ; m-- )
			{
				Destroy( this.ImageList[m].gameObject );
				this.ImageList.RemoveAt( m );
			}
		}
	}
}
