// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): the members that src/ calls. Messages and frames run in Simulation.cs.
// Positions compose by translation only; the scenes here use no rotated or scaled parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = AsGameObject(original);
            return (T)(Object)Simulation.Clone(source, null, source.transform.position, source.transform.rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = AsGameObject(original);
            return (T)(Object)Simulation.Clone(source, parent, null, source.transform.rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Simulation.Clone(AsGameObject(original), null, position, rotation);
        }

        /// <summary>
        /// Takes effect at the end of the frame, or t seconds of game time later.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Simulation.DestroyLater(AsGameObject(obj), t);
        }

        private static GameObject AsGameObject(Object obj)
        {
            return obj as GameObject ?? throw new System.NotSupportedException("The stand-in instantiates and destroys GameObjects only.");
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mLive;
        internal bool mTemplate;
        internal bool mDestroyed;

        public GameObject(string name = "New Game Object") : this(name, true)
        {
        }

        internal GameObject(string name, bool refresh)
        {
            this.name = name;
            transform = new Transform { mGameObject = this };
            mComponents.Add(transform);
            if (refresh)
            {
                Simulation.sObjects.Add(this);
                Simulation.Refresh(this);
            }
        }

        public Transform transform { get; }

        public bool activeSelf => mActiveSelf;

        public bool activeInHierarchy => mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// In the scene and active: not a prefab template, not destroyed.
        /// </summary>
        internal bool InScene => activeInHierarchy && !transform.root.gameObject.mTemplate && !mDestroyed;

        public void SetActive(bool value)
        {
            mActiveSelf = value;
            Simulation.Refresh(this);
        }

        /// <summary>
        /// On an object active in the scene, Awake and then OnEnable run at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { mGameObject = this };
            mComponents.Add(component);
            if (mLive && component is Behaviour behaviour)
            {
                Simulation.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in mComponents)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component component in mComponents)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// A name, or a '/' path whose last names are the object's own and its parents'. Only
        /// active objects in the scene are found.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject candidate in Simulation.sObjects)
            {
                Transform t = candidate.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && candidate.InScene)
                {
                    return candidate;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;

        public Transform transform => mGameObject.transform;

        public T GetComponent<T>() => mGameObject.GetComponent<T>();

        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool mEnabled = true;
        internal bool mAwoken;
        internal bool mStarted;
        internal bool mOnEnabled;

        /// <summary>
        /// A change runs OnEnable or OnDisable while the object is active in the scene.
        /// </summary>
        public bool enabled
        {
            get => mEnabled;
            set
            {
                mEnabled = value;
                Simulation.Wake(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its first yield at once; the frames resume it after that.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Simulation.StartRoutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Simulation.sRoutines.RemoveAll(r => r.mRoutine == routine);
        }
    }

    public sealed class Transform : Component
    {
        internal Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.position + localPosition;
            set => localPosition = mParent == null ? value : value - mParent.position;
        }

        /// <summary>
        /// Setting it keeps the world position, as SetParent does.
        /// </summary>
        public Transform parent
        {
            get => mParent;
            set => SetParent(value);
        }

        public Transform root => mParent == null ? this : mParent.root;

        public int childCount => mChildren.Count;

        public Transform GetChild(int index) => mChildren[index];

        /// <summary>
        /// Follows a relative '/' path among the children, inactive ones included.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.mChildren.Find(child => child.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform parent)
        {
            Vector3 world = position;
            Attach(parent);
            position = world;
            Simulation.Refresh(gameObject);
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        internal void Attach(Transform parent)
        {
            mParent?.mChildren.Remove(this);
            mParent = parent;
            parent?.mChildren.Add(this);
        }
    }
}
