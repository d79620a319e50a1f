/*
 * Owns the three screen objects (title, stage select and main), instantiated from Resources in
 * Awake, and switches between them by activating only one. ChangeScreenState plays the decision
 * sound and starts a FrontImage fade; FrontImage calls ChangeScreenProcess once the screen is
 * fully covered. Start opens the title screen this way.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenTransitionController : MonoBehaviour
{
    public enum ScreenState
    {
        title,
        select,
        main,
        none
    }

    #region private
    private const string SCENES_PATH = "Scenes/";
    private const string TITLE_SCENE_NAME = "Title";
    private const string SELECT_SCENE_NAME = "StageSelect";
    private const string MAIN_SCENE_NAME = "Main";
    private const float FADE_OUT_SPEED = 5f;
    /// <summary>
    /// The list is static and indexed by ScreenState value, so the Add order title, select, main
    /// must match the enum values 0, 1 and 2.
    /// </summary>
    private static List<GameObject> mScreenObj = new List<GameObject>();

    private GameObject mTitleObj;
    private GameObject mSelectObj;
    private GameObject mMainObj;
    #endregion

    private void Awake()
    {
        mTitleObj = Instantiate(Resources.Load<GameObject>(SCENES_PATH + TITLE_SCENE_NAME));
        mSelectObj = Instantiate(Resources.Load<GameObject>(SCENES_PATH + SELECT_SCENE_NAME));
        mMainObj = Instantiate(Resources.Load<GameObject>(SCENES_PATH + MAIN_SCENE_NAME));

        mTitleObj.name = TITLE_SCENE_NAME;
        mSelectObj.name = SELECT_SCENE_NAME;
        mMainObj.name = MAIN_SCENE_NAME;

        mScreenObj.Add(mTitleObj);
        mScreenObj.Add(mSelectObj);
        mScreenObj.Add(mMainObj);
    }

    private void Start()
    {
        ChangeScreenState(ScreenState.title);
    }

    public static void ChangeScreenState(ScreenState screenState)
    {
        // A request for none is ignored: no sound plays and no fade starts.
        if (screenState == ScreenState.none)
        {
            return;
        }


        Audio.PlayDecisionSE();
        FrontImage.Fade(screenState);
    }

    public static void ChangeScreenProcess(ScreenState screenState)
    {
        for (int i = 0; i < mScreenObj.Count; i++)
        {
            mScreenObj[i].SetActive(false);
        }

        mScreenObj[(int)screenState].SetActive(true);
    }
}
