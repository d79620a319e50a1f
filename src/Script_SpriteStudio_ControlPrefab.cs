/*
 * Spawns the assigned prefab as a child when this object starts, then links the spawned object's
 * Script_SpriteStudio_Root back to this controller object and passes on this object's draw
 * manager.
 */
using UnityEngine;
using Library_SpriteStudio.Miscellaneousness;

[System.Serializable]
[ExecuteInEditMode]
public class Script_SpriteStudio_ControlPrefab : MonoBehaviour
{
      // Managerの制御対象(1の時)
      public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;

      // プレハブへの参照
      public Object PrefabUnderControl;

      private void Start()
      {
            // プレハブからオブジェクトを生成
            if (null != PrefabUnderControl)
            {
                  // PrefabUnderControl must be a GameObject asset here, because the cast throws
                  // for any other Object type.
                  GameObject GameObjectControl = Asset.PrefabInstantiateChild(gameObject, (GameObject)PrefabUnderControl, null, false);
                  if (null != GameObjectControl)
                  {
                        Script_SpriteStudio_Root InstanceRoot = GameObjectControl.GetComponent<Script_SpriteStudio_Root>();
                        if (null != InstanceRoot)
                        {
                              InstanceRoot.InstanceGameObjectControl = gameObject;
                              // A draw manager already set on the spawned root is kept; only an
                              // empty one is filled from this controller.
                              if (null == InstanceRoot.InstanceManagerDraw)
                              {
                                    InstanceRoot.InstanceManagerDraw = InstanceManagerDraw;
                              }
                        }
                  }
            }
      }
}
