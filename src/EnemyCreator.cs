/*
 * Spawns enemy images from a prefab under this object, one per call, sized from their sprite. It
 * reads the move speed, image, shadow offset and shadow scale for each enemy from columns of
 * OriginalGameData.enemyData. Each clone's shadow is moved to a shared parent, and each pair is
 * handed to EnemyMoveController on this object. CreateEnemyCount must set the total before the
 * first spawn, because spacing divides the layout width by it.
 */
using UnityEngine;
using UnityEngine.UI;
using UserLibrary;

public class EnemyCreator : MonoBehaviour
{
    private const string SHADOW_PATH        = "Shadow";

    private const int EC_PROP_MOVE_SPEED    = 28;
    private const int EC_PROP_IMAGE_ID      = 29;
    private const int EC_PROP_SHADOW_POS_Y  = 30;
    private const int EC_PROP_SHADOW_SIZE   = 31;
    /// <summary>
    /// Divisor applied to the enemyData shadow values, so a stored 500 becomes 0.5.
    /// </summary>
    private const float MAGNI_RATE          = 1000.0f;
    /// <summary>
    /// Layout width shared evenly among the enemies to set their horizontal spacing.
    /// </summary>
    private const float WIDTH_SIZE          = 1334.0f;

    [SerializeField] private GameObject enemyPrefab;
    [SerializeField] private Transform EnemyShadowParent;

    #region プロパティ

    public GameObject EnemyPrefab
    {
        get { return enemyPrefab; } 
        set { enemyPrefab = value;} 
    }

    public int CreateCount { get; set; }        // どれだけエネミーを生成したか
    public int MaxCreateCount { get; set; }     // 最大生成数
    public float MarginX_0 { get; set; }
    public float MarginX_1 { get; set; }

    #endregion

    private void Awake()
    {
        // MaxCreateCount is not reset here; it comes only from CreateEnemyCount.
        CreateCount = 0;
        MarginX_0 = 0.0f;
        MarginX_1 = 0.0f;
    }

    /// <summary>
    /// 生成する数を設定する.
    /// </summary>
    /// <param name="_count"></param>
    public void CreateEnemyCount( int _count )
    {
        MaxCreateCount = _count;
    }

    /// <summary>
    /// 次のエネミーを生成する.
    /// </summary>
    /// <param name="_enemyID"> 生成するエネミーのID </param>
    public bool CreateEnemyImage( int _enemyID, float _scale )
    {
        // シングルトン
        OriginalGameData gameData = SingletonMonoBehaviour<OriginalGameData>.Instance;


        // プレハブからInstantiate
        RectTransform clone = Instantiate( EnemyPrefab ).transform as RectTransform;

        // 生成する親を設定するのは忘れないように
        clone.SetParent( transform, false );

        // わかりやすいように名前に追加
        clone.name = CreateCount.ToString();

        // 生成したプレハブからImageを取得し、任意のスプライトに設定
        Sprite sprite = SingletonMonoBehaviour<OriginalTexture>.Instance.EnemySprite[gameData.enemyData[ _enemyID, EC_PROP_IMAGE_ID ]];
        clone.GetComponent<Image>().sprite = sprite;

        // サイズ調整
        clone.sizeDelta = new Vector2( sprite.rect.width * _scale, sprite.rect.height * _scale );

        // 影の調整
        RectTransform cloneChild = clone.transform.Find( SHADOW_PATH ).transform as RectTransform;
        // Shadow offset and height scale come from integer table values divided by MAGNI_RATE. For
        // example, 500 halves the shadow's height relative to the enemy.
        cloneChild.anchoredPosition = new Vector2( cloneChild.anchoredPosition.x, gameData.enemyData[ _enemyID, EC_PROP_SHADOW_POS_Y ] / MAGNI_RATE );
        cloneChild.GetComponent<Image>().sprite = sprite;
        cloneChild.sizeDelta = new Vector2( sprite.rect.width * _scale, sprite.rect.height * _scale * ( gameData.enemyData[ _enemyID, EC_PROP_SHADOW_SIZE ] / MAGNI_RATE ) );

        // 生成位置を変える
        clone.anchoredPosition = GetEnemyPos( CreateCount, clone.anchoredPosition );

        // worldPositionStays is true, so the shadow keeps its on-screen place under the enemy
        // after moving to the shared shadow parent.
        cloneChild.SetParent( EnemyShadowParent, true );

        gameObject.GetComponent<EnemyMoveController>().AddList( clone, cloneChild, gameData.enemyData[ _enemyID, EC_PROP_MOVE_SPEED ] );

        // カウントを1足す
        ++CreateCount;

        return true;
    }

    /// <summary>
    /// エネミーの位置を取得する.
    /// </summary>
    /// <param name="_count"></param>
    /// <param name="_vec"></param>
    /// <returns></returns>
    private Vector2 GetEnemyPos( int _count, Vector2 _vec )
    {
        // Example: 4 enemies gives 1334 / 4 = 333.5 spacing.
        float POS_CORRECT   = ( WIDTH_SIZE / MaxCreateCount );      // エネミーが被らないための補正値

        if( _count == 0 )
        {
            // With an even count the whole container shifts left by half a space, which keeps the
            // row centred. For 4 enemies the offsets 0, +333.5, -333.5 and +667 land at -166.75,
            // +166.75, -500.25 and +500.25.
            if( ( MaxCreateCount % 2 ) == 0 )
            {
                RectTransform myRect = (transform as RectTransform);
                myRect.anchoredPosition = new Vector2( myRect.anchoredPosition.x - ( POS_CORRECT * 0.5f ), myRect.anchoredPosition.y );
            }
        }
        else if( ( _count % 2 ) == 1 )
        {
            // Odd indices go right and even indices go left, alternating outward: index 1 gives +1
            // space, 2 gives -1, 3 gives +2 and 4 gives -2.
            int tmp = ( _count / 2 ) + 1;
            _vec.x += ( POS_CORRECT * tmp );
        }
        else
        {
            int tmp = _count / 2;
            _vec.x -= ( POS_CORRECT * tmp );
        }
        return _vec;
    }

}
