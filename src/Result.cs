/*
 * Shows the stage rank when the result panel is activated. OnEnable hides the star, reads the
 * cleared ratio from MainController and picks one of three rank sprites. A ratio of 1 or more also
 * shows the star and saves the current stage number through SaveController.
 */
using UnityEngine;

/// <summary>
/// ゴール通過時処理
/// </summary>
public class Result : MonoBehaviour
{
    // プレハブへのパス
    private const string PERFECT_SPRITE_PATH = "Result" + "/" + "Perfect";
    private const string GREAT_SPRITE_PATH = "Result" + "/" + "Great";
    private const string GOOD_SPRITE_PATH = "Result" + "/" + "Good";
    private const string RANK_PATH = "Rank";
    private const string STAR_PATH = "StarGet";

    private SpriteRenderer mRankSpriteRenderer;
    private Sprite[] mRankSprites = new Sprite[3];
    private MainController mMainController;
    private GameObject mStar;

    private void Awake()
    {
        mRankSprites[0] = Resources.Load<Sprite>(PERFECT_SPRITE_PATH);
        mRankSprites[1] = Resources.Load<Sprite>(GREAT_SPRITE_PATH);
        mRankSprites[2] = Resources.Load<Sprite>(GOOD_SPRITE_PATH);
        mRankSpriteRenderer = transform.Find(RANK_PATH).GetComponent<SpriteRenderer>();
        mStar = transform.Find(STAR_PATH).gameObject;
        mMainController = transform.root.GetComponent<MainController>();
    }

    private void OnEnable()
    {
        mStar.SetActive(false);
        DrawRank(mMainController.GetClearPer());
    }

    /// <summary>
    /// ランク表示
    /// </summary>
    /// <param name="clearPer">クリアパーセント</param>
    private void DrawRank(float clearPer)
    {
        Audio.PlayKiraSE();
        // The index defaults to the last sprite, so 0.3 keeps index 2, 0.7 falls in the 0.5 band
        // and shows index 1, and 1.0 shows index 0.
        int index = mRankSprites.Length - 1;
        if (clearPer >= 1f)
        {
            mStar.SetActive(true);
            SaveController.WriteData(MainController.mStageNum);
            Debug.Log("star:" + SaveController.LoadIsClear(0));
            index = 0;
        }
        else if(clearPer >= 0.5f)
        {
            index = 1;
        }
        mRankSpriteRenderer.sprite = mRankSprites[index];
    }
}
