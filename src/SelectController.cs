/*
 * Runs the stage select screen. It finds fifteen stage icons and attaches a star to each, and each
 * time it is enabled it starts menu music and shows stars for the stages cleared in the save file.
 * A tap chooses a stage only when the press and the release land within BUTTON_RANGE of the same
 * nearest icon; that icon's index becomes MainController.mStageNum and the main screen opens.
 */
using UnityEngine;

public class SelectController : MonoBehaviour
{
    #region private
    private const string SELECT_BUTTON_PATH = "StageIcon/Stage_";
    private const string STAR_PATH = "StageSelect/Star";
    private const string MAIN_CAMERA_PATH = "Camera2D Pixel (1080p)";
    private const int SELECT_BUTTON_NUM = 15; //ボタンの数
    private const float BUTTON_RANGE = 0.8f; //ボタンが押された時の範囲
    private readonly static Vector3 STAR_POSITION = new Vector3(-0.5f, 0.5f, 0);

    private int downSelectButtonNum = -1;
    private int upSelectButtonNum = -1;
    private Vector2 mStartPos;
    private GameObject[] mSelectButton = new GameObject[SELECT_BUTTON_NUM];
    private ScreenTransitionController mScreenTransitionController;
    private GameObject[] mStar = new GameObject[GlobalScript.mStageCount];
    private bool[] loadData;
    #endregion

    private void Awake()
    {
        GameObject star = Resources.Load<GameObject>(STAR_PATH);
        for (int i = 0; i < SELECT_BUTTON_NUM; i++)
        {
            // The children must be named StageIcon/Stage_0 through Stage_14; if one is missing,
            // Find returns null and reading .gameObject throws.
            mSelectButton[i] = transform.Find(SELECT_BUTTON_PATH + i).gameObject;
            mStar[i] = Instantiate(star, mSelectButton[i].transform);
            mStar[i].transform.localPosition = STAR_POSITION;
            mStar[i].SetActive(false);
        }
    }

    private void OnEnable()
    {
        Audio.PlayMenuBGM();
        JudgmentActiveStar();
    }

    private void Update()
    {
        JudgmentButtonTap();
    }

    //ボタンのタップ判定をする
    private void JudgmentButtonTap()
    {
        if (InputController.GetTapDown())
        {
            // A release on a different icon leaves this index as it is until the next tap-down
            // overwrites it.
            downSelectButtonNum = MostNeerButton(InputController.GetTapPosition());
        }

        if (InputController.GetTapUp())
        {
            upSelectButtonNum = MostNeerButton(InputController.GetTapPosition());
            if (upSelectButtonNum != -1 && downSelectButtonNum == upSelectButtonNum)
            {
                MainController.mStageNum = upSelectButtonNum;
                downSelectButtonNum = -1;
                upSelectButtonNum = -1;
                ScreenTransitionController.ChangeScreenState(ScreenTransitionController.ScreenState.main);
            }
        }
    }

    //一番近いボタンを求める
    private int MostNeerButton(Vector2 tapPos)
    {
        float mostNeerDistance = Vector2.Distance(tapPos, mSelectButton[0].transform.position);
        int mostNeerButtonNum = 0;

        // Starts from icon 0 and replaces it only when a distance is strictly smaller, so on a tie
        // the lower index wins.
        for (int i = 0; i < mSelectButton.Length; i++)
        {
            if (mostNeerDistance > Vector2.Distance(tapPos, mSelectButton[i].transform.position))
            {
                mostNeerDistance = Vector2.Distance(tapPos, mSelectButton[i].transform.position);
                mostNeerButtonNum = i;
            }
        }

        // The distance is taken on the x-y plane; with BUTTON_RANGE 0.8, a tap 0.9 units from the
        // nearest icon gives -1.
        if (JudgmentPush(mostNeerDistance))
        {
            return mostNeerButtonNum;
        }
        return -1;
    }

    //ボタンが押されたかどうかを判定
    private bool JudgmentPush(float distance)
    {
        if (distance <= BUTTON_RANGE)
        {
            return true;
        }
        return false;
    }

    //星が出るかどうか
    private void JudgmentActiveStar()
    {
        loadData = SaveController.LoadIsClear();
        // Only the first fifteen flags are shown, even though the save holds mStageCount entries.
        for (int i = 0; i < SELECT_BUTTON_NUM && i < loadData.Length; i++)
        {
            mStar[i].SetActive(loadData[i]);
        }
    }

}
