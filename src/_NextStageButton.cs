/*
 * Performs the same stage advance as NextStageButton, but only after the button has been held for
 * mPressTime seconds; a plain tap does nothing.
 */
using UnityEngine;

public class _NextStageButton : ImageButton
{
    protected override void PushProcess()
    {

    }

    protected override void LongPushProcess()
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
