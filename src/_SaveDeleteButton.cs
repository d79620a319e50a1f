/*
 * Resets every stage's clear flag in the save file once the button has been held for mPressTime
 * seconds; a tap does nothing.
 */
using UnityEngine;

public class _SaveDeleteButton : ImageButton
{ /// <summary>
  /// ボタンが押された際に呼ばれます
  /// </summary>
    protected override void PushProcess()
    {

    }

    protected override void LongPushProcess()
    {
        SaveController.DeleteData();
    }
}
