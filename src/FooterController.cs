/*
 * Drives a footer face through the SpriteStudio runtime and switches among three named animations:
 * normal, danger and very danger. Awake looks up the root under the serialized object, resolves
 * each name to an animation index once, and registers AnimEnd as the play-end callback. OnEnable
 * restarts the normal face each time the footer is shown.
 */
using UnityEngine;

public class FooterController : MonoBehaviour
{
    [SerializeField] private GameObject mFooterObj;
    private Script_SpriteStudio_Root mFooterRoot;
    private int mNormalFace;
    private int mDangerFace;
    private int mVeryDangerFace;

    private string NORMAL_ANIMATION_NAME = "face1";
    private string DANGER_ANIMATION_NAME = "face2";
    private string VERY_DANGER_ANIMATION_NAME = "face3";

    private void Awake()
    {
        mFooterRoot = Library_SpriteStudio.Utility.Parts.RootGetChild(mFooterObj);

        mNormalFace = mFooterRoot.IndexGetAnimation(NORMAL_ANIMATION_NAME);
        mDangerFace = mFooterRoot.IndexGetAnimation(DANGER_ANIMATION_NAME);
        mVeryDangerFace = mFooterRoot.IndexGetAnimation(VERY_DANGER_ANIMATION_NAME);

        mFooterRoot.FunctionPlayEnd = new Library_SpriteStudio.FunctionCallBackPlayEnd(AnimEnd);
    }

    private void OnEnable()
    {
        StartNormalFace();
    }

    /// <summary>
    /// Runs when a play ends: it logs that the animation is not set to loop, then falls back to the
    /// normal face whichever face had been playing.
    /// </summary>
    public bool AnimEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
    {
        Debug.LogError("アニメーションがループ設定になっていません。");
        mFooterRoot.AnimationPlay(mNormalFace, 0, 1, 1f,
        Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "");
        return true;
    }

    public void StartNormalFace()
    {
        this.mFooterRoot.AnimationPlay(mNormalFace, 0, 1, 1f,
        Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "");
    }

    public void StartDangerFace()
    {
        this.mFooterRoot.AnimationPlay(mDangerFace, 0, 1, 1f,
        Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "");
    }

    public void StartVeryDangerFace()
    {
        this.mFooterRoot.AnimationPlay(mVeryDangerFace, 0, 1, 1f,
        Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "");
    }
}
