/*
 * Plays background music and sound effects through two AudioSource components on this GameObject.
 * The play methods are static, so any script can call them without a reference. Awake caches both
 * sources and loads every clip from Resources into two static lists. The order of those lists must
 * match the BGM and SE enums, because each play method indexes its list by casting an enum member
 * to int. BGM methods swap the clip on the music source and restart it, so only one track plays at
 * a time, while SE methods use PlayOneShot so effects can overlap. Every play method depends on
 * Awake having already run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SE, BGM再生
/// </summary>
public sealed class Audio : MonoBehaviour
{
    #region private変数
    // BGMの再生リストのパス
    private const string AUDIO_BGM = "Audio/BGM/";
    // SEの再生リストのパス
    private const string AUDIO_SE = "Audio/SE/";

    // BGMのあるリスト要素数
    private const string BGM_TITLE = "Title";
    private const string BGM_MENU = "Menu";
    private const string BGM_PLAY1 = "Play1";
    private const string BGM_PLAY2 = "Play2";
    private const string BGM_PLAY3 = "Play3";

    // SEのあるリスト要素数
    private const string SE_DECISION = "Decision";
    private const string SE_PICK = "Pick";
    private const string SE_PUT = "Put";
    private const string SE_DESTROY = "Destroy";
    private const string SE_CLEAR = "Clear";
    private const string SE_MOVE = "Move";
    private const string SE_EXPLOSION = "Explosion";
    private const string SE_KIRA = "Kira";
    private const string SE_STAGE_CLEAR = "StageClear";

    // BGMのリスト変数
    static List<AudioClip> mBGMClips = new List<AudioClip>();
    // SEのリスト変数
    static List<AudioClip> mSEClips = new List<AudioClip>();
    #endregion

    #region オーディオソース
    //音楽を再生するコンポーネント
    private static AudioSource mBGMAudioSource = null;
    /// <summary>
    /// Both sources are static so the static play methods can reach them. They stay null until
    /// Awake assigns them, so calling any play method earlier throws a NullReferenceException.
    /// </summary>
    private static AudioSource mSEAudioSource = null;
    //オーディオソースをここに仕込む。
    private AudioSource[] audioSources;
    #endregion

    // BGMリストと要素数
    enum BGM
    {
        /// <summary>
        /// Each member's integer value is its index into mBGMClips. Adding or reordering a member
        /// means moving the matching Add call in Awake; for example, Play2 is 3 and selects the
        /// fourth clip loaded.
        /// </summary>
        Title,
        Menu,
        Play1,
        Play2,
        Play3,
    };
    // SEリストと要素数
    enum SE
    {
        /// <summary>
        /// Uses the same index contract as BGM, against mSEClips. KIRA is 7 and selects the eighth
        /// clip added, the one loaded from the Kira path.
        /// </summary>
        Decision,
        Pick,
        Put,
        Destroy,
        Clear,
        Move,
        Explosion,
        KIRA,
        StageClear,
    };

    void Awake()
    {
        // 登録しているオーディオソース二つを、予め配列にずずずーーいいっと。
        // 1個目がBGM、2個目がSE用オーディオソースとする。
        audioSources = GetComponents<AudioSource>();
        // The GameObject needs at least two AudioSource components, or this indexing throws.
        // GetComponents returns them in the order they sit on the object, and that order decides
        // which source plays music and which plays effects.
        mBGMAudioSource = audioSources[0];
        mSEAudioSource = audioSources[1];

        // BGMのリストを生成
        mBGMClips.Add((AudioClip)Resources.Load(AUDIO_BGM + BGM_TITLE));
        // The order of these calls fixes each clip's index. Resources.Load returns null for a
        // missing asset, and that null is stored without any error, so a wrong path is not
        // reported here.
        mBGMClips.Add((AudioClip)Resources.Load(AUDIO_BGM + BGM_MENU));
        mBGMClips.Add((AudioClip)Resources.Load(AUDIO_BGM + BGM_PLAY1));
        mBGMClips.Add((AudioClip)Resources.Load(AUDIO_BGM + BGM_PLAY2));
        mBGMClips.Add((AudioClip)Resources.Load(AUDIO_BGM + BGM_PLAY3));
        // SEのリストを生成
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_DECISION));
        // This order must match the SE enum member by member: nine loads for nine members.
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_PICK));
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_PUT));
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_DESTROY));
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_CLEAR));
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_MOVE));
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_EXPLOSION));
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_KIRA));
        mSEClips.Add((AudioClip)Resources.Load(AUDIO_SE + SE_STAGE_CLEAR));
    }

    //---------------------------BGM再生関数-----------------------------

    /// <summary>
    ///  タイトル曲再生
    /// </summary>
    [ContextMenu("タイトル曲再生")]
    public static void PlayTitleBGM()
    {
        // Assigning a new clip and calling Play replaces whatever track was playing and starts the
        // new one from its beginning.
        mBGMAudioSource.clip = mBGMClips[(int)BGM.Title];
        mBGMAudioSource.Play();
    }
    /// <summary>
    ///  メニュー曲再生
    /// </summary>
    [ContextMenu("メニュー曲再生")]
    public static void PlayMenuBGM()
    {
        mBGMAudioSource.clip = mBGMClips[(int)BGM.Menu];
        mBGMAudioSource.Play();
    }
    /// <summary>
    ///  プレイ曲1再生
    /// </summary>
    [ContextMenu("プレイ曲1再生")]
    public static void PlayPlay1BGM()
    {
        mBGMAudioSource.clip = mBGMClips[(int)BGM.Play1];
        mBGMAudioSource.Play();
    }
    /// <summary>
    ///  プレイ曲2再生
    /// </summary>
    [ContextMenu("プレイ曲2再生")]
    public static void PlayPlay2BGM()
    {
        mBGMAudioSource.clip = mBGMClips[(int)BGM.Play2];
        mBGMAudioSource.Play();
    }
    /// <summary>
    ///  プレイ曲3再生
    /// </summary>
    [ContextMenu("プレイ曲3再生")]
    public static void PlayPlay3BGM()
    {
        mBGMAudioSource.clip = mBGMClips[(int)BGM.Play3];
        mBGMAudioSource.Play();
    }

    //---------------------------SE再生関数-----------------------------

    /// <summary>
    ///  決定音再生
    /// </summary>
    [ContextMenu("決定音再生")]
    public static void PlayDecisionSE()
    {
        // PlayOneShot leaves the source's clip untouched and lets sounds overlap, so a quick
        // second call layers on top of the first instead of cutting it off.
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.Decision]);
    }
    /// <summary>
    ///  持ち上げる音再生
    /// </summary>
    [ContextMenu("持ち上げる音再生")]
    public static void PlayPickSE()
    {
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.Pick]);
    }
    /// <summary>
    ///  置く音再生
    /// </summary>
    [ContextMenu("置く音再生")]
    public static void PlayPutSE()
    {
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.Put]);
    }
    /// <summary>
    ///  ブロック破壊音再生
    /// </summary>
    [ContextMenu("ブロック破壊音再生")]
    public static void PlayDestroySE()
    {
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.Destroy]);
    }
    /// <summary>
    ///  クリア音再生
    /// </summary>
    [ContextMenu("クリア音再生")]
    public static void PlayClearSE()
    {
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.Clear]);
    }
    /// <summary>
    ///  移動音再生
    /// </summary>
    [ContextMenu("移動音再生")]
    public static void PlayMoveSE()
    {
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.Move]);
    }
    /// <summary>
    ///  爆発音再生
    /// </summary>
    [ContextMenu("爆発音再生")]
    public static void PlayExplosionSE()
    {
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.Explosion]);
    }
    /// <summary>
    ///  キラキラ音再生
    /// </summary>
    [ContextMenu("キラキラ音再生")]
    public static void PlayKiraSE()
    {
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.KIRA]);
    }
    /// <summary>
    ///  ステージクリア音再生
    /// </summary>
    [ContextMenu("ステージクリア音再生")]
    public static void PlayStageClearSE()
    {
        mSEAudioSource.PlayOneShot(mSEClips[(int)SE.StageClear]);
    }
}
