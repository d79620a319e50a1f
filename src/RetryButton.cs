/*
 * Restarts the current stage by reopening the main screen with MainController.mStageNum left
 * unchanged.
 */
using UnityEngine;

public class RetryButton : ImageButton
{
    /// <summary>
    /// ボタンが押された際に呼ばれます
    /// </summary>
    protected override void PushProcess()
    {
        ScreenTransitionController.ChangeScreenState(ScreenTransitionController.ScreenState.main);
    }
}
