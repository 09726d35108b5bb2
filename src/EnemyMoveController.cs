/*
 * Drives simple idle motion for enemy UI rects and their shadows. AddList wraps each rect in an
 * EnemyMoveCtrl with a random start delay and step interval, then sets it up for its move type:
 * type 0 steps out and back in random directions, and type 1 bobs up and down between random
 * bounds. Update runs each frame. It holds each entry until its start time passes, then calls its
 * MoveAction every frame, and each move method decides for itself when to act. All timing uses
 * Time.realtimeSinceStartup, so the time scale has no effect on it.
 */
using System.Collections.Generic;
using UnityEngine;

//***************************************************
public class EnemyMoveController : MonoBehaviour
{
	//***************************************************
	#region	public & serialize val

	[SerializeField]
	public float MoveStartTimeMin = 3f;
	[SerializeField]
	public float MoveStartTimeMax = 5f;
	[SerializeField]
	public float MoveIntervalTimeMin = 3f;
	[SerializeField]
	public float MoveIntervalTimeMax = 4f;
	[Header( "Fly" )]
	[SerializeField]
	public float FlyMoveUpMin = 30f;
	[SerializeField]
	public float FlyMoveUpMax = 50f;
	[SerializeField]
	public float FlyMoveDownMin = -30f;
	[SerializeField]
	public float FlyMoveDownMax = -50f;
	[SerializeField]
	public float FlySpeedMin = 0.6f;
	[SerializeField]
	public float FlySpeedMax = 0.9f;

	#endregion
	//***************************************************

	//***************************************************
	#region	private val

	private List< EnemyMoveCtrl > MoveList = new List< EnemyMoveCtrl >();

	#endregion
	//***************************************************


	/// <summary>
	/// 移動チェック追加
	/// </summary>
	public void AddList( RectTransform _rect , RectTransform _shadow , int _move )
	{
		// The start time is absolute: a delay in [MoveStartTimeMin, MoveStartTimeMax] is added to
		// the current real time, so now 12.0 plus a delay of 4.2 gives 16.2.
		this.MoveList.Add(
			new EnemyMoveCtrl( 
				_rect , 
				_shadow , 
				_move , 
				Random.Range( this.MoveStartTimeMin , this.MoveStartTimeMax ) + Time.realtimeSinceStartup , 
				Random.Range( this.MoveIntervalTimeMin , this.MoveIntervalTimeMax )
			)
		);
		int m_last = this.MoveList.Count - 1;

		switch( this.MoveList[m_last].MoveType )
		{
			case 0: { 
				this.MoveList[m_last].SetInitDefault();
				break;
			}

			case 1: {
				int m_upDown = 0;
				while( true )
				{
					// The int overload of Random.Range excludes its upper bound, so this yields
					// -1, 0 or 1. Zero is rejected, so the flier always starts moving either down
					// or up.
					m_upDown = Random.Range( -1 , 2 );
					if( m_upDown == 0 ) { continue; }
					break;
				}
				// The down offsets are negative, so they are passed as (Max, Min) to give the
				// range [-50, -30] with the defaults. SetInitFly turns both offsets into absolute
				// bounds around the current y.
				this.MoveList[m_last].SetInitFly( 
					Random.Range( this.FlyMoveUpMin , this.FlyMoveUpMax ) ,
					Random.Range( this.FlyMoveDownMax , this.FlyMoveDownMin ) ,
					m_upDown ,
					Random.Range( this.FlySpeedMin , this.FlySpeedMax )
				);
				break;
			}
		}
	}

	#region LifeCycle
	private void Update()
	{
		int m_count = MoveList.Count;
		if( m_count == 0 ) { return; }

		//　移動開始するやつの移動リスト毎に処理を行う
		for( int i = 0 ; i < m_count ; i++ )
		{
			//	移動しない
			if( MoveList[i].MoveType < 0 ) { continue; }

			//	Wait判定中だったら
			if( MoveList[i].IsInitMove == true )
			{
				//	まだWait中
				if( MoveList[i].MoveStartTime > Time.realtimeSinceStartup ) { continue; }
				// Cleared once so that later frames skip the start-time check.
				MoveList[i].IsInitMove = false;
			}
			// Called every frame once the start time has passed. MoveDefault throttles itself by
			// its own interval, while MoveFly moves on every frame.
			MoveList[i].MoveAction();
		}
	}
	#endregion

	#region 移動ロジッククラス
	/// <summary>
	/// 移動チェッククラス
	/// </summary>
	[SerializeField]
	public class EnemyMoveCtrl
	{
		public System.Action MoveAction;

		public EnemyMoveCtrl( RectTransform _rect , RectTransform _shadow , int _move , float _startTime , float _intervalTime )
		{
			EnemyRect = _rect;
			ShadowRect = _shadow;
			MoveType = _move;
			MoveStartTime = _startTime;
			MoveIntervalSetTime = _intervalTime;
			IsInitMove = true;
			switch( MoveType )
			{
				case 0: { MoveAction = MoveDefault;	break; }
				case 1: { MoveAction = MoveFly;		break; }
			}
		}

