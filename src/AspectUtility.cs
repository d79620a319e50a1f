/*
 * Fits the attached camera's viewport to a fixed 10:16 ratio on Awake and leaves the rest of the
 * screen as bars. calcAspect compares the screen's width/height ratio with the target and returns
 * a viewport rect centered on the screen.
 */
using UnityEngine;

//これは付属したカメラのアスペクト比（画面サイズ）を調整してくれる
public class AspectUtility : MonoBehaviour
{
    private void Awake()
    {
        Camera camera = GetComponent<Camera>(); //Unityのカメラを取得
        // With X_ASPECT 10 and Y_ASPECT 16 the target ratio is 0.625; a 1080x1920 screen has ratio
        // 0.5625, so scaleHeight is 0.9 and the bars go top and bottom.
        Rect rect = calcAspect(X_ASPECT, Y_ASPECT); //今回の計算式を行う
        camera.rect = rect; //Unityのカメラに反映
    }

    public Rect calcAspect(float width, float height)
    {
        float targetAspect = width / height; //目標とするアスペクト比
        float windowAspect = (float)Screen.width / (float)Screen.height; //デバイスのアスペクト比
        float scaleHeight = windowAspect / targetAspect; //目標アスペクト比を基準とした、デバイスの倍数
                                                         //※目標アスペクト比が16:9、デバイスが21:9だった場合は1.3125が格納される

        Rect rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f); //初期値用

        //scaleHeightが1より小さい場合は、縦のスペースが空いて表示されるので、黒帯は画面上下に付ける
        if (1.0f > scaleHeight)
        {
            rect.x = 0;
            // Worked example: scaleHeight 0.9 gives y = 0.05 and height 0.9, so 5% of the screen
            // is left empty above and 5% below.
            rect.y = (1.0f - scaleHeight) / 2.0f;
            rect.width = 1.0f;
            rect.height = scaleHeight;
        }
        //1より大きい場合は、横のスペースが空いて表示されるので、黒帯は画面左右に付ける
        else
        {
            // With scaleHeight 1.25, scaleWidth is 0.8 and x is 0.1, which centers an 80%-wide
            // viewport; at exactly 1 this branch yields the full rect 0, 0, 1, 1.
            float scaleWidth = 1.0f / scaleHeight;

            rect.x = (1.0f - scaleWidth) / 2.0f;
            rect.y = 0;
            rect.width = scaleWidth;
            rect.height = 1.0f;
        }

        // All rect values are fractions of the screen, the normalized viewport form that
        // Camera.rect uses.
        return rect;
    }

    /// <summary>
    /// The rect changes only when scaleHeight is at least 1, with bars left and right as in
    /// calcAspect. Awake uses calcAspect, not this method.
    /// </summary>
    public Rect calcAspectY(float width, float height)
    {
        float targetAspect = width / height; //目標とするアスペクト比
        float windowAspect = (float)Screen.width / (float)Screen.height; //デバイスのアスペクト比
        float scaleHeight = windowAspect / targetAspect; //目標アスペクト比を基準とした、デバイスの倍数
                                                         //※目標アスペクト比が16:9、デバイスが21:9だった場合は1.3125が格納される

        Rect rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f); //初期値用

        if (1.0f > scaleHeight)
        {

        }
        else
        {
            rect.x = (1.0f - 1.0f / scaleHeight) / 2.0f;
            rect.y = 0;
            rect.width = 1.0f / scaleHeight;
            rect.height = 1.0f;

            Debug.Log("1.0f以下");
        }

        return rect;
    }

    public const float X_ASPECT = 10f; //ゲーム中の横配置の基いた幅
    public const float Y_ASPECT = 16f; //ゲーム中の縦配置の基いた幅

}
