/*
 * Base class for buttons that are hit-tested by world position rather than through UI events;
 * subclasses supply PushProcess and may override LongPushProcess. Update arms the button when a
 * tap starts inside its area, repeats LongPushProcess every mPressTime seconds while the press is
 * held, and calls PushProcess if the release is also inside the area. The area is a circle of
 * radius mToPushDistance or a rectangle of mButtonSize, both centered on the position captured in
 * OnEnable.
 */
using UnityEngine;

public abstract class ImageButton : MonoBehaviour
{
    [SerializeField] protected buttonType mButtonType;
    [SerializeField] protected float mPressTime = 1;
    [SerializeField, Header("これはButtonTypeがCircleの時使用します")] protected float mToPushDistance;
    [SerializeField, Header("これはButtonTypeがSquareの時使用します")] protected Vector2 mButtonSize;
    private Vector2 mButtonPos;
    private Vector2 mMinPos;
    private Vector2 mMaxPos;
    private bool mDownPush;
    private float mPressTimeCount = 0;

    protected abstract void PushProcess();

    protected enum buttonType
    {
        circle,
        square
    }

    protected void OnEnable()
    {
        // The position and the bounds are cached here, so a button that moves while enabled keeps
        // testing its old area until it is enabled again.
        mButtonPos = transform.position;
        // For example, mButtonSize (2, 1) at (0, 0) gives bounds from (-1, -0.5) to (1, 0.5), with
        // the edges counted as inside.
        mMinPos = mButtonPos - mButtonSize / 2;
        mMaxPos = mButtonPos + mButtonSize / 2;
    }

    private void Update()
    {
        if (InputController.GetTapDown())
        {
            mDownPush = JudgmentButtonArea(InputController.GetTapPosition());
        }

        // Counts only while the press is still held, since a release during a fade is not seen.
        if (mDownPush && InputController.GetTap())
        {
            mPressTimeCount += Time.deltaTime;
            // A 2.5 s hold with mPressTime 1 fires LongPushProcess twice, at 1 s and at 2 s,
            // because the counter resets after each call; releasing inside afterwards still runs
            // PushProcess.
            if (mPressTime <= mPressTimeCount)
            {
                LongPushProcess();
                mPressTimeCount = 0;
            }
        }
        else
        {
            mPressTimeCount = 0;
        }

        if (InputController.GetTapUp() && mDownPush)
        {
            if (JudgmentButtonArea(InputController.GetTapPosition()))
            {
                PushProcess();
                mDownPush = false;
            }
            else
            {
                mDownPush = false;
                mPressTimeCount = 0;
            }
        }


    }

    private bool JudgmentButtonArea(Vector2 tapPos)
    {
        switch (mButtonType)
        {
            case buttonType.circle:
                return JudgmentCircleArea(InputController.GetTapPosition());

            case buttonType.square:
                return JudgmentSquareArea(InputController.GetTapPosition());

            default:
                break;
        }
        return false;
    }

    //押された場所が円の中かを判定
    private bool JudgmentCircleArea(Vector2 tapPos)
    {
        if (Vector2.Distance(mButtonPos, InputController.GetTapPosition()) <= mToPushDistance)
        {
            return true;
        }
        return false;
    }

    //押された場所が四角の中かを判定
    private bool JudgmentSquareArea(Vector2 tapPos)
    {
        if (tapPos.x <= mMaxPos.x && tapPos.x >= mMinPos.x
        && tapPos.y <= mMaxPos.y && tapPos.y >= mMinPos.y)
        {
            return true;
        }
        return false;
    }

    protected virtual void LongPushProcess()
    {

    }


}