		private void SetIntervalTime()
		{
			// The next step time is the stored base interval plus ±0.5 s of jitter, counted from
			// now. A base of 3.5 gives the next step 3.0 to 4.0 s later.
			MoveIntervalTime = MoveIntervalSetTime + Random.Range( -0.5f , 0.5f ) + Time.realtimeSinceStartup; 
		}

		public void SetInitDefault()
		{
			SetIntervalTime();
			while( true )
			{
				// Normalize leaves a near-zero vector at zero, so the draw repeats until it
				// produces a usable unit direction.
				MoveVector.x = Random.Range( -1f , 1f );
				MoveVector.y = Random.Range( -1f , 1f );
				MoveVector.Normalize();
				if( MoveVector == Vector2.zero ) { continue; }
				break;
			}
			MoveCount = 0;
			// The integer overload makes the speed a whole number from 5 to 9 units per step.
			MoveSpeed = Random.Range( 5 , 10 );
		}

		public void SetInitFly( float _max , float _min , float _vy , float _speed )
		{
			// The offsets become absolute bounds around the current y. At y 100 with an up offset
			// of 40 and a down offset of -40, MoveMax is 140 and MoveMin is 60.
			MoveMax = _max + EnemyRect.anchoredPosition.y;
			MoveMin = _min + EnemyRect.anchoredPosition.y;
			MoveVector = new Vector2( 0 , _vy );
			MoveSpeed = _speed;
			// Kept as the rest height, which MoveFly measures the shadow scale from.
			InitPosition = EnemyRect.anchoredPosition;
		}
		
		public int MoveType = -1;
		public float MoveStartTime = -1;

		public bool IsInitMove = false;

		/// <summary>
		/// 標準
		/// </summary>
		public void MoveDefault()
		{
			if( MoveIntervalTime > Time.realtimeSinceStartup ) { return; }

			SetIntervalTime();

			EnemyRect.anchoredPosition = new Vector2(
				EnemyRect.anchoredPosition.x + MoveVector.x * MoveSpeed,
				EnemyRect.anchoredPosition.y + MoveVector.y * MoveSpeed
			);
			ShadowRect.anchoredPosition = new Vector2(
				ShadowRect.anchoredPosition.x + MoveVector.x * MoveSpeed ,
				ShadowRect.anchoredPosition.y + MoveVector.y * MoveSpeed
			);

			// MoveCount alternates the steps. After an outward step the direction is reversed, so
			// the next step returns to the start point: (0.6, 0.8) at speed 5 moves by (3, 4) and
			// then by (-3, -4). After the return step, a new direction and speed are drawn.
			if( MoveCount == 0 ) 
			{ 
				MoveVector.x = -MoveVector.x;
				MoveVector.y = -MoveVector.y;
				MoveCount = 1;
			}
			else if( MoveCount == 1 )
			{
				while( true )
				{
					MoveVector.x = Random.Range( -1f , 1f );
					MoveVector.y = Random.Range( -1f , 1f );
					MoveVector.Normalize();
					if( MoveVector == Vector2.zero ) { continue; }
					break;
				}
				MoveCount = 0;
				MoveSpeed = Random.Range( 5 , 10 );
			}
		}

		/// <summary>
		/// 飛行
		/// </summary>
		public void MoveFly()
		{
			var m_y = EnemyRect.anchoredPosition.y;
			// The rect moves a fixed amount per frame, so the vertical speed depends on the frame
			// rate.
			var m_y2 = m_y + MoveVector.y * MoveSpeed;
			if( MoveVector.y > 0f )
			{
				// At a bound the position is clamped and the direction flipped, so the rect
				// bounces between MoveMin and MoveMax.
				if( m_y2 >= MoveMax ) 
				{
					m_y2 = MoveMax;
					MoveVector.y *= -1f;
				}
			}
			else if( MoveVector.y < 0f )
			{
				if( m_y2 < MoveMin ) 
				{
					m_y2 = MoveMin;
					MoveVector.y *= -1f;
				}
			}
			EnemyRect.anchoredPosition = new Vector2( EnemyRect.anchoredPosition.x , m_y2 );

			if( ShadowRect != null )
			{
				var m_scale = 0.002f * ( InitPosition.y - EnemyRect.anchoredPosition.y );	//	戻ってきた時に0になるように
				// The shadow shrinks as the enemy rises: 40 units above the rest height gives a
				// scale of 1 - 0.08 = 0.92. The X scale is negated, so the shadow stays mirrored
				// horizontally.
				ShadowRect.localScale = new Vector3(
					( 1f + m_scale ) * -1f ,
					( 1f + m_scale ) ,
					ShadowRect.localScale.z
				);
			}
		}

		private RectTransform EnemyRect;
		private RectTransform ShadowRect;
		private float MoveIntervalTime = -1f;
		private float MoveIntervalSetTime = -1f;
		private Vector2 MoveVector = Vector2.zero;
		private Vector2 InitPosition = Vector2.zero;
		private float MoveMax = -1f;
		private float MoveMin = -1f;
		private float MoveSpeed = -1f;
		private int MoveCount = -1;
	}
	#endregion

}
