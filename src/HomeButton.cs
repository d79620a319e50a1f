/*
 * An ImageButton that starts a transition to the stage select screen when it is tapped.
 */
using UnityEngine;

public class HomeButton : ImageButton
{
    /// <summary>
    /// ボタンが押された際に呼ばれます
    /// </summary>
    protected override void PushProcess()
    {
        ScreenTransitionController.ChangeScreenState(ScreenTransitionController.ScreenState.select);
    }
}
