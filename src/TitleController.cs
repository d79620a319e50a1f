/*
 * Runs the title screen. On each enable it plays the logo's start animation alongside a timed
 * sequence of sound effects and particle bursts. It waits for a tap or a four-second timer before
 * switching to the looping logo and a tap-to-start prompt. A tap during the intro skips it through
 * AnimationEndProcess, and a tap afterward moves to the select screen. AnimEnd is registered as
 * the logo's play-end callback and starts the loop animation.
 */
using System.Collections;
using Library_SpriteStudio.Utility;
using UnityEngine;

public class TitleController : MonoBehaviour
{
      private int mLogStartAnimation;
      private int mLogLoopAnimation;
      private Script_SpriteStudio_Root mRoot;
      private GameObject mLogAnimationRoot;
      private GameObject mTapToStart;
      private GameObject mTapToStartBack;
      private IEnumerator mMotionTimingRoutine;
      private bool mAnimationEnd;
      /// <summary>
      /// Five particle systems found as the children BlockBreak0 to BlockBreak4; the first two fire
      /// in the first burst and the other three in the second.
      /// </summary>
      private ParticleSystem[] mBlockBreakEffect = new ParticleSystem[BLOCK_BREAK_EFFECT_NUM];
      private const string TAP_TO_START_PATH = "TapToStart";
      private const string TAP_TO_START_BACK_PATH = "TapToStartBack";
      private const string LOG_ANIMATION_PATH = "Hakokun2_Control/Hakokun2";
      private const string LOG_START_ANIMATION_NAME = "Logo_Start";
      private const string LOG_LOOP_ANIMATION_NAME = "Logo_Loop";
      private const string BLOCK_BREAK_EFFECT_PATH = "BlockBreak";
      private const int BLOCK_BREAK_EFFECT_NUM = 5;
      private const int BLOCK_BREAK_EFFECT_FIRST_NUM = 2;
      private const float CAN_TAP_TIME = 4.0f;
      private const float PUT_TIME_FIRST = 0.6f;
      private const float PUT_TIME_SECOND = 0.5f;
      private const float EXPLOSION_TIME_FIRST = 0.5f;
      private const float EXPLOSION_TIME_SECOND = 0.5f;
      private const float CLING_TIME = 0.8f;

      private void Awake()
      {
            mLogAnimationRoot = transform.Find(LOG_ANIMATION_PATH).gameObject;
            mRoot = Parts.RootGetChild(mLogAnimationRoot);
            mTapToStart = transform.Find(TAP_TO_START_PATH).gameObject;
            mTapToStartBack = transform.Find(TAP_TO_START_BACK_PATH).gameObject;
            for (int i = 0; i < mBlockBreakEffect.Length; i++)
            {
                  mBlockBreakEffect[i] = transform.Find(BLOCK_BREAK_EFFECT_PATH + i).GetComponent<ParticleSystem>();
            }
            mRoot.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(AnimEnd);
            mLogStartAnimation = mRoot.IndexGetAnimation(LOG_START_ANIMATION_NAME);
            mLogLoopAnimation = mRoot.IndexGetAnimation(LOG_LOOP_ANIMATION_NAME);
            mRoot.AnimationPlay(mLogStartAnimation, 1, 1, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, System.String.Empty, System.Int32.MinValue, System.String.Empty, System.Int32.MaxValue);
      }

      private void OnEnable()
      {
            mTapToStart.SetActive(false);
            mTapToStartBack.SetActive(false);
            mAnimationEnd = false;
            // The enumerator is stored so AnimationEndProcess can stop this exact routine. CanTap
            // is not stored and keeps running, doing nothing if a tap has already ended the intro.
            mMotionTimingRoutine = MotionTiming();
            StartCoroutine(CanTap());
            StartCoroutine(mMotionTimingRoutine);
            mRoot.AnimationPlay(mLogStartAnimation, 1, 1, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, System.String.Empty, System.Int32.MinValue, System.String.Empty, System.Int32.MaxValue);
      }

      private void Update()
      {
            // The first tap only skips the intro, so leaving the screen takes a second tap after
            // mAnimationEnd is set.
            if (InputController.GetTapDown())
            {
                  if (mAnimationEnd)
                  {
                        ScreenTransitionController.ChangeScreenState(ScreenTransitionController.ScreenState.select);
                  }
                  else
                  {
                        AnimationEndProcess();
                  }
            }
      }

      private IEnumerator CanTap()
      {
            yield return new WaitForSeconds(CAN_TAP_TIME);
            if (!mAnimationEnd)
            {
                  AnimationEndProcess();
            }
      }

      private IEnumerator MotionTiming()
      {
            // The delays add up to put sounds at 0.6 s and 1.1 s, the first burst at 1.6 s, the
            // second at 2.1 s and the move sound at 2.9 s. All of these come before CanTap ends
            // the intro at 4.0 s, unless a tap comes first.
            yield return new WaitForSeconds(PUT_TIME_FIRST);
            Audio.PlayPutSE();
            yield return new WaitForSeconds(PUT_TIME_SECOND);
            Audio.PlayPutSE();
            yield return new WaitForSeconds(EXPLOSION_TIME_FIRST);
            for(int i = 0; i < BLOCK_BREAK_EFFECT_FIRST_NUM; i++)
            {
                  mBlockBreakEffect[i].Play();
            }
            Audio.PlayDestroySE();
            yield return new WaitForSeconds(EXPLOSION_TIME_SECOND);
            for(int i = BLOCK_BREAK_EFFECT_FIRST_NUM; i < BLOCK_BREAK_EFFECT_NUM; i++)
            {
                  mBlockBreakEffect[i].Play();
            }
            Audio.PlayDestroySE();
            yield return new WaitForSeconds(CLING_TIME);
            Audio.PlayMoveSE();
      }


      //ロゴのアニメーションが終了した時に呼ばれる
      public bool AnimEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
      {
            // Starts the loop animation; AnimationEndProcess starts the same one, so either path
            // leaves the logo looping.
            mRoot.AnimationPlay(mLogLoopAnimation, 0, 1, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, System.String.Empty, System.Int32.MinValue, System.String.Empty, System.Int32.MaxValue);
            return true;
      }

      private void AnimationEndProcess()
      {
            mTapToStart.SetActive(true);
            mTapToStartBack.SetActive(true);
            mRoot.AnimationPlay(mLogLoopAnimation, 0, 1, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, System.String.Empty, System.Int32.MinValue, System.String.Empty, System.Int32.MaxValue);
            // Stopping the stored routine cuts off any remaining sounds and bursts when a tap
            // skips the intro.
            StopCoroutine(mMotionTimingRoutine);
            Audio.PlayTitleBGM();
            mAnimationEnd = true;
      }
}
