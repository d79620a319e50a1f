/*
 * On a tap, advances to the next stage and reopens the main screen. From the last stage (index
 * mStageCount - 1, which is 59 with 60 stages) it instead resets the index to 0 and returns to
 * stage select.
 */
using UnityEngine;

public class NextStageButton : ImageButton
{
    /// <summary>
    /// ボタンが押された際に呼ばれます
    /// </summary>
    protected override void PushProcess()
    {
        if (MainController.mStageNum < GlobalScript.mStageCount - 1)
        {
            Debug.Log(MainController.mStageNum);
            MainController.mStageNum++;
            ScreenTransitionController.ChangeScreenState(ScreenTransitionController.ScreenState.main);
        }
        else
        {
            MainController.mStageNum = 0;
            ScreenTransitionController.ChangeScreenState(ScreenTransitionController.ScreenState.select);
        }
    }
}
