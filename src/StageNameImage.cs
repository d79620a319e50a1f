/*
 * Shows the current stage's name sprite. Awake loads StageName1 through StageName60 from
 * Resources, one per stage, and OnEnable picks the one at MainController.mStageNum, so stage index
 * 0 shows StageName1.
 */
using UnityEngine;

public class StageNameImage : MonoBehaviour
{
    #region private
    private const string STAGE_NAME_IMAGE_PATH = "StageNameImage/StageName";

    private SpriteRenderer mSpriteRenderer;
    private Sprite[] mStageNumImage = new Sprite[GlobalScript.mStageCount];
    #endregion

    private void Awake()
    {
        mSpriteRenderer = GetComponent<SpriteRenderer>();

        for (int i = 0; i < GlobalScript.mStageCount; i++)
        {
            mStageNumImage[i] = Resources.Load<Sprite>(STAGE_NAME_IMAGE_PATH + (i + 1).ToString());
        }
    }
    private void OnEnable()
    {
        mSpriteRenderer.sprite = mStageNumImage[MainController.mStageNum];
    }

}
