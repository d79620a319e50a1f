/*
 * Shows one stage's icon on the select screen, with a star child that marks a cleared stage, and
 * starts that stage when pressed. Setting StageNum reloads the icon at once, but the star is
 * checked only in Start and OnEnable, so a caller that changes the number must re-enable the
 * object to refresh it.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class StageSelectButton : ImageButton
{
      [SerializeField]
      private int mStageNum;
      private const string STAR_PATH = "StageSelect/Star";
      private SpriteRenderer mSpriteRenderer;
      private GameObject mStar;
      private static readonly Vector3 STAR_POSITION = new Vector3(-0.5f, 0.5f, 0);

      public int StageNum
      {
            get => mStageNum;
            set
            {
                  mStageNum = value;
                  ChangeSprite();
            }
      }

      private void Awake()
      {
            mSpriteRenderer = GetComponent<SpriteRenderer>();
            GenerationClearIcon();
      }

      private void Start()
      {
            JudgmentActiveStar();
      }

      private void OnEnable()
      {
            base.OnEnable();
            JudgmentActiveStar();
      }

      private void ChangeSprite()
      {
            // Numbers up to mStageCount load their own icon; larger numbers fall back to Stage_0
            // tinted gray.
            if (mStageNum <= GlobalScript.mStageCount)
            {
                  mSpriteRenderer.sprite = Resources.Load<Sprite>("StageIcon/Stage_" + (mStageNum));
                  mSpriteRenderer.color = Color.white;
            }
            else
            {
                  mSpriteRenderer.sprite = Resources.Load<Sprite>("StageIcon/Stage_0");
                  mSpriteRenderer.color = Color.gray;
            }
      }

      private void GenerationClearIcon()
      {
            var star = Resources.Load<GameObject>(STAR_PATH);
            mStar = Instantiate(star, transform);
            mStar.transform.localPosition = STAR_POSITION;
            mStar.SetActive(false);
      }

      private void JudgmentActiveStar()
      {
            mStar.SetActive(SaveController.LoadIsClears(mStageNum));
            Debug.Log("StageNum:" + mStageNum);
            Debug.Log("isSave:" + SaveController.LoadIsClears(mStageNum));
      }

      /// <summary>
      /// Stores this stage as MainController.mStageNum, the same value SelectManager uses to number
      /// its pages, then switches to the main screen.
      /// </summary>
      protected override void PushProcess()
      {
            MainController.mStageNum = mStageNum;
            ScreenTransitionController.ChangeScreenState(ScreenTransitionController.ScreenState.main);
      }
}
