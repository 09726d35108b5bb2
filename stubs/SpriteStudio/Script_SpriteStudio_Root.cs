// Stand-in for the SpriteStudio player's root component, Script_SpriteStudio_Root, as EffectManager.cs
// drives it. The art is blank: the root plays its animation's frames on the engine stand-in's clock
// (rate 1.0 = 60 frames a second of Time.deltaTime), hands each frame's user data to
// FunctionUserData, plays TimesPlay times (0: for ever) and, when the last frame has played, calls
// FunctionPlayEnd; when that answers false, the root's object is destroyed.
// The animation is read from Resources/Effects/<prefab>.frames.txt (the format is in
// Library_SpriteStudio.cs), the prefab being the root's object's name without "(Clone)": the object
// EffectManager makes from Resources.Load("Effects/<prefab>"). The data file can't be
// Effects/<prefab>.txt itself, for then Resources.Load would give that TextAsset, not a prefab.
using System;
using Library_SpriteStudio;
using UnityEngine;

public class Script_SpriteStudio_Root : MonoBehaviour
{
    /// <summary>Called when the play has ended: answer true to keep the object, false to have it destroyed.</summary>
    public delegate bool PlayEndHandler(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl);
    /// <summary>Called for each user data key a frame carries as the play passes over it.</summary>
    public delegate void UserDataHandler(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo,
        int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack);

    /// <summary>Where the animations are read from: DataFolder + prefab name + DataSuffix, a TextAsset under Resources.</summary>
    public const string DataFolder = "Effects/";
    public const string DataSuffix = ".frames";

    /// <summary>A number the game keeps with the root (EffectManager's slot); the root itself does not read it.</summary>
    public int ListIndex { get; set; }
    /// <summary>Hides the art (blank here): the value is kept; the play goes on hidden or not.</summary>
    public bool FlagHideForce { get; set; }
    /// <summary>False: the animation starts playing by itself at Start. True: it waits for AnimationPlay.</summary>
    public bool FlagAnimationStopInitial { get; set; }
    /// <summary>The animation's number, handed on with its user data (a data file holds one animation).</summary>
    public int IndexAnimation { get; set; }
    /// <summary>Kept: a play runs its frames forwards only (no effect plays them back).</summary>
    public bool FlagPingpong { get; set; }
    /// <summary>The speed a play starts at: 1.0 is 60 frames a second.</summary>
    public float RateSpeedInitial { get; set; } = 1f;
    /// <summary>How many times a play runs the animation; 0 runs it until the play is ended.</summary>
    public int TimesPlay { get; set; } = 1;
    /// <summary>Set true to end the play at the next frame (playing, stopped or not yet begun): no more user data, then FunctionPlayEnd.</summary>
    public bool StatusIsRequestPlayEnd { get; set; }
    public PlayEndHandler FunctionPlayEnd { get; set; }
    public UserDataHandler FunctionUserData { get; set; }

    // The play under way.
    private EffectData animation;      // read at the first play
    private int animationNo;
    private bool begun;          // a play has begun and has not ended
    private bool playing;        // it is advancing (false: stopped by AnimationStop)
    private bool fresh;          // its first frame has not been shown yet: the next Update does not advance
    private float rate;
    private float position;      // in frames since this run of the animation began
    private int nextStep;        // the first frame step of this run whose user data has not fired
    private int runsDone;

    /// <summary>Starts a play from the first frame or, when a play is stopped, goes on with it.</summary>
    public void AnimationPlay()
    {
        if (!begun)
        {
            animationNo = IndexAnimation;
            if (animation == null) animation = Load();
            rate = RateSpeedInitial;
            position = 0f;
            nextStep = 0;
            runsDone = 0;
            fresh = true;
            begun = true;
        }
        playing = true;
    }

    /// <summary>Stops the play where it is; AnimationPlay goes on from there.</summary>
    public void AnimationStop()
    {
        playing = false;
    }

    private void Start()
    {
        if (!FlagAnimationStopInitial && !begun) AnimationPlay();
    }

    private void Update()
    {
        if (StatusIsRequestPlayEnd)
        {
            StatusIsRequestPlayEnd = false;
            End();
            return;
        }
        if (!begun || !playing) return;
        if (fresh) fresh = false;
        else position += Time.deltaTime * 60f * rate;

        int length = animation.Frames;
        if (length <= 0) { End(); return; }
        while (true)
        {
            int last = Math.Min((int)Math.Floor(position), length - 1);
            while (nextStep <= last)
            {
                Fire(nextStep++);
                if (!begun) return;             // a user data handler ended the play
            }
            if (position < length) return;
            runsDone++;
            if (TimesPlay > 0 && runsDone >= TimesPlay) { End(); return; }
            position -= length;
            nextStep = 0;
        }
    }

    /// <summary>Hands the user data of one frame step to FunctionUserData.</summary>
    private void Fire(int step)
    {
        foreach (var key in animation.Keys.ToArray())
        {
            if (!begun) return;
            if (key.Frame != step) continue;
            FunctionUserData?.Invoke(this, key.Part, key.PartId, animationNo, step, key.Frame, key.Data, false);
        }
    }

    private void End()
    {
        begun = false;
        playing = false;
        var end = FunctionPlayEnd;
        if (end != null && !end(this, gameObject)) Destroy(gameObject);
    }

    private EffectData Load()
    {
        var prefab = gameObject.name;
        while (prefab.EndsWith("(Clone)")) prefab = prefab.Substring(0, prefab.Length - "(Clone)".Length).TrimEnd();
        var path = DataFolder + prefab + DataSuffix;
        var asset = Resources.Load<TextAsset>(path);
        if (asset != null) return EffectData.Parse("Resources/" + path + ".txt", asset.text);
        Debug.LogError("SpriteStudio: no animation data Resources/" + path + ".txt for " + gameObject.name + "; it plays no frames");
        return new EffectData { Frames = 0 };
    }
}
