/*
 * A Unity audio component that keeps one looping BGM channel and a pool of SE channels on its own
 * GameObject, and caches clips in two dictionaries. Clips are loaded from Resources under
 * Audio/BGM or Audio/SE when first used. When a cache reaches its limit, older entries are evicted
 * before the new one is added. PlayBgm either starts a track or, when another is playing, records
 * it as pending and fades the current one out. Update then moves the BGM volume each frame and
 * starts the pending track once the fade-out reaches zero. SEs play after a coroutine delay on the
 * first idle SE channel.
 */
using UnityEngine;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    // ミュート
    [Header("VolumeSettings"), Space, SerializeField, ContextMenuItem("Update", "SetBgmMute"), Tooltip("BGMのミュート設定です。\nプレイ中に変更した場合は、\n右クリックから Update を選択してください。")]
    private bool isBgmMute      = false;
    [SerializeField, ContextMenuItem("Update", "SetSeMute"), Tooltip("SEのミュート設定です。\nプレイ中に変更した場合は、\n右クリックから Update を選択してください。")]
    private bool isSeMute       = false;
    /// <summary> BGMのファイルパス </summary>
    private const string BGM_FILE_PATH = "Audio/BGM";
    /// <summary> SEのファイルパス </summary>
    private const string SE_FILE_PATH  = "Audio/SE";

    // フェードインフラグ
    private bool isFadeInNow = false;
    // フェードアウトフラグ
    private bool isFadeOutNow = false;
    
    // 音量（1が最大値で0が最小値）
    [Header("ChannelSettings"), Space, SerializeField, Range(1,20), Tooltip("同時に再生できるSEの数を設定してください。\nプレイ中の変更は反映されません。")]
    private int   seChannelCount    = 10;
    /// <summary>
    /// Target level for BGM fade-ins, and the level StopBgm and UpdateBgmVolume put back on the
    /// source.
    /// </summary>
    [SerializeField, Range(0f,1f), ContextMenuItem("Update", "UpdateBgmVolume"), Tooltip("BGMの音量を設定してください。\nプレイ中に変更した場合は、\n右クリックから Update を選択してください。")]
    private float bgmVolume         = 1f;
    [SerializeField, Range(0f,1f), ContextMenuItem("Update", "UpdateSeVolume"), Tooltip("SEの音量を設定してください。\nプレイ中に変更した場合は、\n右クリックから Update を選択してください。")]
    private float seVolume          = 1f;
    
    // フェードインアウトの設定
    [Header("FadeSettings"), Space, SerializeField, Tooltip("BGMのフェードインを有効にするかどうかの判定です。")]
    private bool isFadeIn             = true;
    [SerializeField, Range(0f,1f), Tooltip("BGMをフェードインさせる速度を設定してください。\n値が大きいほど早くフェードがかかります。")]
    private float fadeInSpeed         = 0.5f;
    [SerializeField, Tooltip("BGMのフェードアウトを有効にするかどうかの判定です。")]
    private bool isFadeOut            = true;
    /// <summary>
    /// Used when FadeOutBgm is called without a speed; PlayBgm uses fadeOutSpeedOld instead when it
    /// replaces a playing track.
    /// </summary>
    [SerializeField, Range(0f,1f), Tooltip("BGMをフェードアウトさせる速度を設定してください。\n値が大きいほど早くフェードがかかります。")]
    private float fadeOutSpeedNow     = 0.5f;
    [SerializeField, Range(0f,1f), Tooltip("新しいBGMを再生させる時、\n現在再生されているBGMがフェードアウトする速度を設定してください。\n値が大きいほど早くフェードがかかります。")]
    private float fadeOutSpeedOld     = 0.9f;

    // Audioの読み込み設定
    [Header("LoadSettings"), Space, SerializeField, Range(0, 100), Tooltip("BGMデータを同時に保持できる数です。\nデータを使用するタイミングでロードし、\n設定値以上のデータを使用しようとすると\n他のデータを破棄してロードします。\nスクリプト内の BGM_ALL_LOAD を無効にしないと、\nこの処理を使わずに全てのデータを保持します。")]
    private int loadBgmMaxCount   = 1;
    /// <summary>
    /// Cache limit enforced by DeleteSe: a single LoadSe keeps at most this many clips, and the
    /// array overload rejects arrays longer than it.
    /// </summary>
    [SerializeField, Range(0, 100), Tooltip("SEデータを同時に保持できる数です。\nデータを使用するタイミングでロードし、\n設定値以上のデータを使用しようとすると\n他のデータを破棄してロードします。\nスクリプト内の SE_ALL_LOAD を無効にしないと、\nこの処理を使わずに全てのデータを保持します。")]
    private int loadSeMaxCount    = 1;
    
    /* ゲッター・セッター */
    public int SeChannelCount
    {
        // Read only in Awake to size the SE pool, so later changes to the field do not add or
        // remove channels.
        get { return this.seChannelCount; }
    }
    public bool IsBgmMute
    {
        get { return this.isBgmMute; }
        // Unlike BgmVolume, this applies the change to the source at once.
        set
        {
            this.isBgmMute = value;
            this.SetBgmMute();
        }
    }
    private void SetBgmMute()
    {
        this.BgmSource.mute = this.IsBgmMute;
    }
    public float BgmVolume
    {
        get { return this.bgmVolume; }
        // Only stores the value; ChangeBgmVolume or UpdateBgmVolume must run before the source is
        // affected.
        set
        {
            this.bgmVolume = value;
        }
    }
    public bool IsSeMute
    {
        get { return this.isSeMute; }
        set
        {
            this.isSeMute = value;
            this.SetSeMute();
        }
    }
    private void SetSeMute()
    {
        foreach (AudioSource audioSource in this.SeSourceList)
        {
            audioSource.mute = this.IsSeMute;
        }
    }
    public float SeVolume
    {
        get { return this.seVolume; }
        set
        {
            this.seVolume = value;
        }
    }
    public bool IsFadeIn
    {
        get { return this.isFadeIn; }
        set { this.isFadeIn = value; }
    }
    public float FadeInSpeed
    {
        get { return this.fadeInSpeed; }
        set { this.fadeInSpeed = value; }
    }
    public bool IsFadeOut
    {
        get { return this.isFadeOut; }
        set { this.isFadeOut = value; }
    }
    public float FadeOutSpeedNow
    {
        get { return this.fadeOutSpeedNow; }
        set { this.fadeOutSpeedNow = value; }
    }
    public float FadeOutSpeedOld
    {
        get { return this.fadeOutSpeedOld; }
        set { this.fadeOutSpeedOld = value; }
    }
    public int LoadBgmMaxCount
    {
        get { return this.loadBgmMaxCount; }
        set { this.loadBgmMaxCount = value; }
    }
    public int LoadSeMaxCount
    {
        get { return this.loadSeMaxCount; }
        set { this.loadSeMaxCount = value; }
    }

    /// <summary>
    /// Set when a track starts from silence and cleared by StopBgm.
    /// </summary>
    public string NowBgmName { get; set; }
    /// <summary>
    /// Track waiting for the current fade-out to finish; PlayBgm clears it when a track starts from
    /// silence.
    /// </summary>
    private string NextBgmName { get; set; }
    public bool IsFadeInNow
    {
        get { return this.isFadeInNow; }
        set { this.isFadeInNow = value; }
    }
    public bool IsFadeOutNow
    {
        get { return this.isFadeOutNow; }
        set { this.isFadeOutNow = value; }
    }
    /// <summary>
    /// Speed of the running fade-in, also kept through a fade-out so that the next track uses it; a
    /// negative value makes PlayBgm fall back to FadeInSpeed.
    /// </summary>
    public float FadeInSpeedUse { get; set; }
    public float FadeOutSpeedUse { get; set; }

    public AudioSource BgmSource { get; set; }
    public List<AudioSource> SeSourceList { get; set; }

    /// <summary>
    /// Caches keyed by the name passed to LoadBgm/LoadSe; entries are removed only by the Delete
    /// and Reset methods.
    /// </summary>
    public Dictionary<string, KeepData> BgmDic { get; set; }
    public Dictionary<string, KeepData> SeDic { get; set; }
    
    /// <summary> 保持データ </summary>
    public class KeepData
    {
        //　インスタンスを初期化
        public KeepData(string _key, string _res)
        {
            this.Key = _key;
            this.ResName = _res;
            // The clip loads synchronously in the constructor, so the loading cost falls on
            // LoadBgm/LoadSe; Clip is null if nothing at that path is an AudioClip.
            this.Clip = Resources.Load(this.ResName) as AudioClip;
        }
        public string Key { get; set; }
        public string ResName { get; set; }
        public AudioClip Clip { get; set; }
    }

    //初期化
    private void Awake()
    {
        this.CheckInstance();

        this.gameObject.AddComponent<AudioListener>();

        // 使用分作る
        for (int i = 0; i < this.SeChannelCount + 1; i++)
        {
            // オーディオソースを作る
            this.gameObject.AddComponent<AudioSource>();
        }
        
        // The loop above added SeChannelCount + 1 sources, so with the default of 10 this gives
        // 11: element 0 becomes the looping BGM channel and the other 10 form the SE pool.
        AudioSource[] Source = Util.GetSafeComponents<AudioSource>(this.gameObject);
        this.SeSourceList = new List<AudioSource>();
        // 取得したオーディオソースの個数分設定
        for (int i = 0; i < Source.Length; ++i)
        {
            Source[i].playOnAwake = false;
            // 1個目は常にBGM音源
            if (i == 0)
            {
                Source[i].loop = true;
                this.BgmSource = Source[i];
                this.BgmSource.volume = this.BgmVolume;
            }
            else
            {
                this.SeSourceList.Add(Source[i]);
                Source[i].loop = false;
                Source[i].volume = this.SeVolume;
            }
        }
        // The mute settings are applied only here because both setters need BgmSource and
        // SeSourceList to exist.
        this.SetBgmMute();
        this.SetSeMute();


        this.BgmDic = new Dictionary<string,KeepData>();
        this.SeDic = new Dictionary<string,KeepData>();
    }

    // 毎フレーム更新
    private void Update()
    {
        // Example: with FadeInSpeedUse 0.5 and BgmVolume 1, the volume climbs from 0 to 1 in about
        // 2 seconds and is then clamped to exactly the target.
        if (this.IsFadeInNow)
        {
            this.BgmSource.volume += Time.deltaTime * this.FadeInSpeedUse;
            if (this.BgmSource.volume >= this.BgmVolume)
            {
                this.BgmSource.volume = this.BgmVolume;
                this.IsFadeInNow = false;
            }
        }

        if (this.IsFadeOutNow)
        {
            this.BgmSource.volume -= Time.deltaTime * this.FadeOutSpeedUse;
            // StopBgm also restores the volume to BgmVolume, so a pending track without a fade-in
            // starts at full level.
            if (this.BgmSource.volume <= 0)
            {
                this.StopBgm();
                this.IsFadeOutNow = false;
                if (!string.IsNullOrEmpty(this.NextBgmName))
                {
                    // FadeInSpeedUse is -1 when no speed was given, and PlayBgm then uses
                    // FadeInSpeed.
                    this.PlayBgm(this.NextBgmName, this.FadeInSpeedUse);
                }
            }
        }
    }


    /* ----------Pvivate----------*/
    //ディレイ再生
    private System.Collections.IEnumerator DelayPlaySe(string _seName, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        //ロード
        this.LoadSe(_seName);
        // 再生中でないオーディオソース探して
        foreach (AudioSource audioSource in this.SeSourceList)
        {
            // The first idle channel plays the clip; if all channels are busy, the SE is dropped.
            if (!audioSource.isPlaying)
            {
                // 再生中でないオーディオソース見つかったら再生してループくるくる
                audioSource.PlayOneShot(this.SeDic[_seName].Clip);
                break;
            }
        }
    }





    /* ----------Public----------*/
    public void ChangeBgmVolume(float _volume)
    {
        // ChangeBgmVolume stores the value and applies it; UpdateBgmVolume only pushes the stored
        // value, which is what the inspector context menu calls.
        this.BgmVolume = _volume;
        this.UpdateBgmVolume();
    }
    
    public void UpdateBgmVolume()
    {
        this.BgmSource.volume = this.BgmVolume;
    }

    public void ChangeSeVolume(float _volume)
    {
        this.SeVolume = _volume;
        this.UpdateSeVolume();
    }

    public void UpdateSeVolume()
    {
        foreach (AudioSource audioSource in this.SeSourceList)
        {
            audioSource.volume = this.SeVolume;
        }
    }

    public void ChangeVolume(float _bgmVolume, float _seVolume)
    {
        this.ChangeBgmVolume(_bgmVolume);
        this.ChangeSeVolume(_seVolume);
    }

    public void UpdateVolume()
    {
        this.UpdateBgmVolume();
        this.UpdateSeVolume();
    }

    /// <summary>
    /// When nothing is playing, the track is loaded and started, with an optional fade-in. When a
    /// track is playing and its clip name differs, the new name becomes pending and the current
    /// track fades out at fadeOutSpeed or FadeOutSpeedOld; a matching name does nothing. Negative
    /// speeds mean "use the inspector default".
    /// </summary>
    public void PlayBgm(string _bgmName, float _fadeInSpeed = -1f, float _fadeOutSpeed = -1f)
    {
        // "none" works as a sentinel meaning "no track".
        if (string.IsNullOrEmpty(_bgmName) || _bgmName.Equals("none")) return;

        // Bgmが停止している場合
        if (!this.BgmSource.isPlaying)
        {
            // 再生するBGMの名前を代入
            this.NowBgmName = _bgmName;
            // Starting from silence cancels any pending track.
            this.NextBgmName = string.Empty;
            // ロード
            this.LoadBgm(_bgmName);
            // クリップを取得する
            this.BgmSource.clip = this.BgmDic[_bgmName].Clip;
            // BGMのみループ設定
            if (_bgmName.IndexOf("bgm") >= 0)
            {
                // Only names containing "bgm" loop; any other name, such as a jingle's, plays
                // once.
                this.BgmSource.loop = true;
            } else {
                this.BgmSource.loop = false;
            }
            // 再生
            this.BgmSource.Play();
            // フェードイン再生
            bool isFade = false;
            // A fade-in speed of 0, passed or set as the default, skips the fade, as does IsFadeIn
            // being false.
            if (this.IsFadeIn)
            {
                // フェードインスピード格納
                if (_fadeInSpeed < 0) _fadeInSpeed = this.FadeInSpeed;

                // フェードするなら
                if (_fadeInSpeed > 0)
                {
                    // フェードをするように設定する
                    this.IsFadeInNow = true;
                    // Update raises the volume from 0 at this speed until it reaches BgmVolume.
                    this.FadeInSpeedUse = _fadeInSpeed;
                    
                    // ボリュームを初期化
                    this.BgmSource.volume = 0;

                    // フェードする
                    isFade = true;
                }
            }
            // フェードしないなら
            if (!isFade)
            {
                // Puts back the target level that an earlier fade may have left lowered.
                if (this.BgmSource.volume != this.BgmVolume) this.UpdateBgmVolume();
            }
        }
        else
        {
            // 再生しているBGMと同じでないなら
            if (this.BgmSource.clip.name != _bgmName)
            {
                // 新しい再生するBGMの名前を代入
                this.NextBgmName = _bgmName;

                // フェードアウトスピードを取得する
                if (_fadeOutSpeed < 0) _fadeOutSpeed = this.FadeOutSpeedOld;

                // フェードアウト再生
                this.FadeOutBgm(_fadeOutSpeed, _fadeInSpeed);
            }
        }
    }

    /// <summary>
    /// Fades the current track out at the given speed, or at FadeOutSpeedNow if negative; the
    /// fade-in speed is stored for whatever track is pending. With fades off or a speed of 0, it
    /// stops at once and plays the pending track straight away.
    /// </summary>
    public void FadeOutBgm(float _fadeOutSpeed = -1f, float _fadeInSpeed = -1f)
    {
        bool isFade = false;
        // フェードアウトするなら
        if (this.IsFadeOut)
        {
            if (_fadeOutSpeed < 0) _fadeOutSpeed = this.FadeOutSpeedNow;

            if (_fadeOutSpeed > 0)
            {
                // フェードをするように設定する
                this.IsFadeOutNow = true;
                // A fade-in still running would hold the volume up against the fade-out.
                this.IsFadeInNow = false;
                // Kept so that Update can pass it on to the pending track after the volume reaches
                // 0.
                this.FadeInSpeedUse = _fadeInSpeed;
                this.FadeOutSpeedUse = _fadeOutSpeed;
                
                // フェードする
                isFade = true;
            }
        }
        // フェードしないなら
        if (!isFade)
        {
            // 停止して
            this.StopBgm();
            // もし次再生するBGMがあるなら
            if (!string.IsNullOrEmpty(this.NextBgmName))
            {
                // 再生
                this.PlayBgm(this.NextBgmName, _fadeInSpeed, _fadeOutSpeed);
            }
        }
    }

    /// <summary>
    /// Restoring the volume after stopping means the next start has the normal level unless PlayBgm
    /// zeroes it for a fade-in.
    /// </summary>
    public void StopBgm()
    {
        // 再生しているBGM名をリセット
        this.NowBgmName = string.Empty;

        // 停止する
        this.BgmSource.Stop();
        // ボリュームを再設定
        this.UpdateBgmVolume();
    }



    /// <summary>
    /// BGMロードのデータ確保
    /// </summary>
    /// <param name="_bgmName">BGMの名前</param>
    public void LoadBgm(string _bgmName)
    {
        // 確保されているなら抜ける
        if (this.BgmDic.ContainsKey(_bgmName)) return;

        // 1つ削除し、新しいデータを保持する
        this.DeleteBgm();
        // The key is the bare name; the resource path is Audio/BGM/<name>.
        this.BgmDic.Add(_bgmName, new KeepData(_bgmName, BGM_FILE_PATH + "/" + _bgmName));
    }

    /// <summary>
    /// Preloads a batch, optionally after clearing the cache; a batch larger than LoadBgmMaxCount
    /// is refused with only a log message.
    /// </summary>
    public void LoadBgm(string[] _bgmNames, bool _isReset)
    {
        // 最大限界値を超過しているなら
        if (_bgmNames.Length > this.LoadBgmMaxCount)
        {
            // Nothing is loaded or evicted in this case.
            Debug.Log("BGMのロードできる上限を超えています");
            return;
        }
        
        // 全てのデータをリセットするなら
        if (_isReset)
        {
            // 全てのデータをリセットする
            this.ResetBgm();
        }

        // 引数で渡された分のデータを削除し、新しいデータを保持する
        this.DeleteBgm(_bgmNames.Length);
        // 引数で渡されたリストから内部でロードしていく
        for (int i = 0; i < _bgmNames.Length; ++i)
        {
            // A name already cached is loaded again in its place.
            this.BgmDic[_bgmNames[i]] = new KeepData(_bgmNames[i], BGM_FILE_PATH + "/" + _bgmNames[i]);
        }
    }

    /// <summary>
    /// BGMリセット
    /// </summary>
    public void ResetBgm()
    {
        // ResetBgm drops the cache entries; the playing source keeps its current clip.
        this.BgmDic.Clear();
    }

    /// <summary>
    /// Evicts just enough entries for _delCount new ones to fit: delCount = Count - LoadBgmMaxCount
    /// + _delCount. Example: limit 1, one cached, _delCount 1 → 1 removed; limit 3, one cached →
    /// -1, so nothing is removed. Entries are removed in the dictionary's enumeration order over a
    /// copied key list, because removing while enumerating the dictionary itself would throw.
    /// </summary>
    public void DeleteBgm(int _delCount = 1)
    {
        // 0以下の数を指定しているなら抜ける
        if (_delCount <= 0) return;

        // リストが空なら抜ける
        if (this.BgmDic.Count == 0) return;

        // 引数で渡されたカウントがリストの件数を超えているなら
        if (_delCount > this.BgmDic.Count)
        {
            // 全てのデータをリセットする
            this.ResetBgm();
            // Asking for more removals than there are entries clears the whole cache.
            return;
        }

        // 削除する件数を取得する
        int delCount = (this.BgmDic.Count - this.LoadBgmMaxCount) + _delCount;
        // 削除する件数がある場合
        if (delCount > 0)
        {
            // 削除した数
            int count = 0;
            // 最大数を超えているなら
            foreach (string key in new List<string>(this.BgmDic.Keys))
            {
                // キーで指定て削除
                this.BgmDic.Remove(key);

                // カウントを増やして
                count++;
                // 削除した数が削除数を超えているなら
                if (count >= delCount)
                {
                    // 削除処理を抜けて
                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// 指定時間後、再生中でないAudioSourceでSEを再生する。
    /// 全てのAudioSourceが再生中なら再生しない。
    /// </summary>
    /// <param name="_seName">再生するSE名</param>
    /// <param name="_delay">再生までの時間差</param>
    public void PlaySe(string _seName, float _delay = 0)
    {
        // "none" means "no sound", as in PlayBgm.
        if (_seName.Equals("none")) return;

        Debug.Log("PLAY_SE :" + _seName);

        // Each call keeps its own name until its delay ends.
        StartCoroutine(DelayPlaySe(_seName, _delay));
    }

    
    /// <summary>
    /// SEロードのデータを確保
    /// </summary>
    /// <param name="_seName">SE名</param>
    public void LoadSe(string _seName)
    {
        // 確保されているなら抜ける
        if (this.SeDic.ContainsKey(_seName)) return;

        // 1つ削除し、新しいデータを保持する
        this.DeleteSe();
        // Same scheme as LoadBgm, with the path Audio/SE/<name>.
        this.SeDic.Add(_seName, new KeepData(_seName, SE_FILE_PATH + "/" + _seName));
    }

    /// <summary>
    /// Mirrors the BGM array overload, using LoadSeMaxCount and the SE cache.
    /// </summary>
    public void LoadSe(string[] _seNames, bool _isReset)
    {
        // 最大限界値を超過しているなら
        if (_seNames.Length > this.LoadSeMaxCount)
        {
            Debug.Log("SEのロードできる上限を超えています");
            return;
        }
        
        // 全てのデータをリセットするなら
        if (_isReset)
        {
            // 全てのデータをリセットする
            this.ResetSe();
        }

        // 引数で渡された分のデータを削除し、新しいデータを保持する
        this.DeleteSe(_seNames.Length);
        // 引数で渡されたリストから内部でロードしていく
        for (int i = 0; i < _seNames.Length; ++i)
        {
            // The indexer replaces an entry that is already cached instead of throwing, as Add
            // would.
            this.SeDic[_seNames[i]] = new KeepData(_seNames[i], SE_FILE_PATH + "/" + _seNames[i]);
        }
    }

    /// <summary>
    /// SEリセット
    /// </summary>
    public void ResetSe()
    {
        this.SeDic.Clear();
    }

    /// <summary>
    /// Same eviction arithmetic as DeleteBgm, applied to SeDic and LoadSeMaxCount.
    /// </summary>
    public void DeleteSe(int _delCount = 1)
    {
        // 0以下の数を指定しているなら抜ける
        if (_delCount <= 0) return;

        // リストが空なら抜ける
        if (this.SeDic.Count == 0) return;

        // 引数で渡されたカウントがリストの件数を超えているなら
        if (_delCount > this.SeDic.Count)
        {
            // 全てのデータをリセットする
            this.ResetSe();
            return;
        }

        // 削除する件数を取得する
        int delCount = (this.SeDic.Count - this.LoadSeMaxCount) + _delCount;
        // 削除する件数がある場合
        if (delCount > 0)
        {
            // 削除した数
            int count = 0;
            // 最大数を超えているなら
            foreach (string key in new List<string>(this.SeDic.Keys))
            {
                // キーで指定て削除
                this.SeDic.Remove(key);

                // カウントを増やして
                count++;
                // 削除した数が削除数を超えているなら
                if (count >= delCount)
                {
                    // 削除処理を抜けて
                    break;
                }
            }
        }
    }
}
