/*
 * Tracks one stage's progress and ends it. On enable it re-enables Player, hides the result panel,
 * zeroes the cleared-block count and starts the first play track. Player calls TesuuCount after
 * each slide and then ClearCheck. ClearCheck ends the stage once moves run out or the cleared
 * count reaches the target set by SetClearCount. Clear stores the cleared ratio, disables Player
 * and shows the result panel, which reads that ratio.
 */
using UnityEngine;

/// <summary>
/// ゲーム全体の流れを制御するスクリプト
/// </summary>
public class MainController : MonoBehaviour
{
    // プレハブへのパス
    private const string TESUU_SPRITE_PATH = "Main Camera" + "/" + "Header" + "/" + "Tesuu" + "/";
    private const string RESULT_PATH = "Main Camera" + "/" + "Result";
    private const string PLAYER_PATH = "Player";
    private const string STAGE_PATH = "Stage";

    private const string TESUU_SPRITE_TEN = "10";
    private const string TESUU_SPRITE_ONE = "1";
    private const string NUMBER_SPRITE_PATH = "Number" + "/" + "Num";

    /// <summary>
    /// This field is static, so it can be read without a reference; Result passes it to
    /// SaveController on a full clear.
    /// </summary>
    public static int mStageNum = 0;

    private GameObject mCameraObject;
    private GameObject mResult;
    private Player mPlayer;
    private Sprite[] mTesuuSprite = new Sprite[10];
    private SpriteRenderer mTesuuTen;
    private SpriteRenderer mTesuuOne;
    /// <summary>
    /// Starting both counts at 99 keeps ClearCheck from ending play before SetTesuu and
    /// SetClearCount supply the stage's real values.
    /// </summary>
    private int mNowTesuu = 99;
    private int mClearCount = 99;
    private int mNowClearCount;
    private float mClearPer;

    private void Awake()
    {
        for (int i = 0; i < mTesuuSprite.Length; i++)
        {
            mTesuuSprite[i] = Resources.Load<Sprite>(NUMBER_SPRITE_PATH + i);
        }
        mCameraObject = transform.Find("Main Camera").gameObject;
        mCameraObject.transform.position = new Vector3(4.0f, 4.5f, -10.0f);
        mTesuuTen = transform.Find(TESUU_SPRITE_PATH + TESUU_SPRITE_TEN).GetComponent<SpriteRenderer>();
        mTesuuOne = transform.Find(TESUU_SPRITE_PATH + TESUU_SPRITE_ONE).GetComponent<SpriteRenderer>();

        mResult = transform.Find(RESULT_PATH).gameObject;
        mPlayer = transform.Find(PLAYER_PATH).GetComponent<Player>();
    }

    void OnEnable()
    {
        mPlayer.enabled = true;
        mResult.SetActive(false);
        // クリアカウントの初期化
        ClearCountInit();
        Audio.PlayPlay1BGM();
    }

    /// <summary>
    /// プレイヤーの残り手数の指定
    /// </summary>
    /// <param name="tesuu">プレイヤーの最大手数</param>
    public void SetTesuu(int tesuu)
    {
        mNowTesuu = tesuu;
        TesuuDraw();
    }

    /// <summary>
    /// クリアカウントの初期化
    /// </summary>
    private void ClearCountInit()
    {
        mNowClearCount = 0;
    }

    /// <summary>
    /// プレイヤーの残り手数のカウント
    /// </summary>
    public void TesuuCount()
    {
        mNowTesuu--;
        TesuuDraw();
    }

    /// <summary>
    /// 残り手数の描画
    /// </summary>
    private void TesuuDraw()
    {
        if (mNowTesuu < 0)
        {
            return;
        }
        // Splits the count into two digit sprites: 37 gives a tens digit of 3 and a ones digit of
        // 7. Negative counts are skipped by the early return. A count above 99, such as 105, gives
        // a tens digit of 10 and indexes past the ten-sprite array.
        int ten = mNowTesuu / 10;
        int one = mNowTesuu % 10;
        mTesuuTen.sprite = mTesuuSprite[ten];
        mTesuuOne.sprite = mTesuuSprite[one];
    }

    /// <summary>
    /// クリアに必要な個数の指定
    /// </summary>
    /// <param name="normalBlockCount">ステージの通常ブロックの数</param>
    public void SetClearCount(int normalBlockCount)
    {
        mClearCount = normalBlockCount;
    }

    /// <summary>
    /// クリアカウントのカウント
    /// </summary>
    public void ClearCount()
    {
        mNowClearCount++;
    }

    /// <summary>
    /// クリア割合の取得
    /// </summary>
    /// <returns>クリア割合</returns>
    public float GetClearPer()
    {
        return mClearPer;
    }

    /// <summary>
    /// クリア条件を達成しているか確認
    /// </summary>
    public void ClearCheck()
    {
        if (mNowTesuu <= 0 || mNowClearCount >= mClearCount)
        {
            Clear();
        }
    }

    /// <summary>
    /// クリア処理
    /// </summary>
    private void Clear()
    {
        // The float cast prevents integer division: 7 of 10 blocks gives 0.7 rather than 0. With a
        // clear count of zero, the first ClearCheck ends the stage and this computes 0/0, which is
        // NaN.
        mClearPer = mNowClearCount / (float)mClearCount;
        // Disabling Player stops its Update and FixedUpdate, freezing input. Activating the panel
        // runs Result.OnEnable, which reads mClearPer, so the ratio has to be set before this.
        mPlayer.enabled = false;
        mResult.SetActive(true);
    }
}
