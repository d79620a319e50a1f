/*
 * Fades a full-screen black sprite to drive screen transitions, and keeps all fade state in static
 * fields so any code can start a fade. FadeIn and FadeOut only set the alpha endpoints and the
 * speed, and Update advances the interpolation each frame. Fade(screenState) fades in to opaque;
 * when that finishes it starts a fade out, switches the active screen through
 * ScreenTransitionController and turns input back on. mSpriteRenderer is static, so some instance
 * must have run Awake before Update or ChangeBrightness touch the color.
 */
using UnityEngine;

public class FrontImage : MonoBehaviour
{
    private const float DEFAULT_FADE_SPEED = 2f; //フェードのデフォルトの速さ
    private const float DEFAULT_START_ALPHA = 0f; //デフォルトのフェードのα値始点
    private const float DEFAULT_END_ALPHA = 1f; //デフォルトのフェード終点のα値
    private const float DEFAULT_OFF_BRIGHTNESS = 0.6f; //デフォルトの暗くする強度（α値の量

    //黒色のRGBA
    private static readonly Color IMAGE_RGB = new Color(0, 0, 0);

    //フェードしているかどうか
    private static bool mIsFade = false;

    //フェードの進み具合（1でフェードし終わる）
    private static float mLearpTime = 0;

    //フェードスピード
    private static float mLearpSpeed = 1;

    //フェードし始めの濃さ
    private static float mStartAlpha = DEFAULT_START_ALPHA;

    //フェードし終わりの濃さ
    private static float mEndAlpha = 0;

    //フェードアウトするかどうか
    private static bool mIsFadeOut = false;

    //変更する画面
    private static ScreenTransitionController.ScreenState mScreenState = ScreenTransitionController.ScreenState.none;

    //色を変えれるファード用画像の色変更可能コンポーネント
    private static SpriteRenderer mSpriteRenderer;

    private void Awake()
    {
        //色変更可能コンポーネントを取得
        mSpriteRenderer = GetComponent<SpriteRenderer>();

        //フェード用画像を透明化
        mSpriteRenderer.color = new Color(IMAGE_RGB.r, IMAGE_RGB.g, IMAGE_RGB.b, DEFAULT_START_ALPHA);
    }

    private void Update()
    {
        if (mIsFade)
        {
            // At the default speed of 2, mLearpTime reaches 1 after about 0.5 seconds; Mathf.Lerp
            // clamps its factor, so an overshoot past 1 still gives exactly mEndAlpha.
            mLearpTime += Time.deltaTime * mLearpSpeed;
            //線形補間
            mSpriteRenderer.color = new Color(IMAGE_RGB.r, IMAGE_RGB.g, IMAGE_RGB.b, Mathf.Lerp(mStartAlpha, mEndAlpha, mLearpTime));

            if (mLearpTime >= 1)
            {
                mIsFade = false;
                mLearpTime = 0;
                if (mIsFadeOut)
                {
                    // mStartAlpha and mEndAlpha still hold the fade-in's 0 and 1, so FadeOut swaps
                    // them and runs from opaque to clear at the same speed; the screen is switched
                    // while the image is fully opaque.
                    FadeOut(mStartAlpha, mEndAlpha, mLearpSpeed);
                    ScreenTransitionController.ChangeScreenProcess(mScreenState);
                    mIsFadeOut = false;
                    // Input is turned back on as the fade out begins, not when it ends.
                    GlobalScript.isOperate = true;
                }
            }
        }
    }

    //すべての画面遷移における基礎となるFade
    public static void Fade(ScreenTransitionController.ScreenState screenState)
    {
        mScreenState = screenState;
        Fade();
    }

    //フェードインの後にフェードアウト
    public static void Fade()
    {
        // Update hands ChangeScreenProcess whatever mScreenState was last stored by
        // Fade(screenState).
        mIsFadeOut = true;
        GlobalScript.isOperate = false;
        FadeIn();
    }

    //指定したスピードでフェードイン（指定すればα値がstartからendまで変化）
    public static void FadeIn(float startAlpha = DEFAULT_START_ALPHA, float endAlpha = DEFAULT_END_ALPHA, float learpSpeed = DEFAULT_FADE_SPEED)
    {
        mLearpTime = 0;
        mStartAlpha = startAlpha;
        mEndAlpha = endAlpha;
        mLearpSpeed = learpSpeed;
        mIsFade = true;
    }

    //指定したスピードでフェードアウト（指定すればα値がendからstartまで変化）
    public static void FadeOut(float startAlpha = DEFAULT_START_ALPHA, float endAlpha = DEFAULT_END_ALPHA, float learpSpeed = DEFAULT_FADE_SPEED)
    {
        mLearpTime = 0;
        mStartAlpha = endAlpha;
        mEndAlpha = startAlpha;
        mLearpSpeed = learpSpeed;
        mIsFade = true;
    }

    //α値だけ変わるメソッド
    public static void ChangeBrightness(float alpha = DEFAULT_OFF_BRIGHTNESS)
    {
        mSpriteRenderer.color = new Color(IMAGE_RGB.r, IMAGE_RGB.g, IMAGE_RGB.b, alpha);
    }
}
