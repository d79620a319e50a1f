/*
 * Holds game-wide static state, the stage count and the input-enable flag. On Awake it
 * instantiates the Audio, ScreenTransitionController and FrontImage prefabs from Resources and
 * names each after its prefab. It also defines the Direction enum used by the block animation
 * code.
 */
using UnityEngine;

public class GlobalScript : MonoBehaviour
{
    public static int mStageCount = STAGE_COUNT;
    #region private
    private const string GLOBAL_PATH = "Global/";
    private const string AUDIO_NAME = "Audio";
    private const string FRONT_IMAGE_NAME = "FrontImage";
    private const string SCREEN_CONTROLLER_NAME = "ScreenTransitionController";
    private const int STAGE_COUNT = 60;
    #endregion
    /// <summary>
    /// Every button query in InputController checks this flag, and FrontImage clears it while a
    /// transition fade is running.
    /// </summary>
    public static bool isOperate = true;

    private void Awake()
    {
        GameObject audioObj = Instantiate(Resources.Load<GameObject>(GLOBAL_PATH + AUDIO_NAME));
        audioObj.name = AUDIO_NAME;

        GameObject screenObj = Instantiate(Resources.Load<GameObject>(GLOBAL_PATH + SCREEN_CONTROLLER_NAME));
        screenObj.name = SCREEN_CONTROLLER_NAME;

        GameObject frontImage = Instantiate(Resources.Load<GameObject>(GLOBAL_PATH + FRONT_IMAGE_NAME));
        frontImage.name = FRONT_IMAGE_NAME;
    }

    public enum Direction
    {
        None,
        Left,
        Right,
        Up,
        Down
    }
}
