// Stand-in for the SpriteStudio player plug-in: the members that src/ calls. A root holds the
// names and lengths of its animations, set by whoever builds the scene, and plays them by game
// time; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Library_SpriteStudio
{
    public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl);

    namespace Utility
    {
        public static class Parts
        {
            /// <summary>
            /// The root on the object, or else the first one below it.
            /// </summary>
            public static Script_SpriteStudio_Root RootGetChild(GameObject gameObject)
            {
                Script_SpriteStudio_Root root = gameObject.GetComponent<Script_SpriteStudio_Root>();
                for (int i = 0; root == null && i < gameObject.transform.childCount; i++)
                {
                    root = RootGetChild(gameObject.transform.GetChild(i).gameObject);
                }
                return root;
            }
        }
    }

    namespace Miscellaneousness
    {
        public static class Asset
        {
            /// <summary>
            /// Instantiates the prefab as a child of parent. An existing instance is kept unless
            /// renew is set.
            /// </summary>
            public static GameObject PrefabInstantiateChild(GameObject parent, GameObject prefab, GameObject existing, bool renew)
            {
                if (existing != null && !renew)
                {
                    return existing;
                }
                return Object.Instantiate(prefab, parent.transform);
            }
        }
    }
}

public sealed class Script_SpriteStudio_ManagerDraw : MonoBehaviour
{
}

public sealed class Script_SpriteStudio_Root : MonoBehaviour
{
    public enum PlayStyle
    {
        NO_CHANGE,
    }

    public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;
    public GameObject InstanceGameObjectControl;
    public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;

    [SerializeField] private List<string> mAnimationNames = new List<string>();
    [SerializeField] private List<float> mAnimationLengths = new List<float>();
    private int mPlaying = -1;
    private int mTimes;
    private float mRate;
    private float mElapsed;

    /// <summary>
    /// The name of the animation that plays, or null.
    /// </summary>
    public string AnimationNamePlaying => mPlaying >= 0 ? mAnimationNames[mPlaying] : null;

    /// <summary>
    /// Scene data: one animation and its length in seconds.
    /// </summary>
    public void AnimationAdd(string name, float seconds)
    {
        mAnimationNames.Add(name);
        mAnimationLengths.Add(seconds);
    }

    public int IndexGetAnimation(string name) => mAnimationNames.IndexOf(name);

    /// <summary>
    /// Plays the animation times times at rate speed; 0 times loops for ever. The frame and label
    /// arguments are taken and not used here.
    /// </summary>
    public bool AnimationPlay(int index, int times, int frameStart, float rate, PlayStyle style, string labelStart, int offsetStart = int.MinValue, string labelEnd = "", int offsetEnd = int.MaxValue)
    {
        if (index < 0 || index >= mAnimationNames.Count)
        {
            return false;
        }
        mPlaying = index;
        mTimes = times;
        mRate = rate;
        mElapsed = 0f;
        return true;
    }

    private void Update()
    {
        if (mPlaying < 0 || mTimes <= 0)
        {
            return;
        }
        mElapsed += Time.deltaTime * mRate;
        if (mElapsed >= mAnimationLengths[mPlaying] * mTimes)
        {
            mPlaying = -1;
            FunctionPlayEnd?.Invoke(this, InstanceGameObjectControl);
        }
    }
}
