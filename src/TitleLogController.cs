/*
 * Plays animation index 1 of the child SpriteStudio root on Start, and Init replays it with the
 * same arguments.
 */
using UnityEngine;
using Library_SpriteStudio.Utility;

public class TitleLogController : MonoBehaviour
{
      [SerializeField]
      private Script_SpriteStudio_Root root;
      private void Start()
      {
            // This overwrites any root assigned in the Inspector, so an Init called before Start
            // uses the serialized root instead.
            root = Parts.RootGetChild(gameObject);
            root.AnimationPlay(1, 1, 1, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, System.String.Empty, System.Int32.MinValue, System.String.Empty, System.Int32.MaxValue);
      }
      public void Init(){
            root.AnimationPlay(1, 1, 1, 1.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, System.String.Empty, System.Int32.MinValue, System.String.Empty, System.Int32.MaxValue);
      }
}
