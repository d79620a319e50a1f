/*
 * Plays a block's break animation in one of four directions by firing the matching trigger on the
 * Animator that Awake finds on the same object. The nested Direction enum is not used here,
 * because StartBreakAnimation takes GlobalScript.Direction.
 */
using UnityEngine;

public class BlockAnimatonController : MonoBehaviour
{
    public enum Direction
    {
        left,
        right,
        up,
        down
    }

    #region private
    /// <summary>
    /// These strings must match the trigger parameter names defined in the Animator controller.
    /// </summary>
    private const string LEFT_BREAK_ANIMATION = "isLeftBreak";
    private const string RIGHT_BREAK_ANIMATION = "isRightBreak";
    private const string UP_BREAK_ANIMATION = "isUpBreak";
    private const string DOWN_BREAK_ANIMATION = "isDownBreak";

    private Animator mBlockAnimator;
    #endregion

    private void Awake()
    {
        mBlockAnimator = GetComponent<Animator>();
    }

    public void StartBreakAnimation(GlobalScript.Direction direction)
    {
        // GlobalScript.Direction.None matches no case, so no trigger is set.
        switch (direction)
        {
            case GlobalScript.Direction.Left:
                mBlockAnimator.SetTrigger(LEFT_BREAK_ANIMATION);
                break;

            case GlobalScript.Direction.Right:
                mBlockAnimator.SetTrigger(RIGHT_BREAK_ANIMATION);
                break;

            case GlobalScript.Direction.Up:
                mBlockAnimator.SetTrigger(UP_BREAK_ANIMATION);
                break;

            case GlobalScript.Direction.Down:
                mBlockAnimator.SetTrigger(DOWN_BREAK_ANIMATION);
                break;
        }
    }

}
