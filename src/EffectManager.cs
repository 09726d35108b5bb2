/*
 * Pools view objects that each hold one SpriteStudio effect prefab, and drives play, pause and end
 * through per-slot flags. CreateEffectDataList reads an effect's row from OriginalGameData and
 * passes it to CreateEffect. CreateEffect reuses the first slot with IsView false, or instantiates
 * a new one from EffectView, then loads the prefab under it and leaves it stopped and hidden with
 * IsWaiting set. PlayWaitingAnimetion or PlayWaitingAllAnimetion later shows and plays it, after
 * DelayFrame frames when that is above zero. PlayEnd frees the slot when the animation ends, and
 * GetUserData acts on keyframe user data. Until Start has run, CreateEffect returns -1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Library_SpriteStudio;
using UserLibrary;
using DataListDataHeader;

/// <summary>
/// The slot index returned by CreateEffect is the handle callers pass back to PlayWaitingAnimetion,
/// PauseOn, PauseOff and RequestDestory.
/// </summary>
public class EffectManager : SingletonMonoBehaviour<EffectManager>
{
    #region 定数,定義
    /// <summary>
    /// Resources path prefix; the prefab is loaded from "Effects/" plus the effStr name.
    /// </summary>
    private const string EFF_PREFAB_PATH = "Effects/";
    /// <summary>
    /// Start looks up child objects named with this prefix plus the list index, such as View_0 and
    /// View_1.
    /// </summary>
    private const string VIEW_OBJECT_PATH = "View_";

    /// <summary>
    /// User data kinds, parsed from the keyframe's text in GetUserData; the keyframe's number is
    /// the parameter for the kind.
    /// </summary>
    private const int USER_DATA_KIND_SE = 0;
    private const int USER_DATA_KIND_DAMAGE = 1;
    private const int USER_DATA_KIND_SHAKE = 2;
    private const int USER_DATA_KIND_FLASH = 3;
    private const int USER_DATA_KIND_EVENT_WAIT = 4;
    #endregion


    #region 変数
    [SerializeField]
    private GameObject effectView;                          // 生成したプレハブを入れておく親オブジェクト
    /// <summary>
    /// Indexed by the value CreateEffect returns. This class only appends to it during play and
    /// empties it only in DataClear, so an index stays valid until DataClear.
    /// </summary>
    [SerializeField]
    private List<EffectViewClass> viewList = new List<EffectViewClass>();

    /// <summary>
    /// CreateEffect multiplies this by _delayCount; for example, 3 frames × 2 gives 6 frames before
    /// play.
    /// </summary>
    [Header("----- Multi -----")]
    [SerializeField]
    private int mutilPlayDelayFrame;                        // マルチヒット時のタイムラグ

    /// <summary>
    /// CreateEffect multiplies this by _comboCount and adds the result to the multi-hit delay.
    /// </summary>
    [Header("----- Combo -----")]
    [SerializeField]
    private int comboDelayFrame;                            // コンボ表示時のタイムラグ
    /// <summary>
    /// Each axis gets its own random offset in this range, but only when _comboCount is above 0.
    /// </summary>
    [SerializeField]
    private float comboRndPosMin = -1.0f;                   // コンボ重なり防止(振れ幅Min)
    [SerializeField]
    private float comboRndPosMax = 1.0f;                    // コンボ重なり防止(振れ幅Max)

    /// <summary>
    /// Battle effects use BattlePositionZ alone. Field effects use FieldPositionZ plus
    /// ViewLayerList[_viewLayer], so with two entries a layer outside 0..1 throws.
    /// </summary>
    [Header("----- View Layer -----")]
    [SerializeField]
    private float BattlePositionZ;                          // エフェクト再生位置(バトル時)
    [SerializeField]
    private float FieldPositionZ = -0.5f;                   // エフェクト再生位置(フィールド時)
    [SerializeField]
    private float[] ViewLayerList = new float[2];            // エフェクトレイヤー

    /// <summary>
    /// EffectShakeTime is passed to Util.MultiShakeProc and EffectFlashTime to FlashSet in
    /// GetUserData.
    /// </summary>
    [Header("----- User Data -----")]
    [SerializeField]
    private float EffectShakeTime = 0.5f;                   // バトル背景・敵のシェイク時間
    [SerializeField]
    private float EffectFlashTime = 0.5f;                   // 全体描画のフラッシュ時間
    #endregion


    #region プロパティ
    public GameObject EffectView                            // 生成したプレハブを入れておく親オブジェクト
    {
        get { return effectView; }
        set { effectView = value; }
    }

    public List<EffectViewClass> ViewList
    {
        get { return viewList; }
        set { viewList = value; }
    }
    
    public int MutiPlayDelayFrame                           // マルチヒット時のタイムラグ
    {
        get { return mutilPlayDelayFrame; }
        set { mutilPlayDelayFrame = value; }
    }

    public int ComboDelayFrame                              // コンボ表示時のタイムラグ
    {
        get { return comboDelayFrame; }
        set { comboDelayFrame = value; }
    }

    public float ComboRndPosMin                             // コンボ重なり防止(振れ幅Min)
    {
        get { return comboRndPosMin; }
        set { comboRndPosMin = value; }
    }

    public float ComboRndPosMax                             // コンボ重なり防止(振れ幅Max)
    {
        get { return comboRndPosMax; }
        set { comboRndPosMax = value; }
    }

    /// <summary>
    /// False from Awake until Start fills the view objects. DataClear, CreateEffect,
    /// PlayWaitingAllAnimetion and the all-slot PauseOn and PauseOff return early while it is
    /// false.
    /// </summary>
    private bool IsListCreate { get; set; }
    #endregion


    /// <summary>
    /// Per-slot state: IsView marks the slot in use, IsWaiting marks an effect created but not yet
    /// played, IsPause marks a stopped effect, IsBattle chooses which user data kinds act, and
    /// PlayEnd or event-wait user data clears IsEventWait.
    /// </summary>
    [Serializable]
    public class EffectViewClass
    {
        [SerializeField]
        private GameObject viewObject;
        [SerializeField]
        private bool isView;
        [SerializeField]
        private bool isWaiting;
        [SerializeField]
        private int delayFrame;
        public bool IsPause;
        [SerializeField]
        public bool IsBattle = true;
        public bool IsEventWait = true;

        //コンストラクタ
        public EffectViewClass(GameObject _obj, bool _isView = false, bool _isWait = false, int _delay = 0, bool _isBattle = true)
        {
            // New slots from CreateEffect pass only the object, so they start not in use with no
            // delay; CreateEffect sets the remaining fields right after.
            ViewObject = _obj;
            IsView = _isView;
            IsWaiting = _isWait;
            DelayFrame = _delay;
            IsBattle = _isBattle;
            IsEventWait = true;
            IsPause = false;
        }

        public GameObject ViewObject
        {
            get { return viewObject; }
            set { viewObject = value; }
        }

        public bool IsView
        {
            get { return isView; }
            set { isView = value; }
        }

        public bool IsWaiting
        {
            get { return isWaiting; }
            set { isWaiting = value; }
        }

        public int DelayFrame
        {
            get { return delayFrame; }
            set { delayFrame = value; }
        }
    }


    #region 関数
    private void Awake()
    {
        CheckInstance();

        // CreateEffect returns -1 until Start sets this.
        IsListCreate = false;
    }


    /* ************************************************************
      名前：Start
      問題：最初は子オブジェクトの名前から取得する
    *************************************************************** */
    private void Start()
    {
        // Slots set up in the inspector with no object take the child View_ plus their index.
        // transform.Find returns null for a missing child, and .gameObject then throws, so each
        // such slot needs its child.
        if (IsListCreate == false)
        {
            int l_count = ViewList.Count;
            for (int i = 0; i < l_count; i++)
            {
                if (ViewList[i].ViewObject == null)
                {
                    ViewList[i].ViewObject = transform.Find(VIEW_OBJECT_PATH + i).gameObject;
                }
            }
            IsListCreate = true;
        }
    }


    /// <summary>
    /// Destroys each slot's view object, which in Unity also destroys the effect prefabs parented
    /// under it, then empties the list. IsListCreate stays true, so later CreateEffect calls build
    /// new slots from EffectView.
    /// </summary>
    public void DataClear()
    {
        if (IsListCreate == false) { return; }

        int l_viewCount = ViewList.Count;
        
        for(int i = l_viewCount - 1; i >= 0; i--)
        {
            Destroy(ViewList[i].ViewObject);
        }
        ViewList.Clear();
    }


    /// <summary>
    /// Scale is EFF_SCALE / 1000 in battle or EFF_SCALE_MAP / 10000 on the field, so 1500 gives 1.5
    /// or 0.15. EFF_VIEW_LEVEL × 0.0001 becomes the extra z, so 25 gives 0.0025. Returns
    /// CreateEffect's slot index, or -1.
    /// </summary>
    public int CreateEffectDataList(int _id, Vector2 _pos, bool _isLoop, int _delayCount, int _comboCount, bool _isBattle = true, bool _isLost = true)
    {
        OriginalGameData l_data = SingletonMonoBehaviour<OriginalGameData>.Instance;
        return CreateEffect(l_data.effStr[_id, DLDH.EFF_STR_PREFAB], l_data.effData[_id, DLDH.EFF_AC_ID],
            l_data.effData[_id, DLDH.EFF_SPPED], _isBattle ? l_data.effData[_id, DLDH.EFF_SCALE] / 1000f :
            l_data.effData[_id, DLDH.EFF_SCALE_MAP] / 10000f, _pos, _isLoop, _delayCount, _comboCount, _isBattle, _isLost,
            l_data.effData[_id, DLDH.EFF_VIEW_LAYER], l_data.effData[_id, DLDH.EFF_VIEW_LEVEL] * 0.0001f);
    }


    /// <summary>
    /// _speed is a percentage. _delayCount and _comboCount set the start delay. _viewLayer and
    /// _addZ only affect z. Returns the slot index, or -1 before Start.
    /// </summary>
    public int CreateEffect(string _prefab, int _actionID, int _speed, float _scale, Vector2 _pos, bool _isLoop, int _delayCount, int _comboCount, 
                            bool _isBattle = true, bool _isLost = true, int _viewLayer = 0, float _addZ = 0)
    {
        if (IsListCreate == false) { return -1; }

        int l_idx = -1;
        int l_listCount = ViewList.Count;

        // 再生フラグがfalseになっているオブジェクトを探す
        for (int i = 0; i < l_listCount; i++)
        {
            // Takes the first free slot, so indices of released slots are reused before the list
            // grows.
            if(ViewList[i].IsView == false)
            {
                l_idx = i;
                break;
            }
        }

        // 空いているオブジェクトが無ければ
        if (l_idx == -1)
        {
            //親オブジェクトを新規に生成して、最後に追加する
            var l_obj = Instantiate(EffectView);
            // worldPositionStays false keeps the template's local transform under this manager.
            l_obj.transform.SetParent(transform, false);
            ViewList.Add(new EffectViewClass(l_obj));
            l_idx = ViewList.Count - 1;
        }

        //再生フラグを反転
        ViewList[l_idx].IsView = true;

        //エフェクトプレハブを生成して、親の子供にする
        GameObject l_prefab = (GameObject)Instantiate(Resources.Load(EFF_PREFAB_PATH + _prefab));
        // The prefab becomes a child of the slot, so the scale and position set below on the slot
        // apply to it, and the other methods find it with GetComponentInChildren.
        l_prefab.transform.SetParent(ViewList[l_idx].ViewObject.transform, false);

        //アニメーション設定
        Script_SpriteStudio_Root l_script = l_prefab.GetComponent<Script_SpriteStudio_Root>();
        // PlayEnd and GetUserData use this index to find the slot again from the callback.
        l_script.ListIndex = l_idx;                //エフェクト再生中に参照するのに必要
        l_script.FlagHideForce = true;             //非表示状態から再生
        l_script.FlagAnimationStopInitial = true;  //アニメ停止状態から再生
        l_script.IndexAnimation = _actionID;
        l_script.FlagPingpong = false;
        // For example, 150 gives a rate of 1.5.
        l_script.RateSpeedInitial = _speed / 100.0f;
        // The debug speed multiplier applies to battle effects only.
        if (_isBattle == true
            && SingletonMonoBehaviour<DebugController>.Instance.IsDebugBattleSpeedEffect)
        {
            l_script.RateSpeedInitial *= SingletonMonoBehaviour<DebugController>.Instance.DebugBattleSpeed;
        }
        // Looping effects get 0 and one-shot effects 1; a loop runs until RequestDestory.
        l_script.TimesPlay = _isLoop ? 0 : 1;
        // Only x and y take the scale; the slot keeps its own z scale.
        ViewList[l_idx].ViewObject.transform.localScale = new Vector3(_scale, _scale, ViewList[l_idx].ViewObject.transform.localScale.z);

        //アニメーション終了時
        if (_isLost)
        {
            // Without the callback, IsView stays true when the animation ends, so the slot is not
            // reused until RequestDestory installs PlayEnd.
            l_script.FunctionPlayEnd = PlayEnd;
        }
        else
        {
            l_script.FunctionPlayEnd = null;
        }

        // Set for every effect, so keyframe user data acts whether or not the effect frees its
        // slot.
        l_script.FunctionUserData = GetUserData;
        
        //コンボが1回以上ある場合
        if (_comboCount > 0)
        {
            // For example, with the default range -1..1, (2, 3) may become (2.4, 2.7).
            _pos.x += UnityEngine.Random.Range(ComboRndPosMin, ComboRndPosMax);                  // コンボ重なり防止
            _pos.y += UnityEngine.Random.Range(ComboRndPosMin, ComboRndPosMax);                  // コンボ重なり防止
        }

        // For example, a field effect with FieldPositionZ -0.5, layer value 0.1 and _addZ 0.0025
        // gets z = -0.3975.
        float l_pos = _isBattle ? BattlePositionZ : FieldPositionZ;
        if(_isBattle == false)
        {
            l_pos += ViewLayerList[_viewLayer];
        }

        ViewList[l_idx].ViewObject.transform.localPosition = new Vector3(_pos.x, _pos.y, l_pos + _addZ);
        // For example, MutiPlayDelayFrame 3 with _delayCount 2 gives 6, and ComboDelayFrame 5 with
        // _comboCount 1 adds 5, for 11 frames.
        ViewList[l_idx].DelayFrame = _delayCount * MutiPlayDelayFrame;         //マルチエフェクトのタイムラグを設定
        ViewList[l_idx].DelayFrame += _comboCount * ComboDelayFrame;            //コンボ表示エフェクトのタイムラグを設定
        ViewList[l_idx].IsBattle = _isBattle;

        // Together with FlagHideForce and FlagAnimationStopInitial above, play followed at once by
        // stop leaves the animation set up but hidden and still. PlayWaiting* starts it later.
        l_script.AnimationPlay();
        l_script.AnimationStop();
        // PauseOn and PauseOff skip waiting slots, and PlayWaiting* only starts slots with this
        // flag set.
        ViewList[l_idx].IsWaiting = true;

        // A reused slot may still hold its last effect's values, so both flags are reset here.
        ViewList[l_idx].IsEventWait = true;
        ViewList[l_idx].IsPause = false;
        return l_idx;
    }


    /* ************************************************************
      名前：PlayWaitingAnimetion
      問題：待機状態のアニメーションを再生する
    *************************************************************** */
    public void PlayWaitingAnimetion(int _index)
    {
        // The flag is cleared before playing, so a second call does not start a second play or
        // coroutine.
        if (ViewList[_index].IsWaiting)
        {
            ViewList[_index].IsWaiting = false;
            var l_script = ViewList[_index].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();

            //再生前にタイムラグがあるかどうかで処理を分岐
            if (ViewList[_index].DelayFrame > 0)
            {
                // The delayed branch unhides and plays after DelayFrame frames. l_script is the
                // prefab found now, at call time.
                StartCoroutine(Util.DelayMethodFrame(ViewList[_index].DelayFrame, () =>
                {
                    l_script.FlagHideForce = false;
                    l_script.AnimationPlay();
                }));
            }
            else
            {
                l_script.FlagHideForce = false;
                l_script.AnimationPlay();
            }
        }
    }


    /* ************************************************************
      名前：PlayWaitingAllAnimetion
      問題：待機状態のアニメーションを全て再生する
    *************************************************************** */
    public void PlayWaitingAllAnimetion()
    {
        // Repeats PlayWaitingAnimetion for each slot with IsWaiting set; other slots are left as
        // they are.
        if (IsListCreate == false) { return; }

        int l_viewCount = ViewList.Count;

        for (int i = 0; i < l_viewCount; i++)
        {
            if (ViewList[i].IsWaiting)
            {
                ViewList[i].IsWaiting = false;
                var l_script = ViewList[i].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();

                //再生前にタイムラグがあるかどうかで処理を分岐
                if (ViewList[i].DelayFrame > 0)
                {
                    // l_script is declared inside the loop, so each delayed action plays its own
                    // slot's prefab, not the last one found.
                    StartCoroutine(Util.DelayMethodFrame(ViewList[i].DelayFrame, () =>
                    {
                        l_script.FlagHideForce = false;
                        l_script.AnimationPlay();
                    }));
                }
                else
                {
                    l_script.FlagHideForce = false;
                    l_script.AnimationPlay();
                }
            }
        }
    }


    /* ************************************************************
      名前：PauseOn
      問題：再生中のアニメーションを全て一時停止する
    *************************************************************** */
    public void PauseOn()
    {
        // Calls PauseOn for each slot; the per-slot guard skips the slots that are not playing.
        if (IsListCreate == false) { return; }

        int l_viewCount = ViewList.Count;

        for (int i = 0; i < l_viewCount; i++)
        {
            PauseOn(i);
        }
    }

    /// <summary>
    /// Only slots that are in use, already started and not yet paused are hidden and stopped, so
    /// calling it twice has no extra effect.
    /// </summary>
    public void PauseOn(int _index)
    {
        // エフェクトが実行前状態・一時停止状態なら何もしない
        if (ViewList[_index].IsWaiting || ViewList[_index].IsPause || ViewList[_index].IsView == false) { return; }

        ViewList[_index].IsPause = true;
        var l_script = ViewList[_index].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();
        l_script.FlagHideForce = true;
        l_script.AnimationStop();
    }


    /* ************************************************************
      名前：PauseOff
      問題：一時停止中のアニメーションを全て再開する
    *************************************************************** */
    public void PauseOff()
    {
        if (IsListCreate == false) { return; }

        int l_viewCount = ViewList.Count;

        for (int i = 0; i < l_viewCount; i++)
        {
            PauseOff(i);
        }
    }

    /// <summary>
    /// The reverse of PauseOn: only paused, started and in-use slots are unhidden and played again.
    /// </summary>
    public void PauseOff(int _index)
    {
        // エフェクトが実行前状態・一時停止していない状態なら何もしない
        if (ViewList[_index].IsWaiting || ViewList[_index].IsPause == false || ViewList[_index].IsView == false) { return; }

        ViewList[_index].IsPause = false;
        var l_script = ViewList[_index].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();
        l_script.FlagHideForce = false;
        l_script.AnimationPlay();
    }


    /* ************************************************************
      名前：RequestDestory
      問題：（ループ時）アニメーションを再生完了まで進める
    *************************************************************** */
    public void RequestDestory(int _index)
    {
        // Indices past the end are ignored; for example, with 3 slots, index 3 returns here.
        if (ViewList.Count - 1 < _index) { return; }

        // エフェクトが再生中でも待機中でもなければ何もしない
        if (ViewList[_index].IsView == false
            && ViewList[_index].IsWaiting == false)
        {
            return;
        }

        var l_script = ViewList[_index].ViewObject.GetComponentInChildren<Script_SpriteStudio_Root>();
        // Clearing IsWaiting stops a later PlayWaiting call from starting this effect.
        ViewList[_index].IsWaiting = false;
        l_script.StatusIsRequestPlayEnd = true;         // 再生完了まで処理を進める
        l_script.FlagHideForce = true;                  // エフェクトを表示しない
        // Effects made with _isLost false have no end callback. Installing PlayEnd here lets
        // IsView clear when play finishes, so the slot goes back to the pool.
        if (l_script.FunctionPlayEnd == null)
        {
            l_script.FunctionPlayEnd = PlayEnd;         // フラグを下す処理を呼び出す
        }
    }


    /* ************************************************************
      名前：PlayEnd
      問題：プレイが終わった段階でクラスに通知
    *************************************************************** */
    private bool PlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
    {
        // Freeing the slot here is what lets CreateEffect pick it again; IsEventWait is also
        // cleared, in case no event-wait user data came first.
        ViewList[InstanceRoot.ListIndex].IsView = false;
        ViewList[InstanceRoot.ListIndex].IsEventWait = false;
        return false;
    }


    private void GetUserData(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack)
    {
        // Damage and shake act only for battle slots; SE, flash and event-wait act in both modes.
        bool l_isBattle = ViewList[InstanceRoot.ListIndex].IsBattle;
        int l_kind = 0;
        int l_num = 0;

        // Convert.ToInt32 throws on text that is not an integer. Data with no text leaves the kind
        // at 0, which is the SE kind.
        if (Data.IsText) { l_kind = Convert.ToInt32(Data.Text); }
        // The cast drops any fraction, so 2.9 becomes 2.
        if (Data.IsNumber) { l_num = (int)Data.Number; }

        switch (l_kind)
        {
            case USER_DATA_KIND_SE:
                // The number is used as an AUDIO.eSeName value.
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySe(((AUDIO.eSeName)l_num).GetName());
                break;
            case USER_DATA_KIND_DAMAGE:
                if (l_isBattle)
                {
                    SingletonMonoBehaviour<SceneManager>.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle).ViewDamageNumber();
                }
                break;
            case USER_DATA_KIND_SHAKE:
                if (l_isBattle)
                {
                    var l_uiManager = SingletonMonoBehaviour<UIManager>.Instance;
                    var m_bgRect = l_uiManager.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_BackGround, "BackImage");
                    var m_enemyRect = l_uiManager.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_EnemyParent, "EnemyImage");
                    var m_enemyShadow = l_uiManager.GetUIChild<RectTransform>(UserUI.eUIKind.Canvas_Battle_EnemyParent, "EnemyShadow");
                    // Starts from the current anchored positions of the background, the enemy
                    // image and the enemy shadow. Each action writes back to the rect at the same
                    // place in that array, and l_num is passed through as the first argument.
                    StartCoroutine(Util.MultiShakeProc(l_num, EffectShakeTime, new Vector2[]{ m_bgRect.anchoredPosition, m_enemyRect.anchoredPosition, m_enemyShadow.anchoredPosition },
                        new Action<float, float>[] { (_x, _y) =>
                        {
                            m_bgRect.anchoredPosition = new Vector2(_x, _y);
                        },
                        (_x, _y) =>
                        {
                            m_enemyRect.anchoredPosition = new Vector2(_x, _y);
                        },
                        (_x, _y) =>
                        {
                            m_enemyShadow.anchoredPosition = new Vector2(_x, _y);
                        }}));
                }
                break;
            case USER_DATA_KIND_FLASH:
                // The number packs RGB as 0xRRGGBB; each byte is scaled to Color's 0 to 1, so for
                // example 0xFF0000 gives Color(1, 0, 0).
                SingletonMonoBehaviour<GEvent>.Instance.FlashSet(new Color(((l_num >> 16) & 0xff) / 255f, ((l_num >> 8) & 0xff) / 255f, (l_num & 0xff) / 255f), default(Color), EffectFlashTime, true);
                break;
            // Clears IsEventWait at this keyframe, before the animation ends, where PlayEnd would
            // clear it.
            case USER_DATA_KIND_EVENT_WAIT:
                // フラグ解除
                ViewList[InstanceRoot.ListIndex].IsEventWait = false;
                break;
            // Unknown kinds are ignored.
            default:
                break;
        }
    }
    #endregion
}
