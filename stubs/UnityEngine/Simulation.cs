// Stand-in for the Unity player loop, the part of the engine that sends messages and runs frames.
// Not an engine member: the host (example/) and the tests drive the stand-in through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Simulation
    {
        /// <summary>
        /// One fixed step of game time for every frame, so that every run is repeatable.
        /// </summary>
        public const float STEP = 0.02f;

        internal sealed class Routine
        {
            public MonoBehaviour mOwner;
            public IEnumerator mRoutine;
            public double mResumeAt;
        }

        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<Routine> sRoutines = new List<Routine>();
        private static readonly List<(GameObject obj, double at)> sDestroys = new List<(GameObject, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();
        private static double sTime;

        /// <summary>
        /// Makes obj an asset: a GameObject becomes a prefab template, which gets no messages and
        /// which GameObject.Find does not return. With a path, Resources.Load finds it there.
        /// </summary>
        public static void Register(string path, Object obj)
        {
            if (obj is GameObject template)
            {
                template.mTemplate = true;
                Refresh(template);
            }
            if (path != null)
            {
                Resources.sAssets[path] = obj;
            }
        }

        /// <summary>
        /// One frame: pending Starts, FixedUpdate, Update, coroutines, then due destroys.
        /// </summary>
        public static void Step()
        {
            sTime += STEP;
            bool started = true;
            while (started)
            {
                started = false;
                foreach (Behaviour behaviour in LiveBehaviours())
                {
                    if (behaviour.mOnEnabled && !behaviour.mStarted)
                    {
                        behaviour.mStarted = true;
                        started = true;
                        Send(behaviour, "Start");
                    }
                }
            }
            // Here FixedUpdate runs exactly once per frame, just before Update. In Unity, the
            // number of FixedUpdate calls in a frame depends on the frame time and can be zero or
            // several.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (Behaviour behaviour in LiveBehaviours())
                {
                    if (behaviour.mOnEnabled && behaviour.mStarted)
                    {
                        Send(behaviour, message);
                    }
                }
            }
            foreach (Routine routine in sRoutines.ToArray())
            {
                if (sRoutines.Contains(routine) && routine.mResumeAt <= sTime + 1e-6)
                {
                    Resume(routine);
                }
            }
            foreach ((GameObject obj, double at) in sDestroys.ToArray())
            {
                if (at <= sTime + 1e-6)
                {
                    sDestroys.Remove((obj, at));
                    DestroyNow(obj);
                }
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Runs frames for the given seconds of game time.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / STEP); i++)
            {
                Step();
            }
        }

        internal static GameObject Clone(GameObject source, Transform parent, Vector3? position, Quaternion rotation)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject clone = CloneTree(source, parent, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
            }
            clone.transform.rotation = rotation;
            Refresh(clone);
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject clone = new GameObject(source.name, false) { mActiveSelf = source.mActiveSelf };
            clone.transform.Attach(parent);
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.rotation = source.transform.rotation;
            sObjects.Add(clone);
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component component in source.mComponents)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.mGameObject = clone;
                clone.mComponents.Add(copy);
                map[component] = copy;
                pairs.Add((component, copy));
            }
            foreach (Transform child in source.transform.mChildren)
            {
                CloneTree(child.gameObject, clone.transform, map, pairs);
            }
            return clone;
        }

        /// <summary>
        /// Copies public and [SerializeField] fields; references into the cloned hierarchy point at
        /// the clones. Other fields keep their initializers.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField))) || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        continue;
                    }
                    object value = field.GetValue(from);
                    // Arrays of Object references get a new array with remapped entries. Any other
                    // reference value, such as a List or an array of other elements, is shared
                    // between original and clone, whereas Unity's Instantiate gives serialized
                    // lists and arrays copies of their own.
                    if (value is Array array && typeof(Object).IsAssignableFrom(field.FieldType.GetElementType()))
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            copy.SetValue(Map(copy.GetValue(i), map), i);
                        }
                        value = copy;
                    }
                    field.SetValue(to, Map(value, map));
                }
            }
        }

        private static object Map(object value, Dictionary<object, object> map)
        {
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        /// <summary>
        /// Sends the activation or deactivation messages that a change of state calls for, down
        /// the hierarchy.
        /// </summary>
        internal static void Refresh(GameObject obj)
        {
            bool live = obj.InScene;
            if (live == obj.mLive)
            {
                return;
            }
            obj.mLive = live;
            foreach (Component component in obj.mComponents.ToArray())
            {
                if (obj.mLive != live)
                {
                    return;
                }
                if (component is Behaviour behaviour)
                {
                    if (live)
                    {
                        Wake(behaviour);
                    }
                    else
                    {
                        Sleep(behaviour);
                    }
                }
            }
            foreach (Transform child in obj.transform.mChildren.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>
        /// Awake the first time, then OnEnable or OnDisable as the enabled flag asks.
        /// </summary>
        internal static void Wake(Behaviour behaviour)
        {
            if (!behaviour.gameObject.mLive)
            {
                return;
            }
            if (!behaviour.mAwoken)
            {
                behaviour.mAwoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.mOnEnabled && behaviour.gameObject.mLive)
            {
                behaviour.mOnEnabled = true;
                Send(behaviour, "OnEnable");
            }
            else if (!behaviour.enabled && behaviour.mOnEnabled)
            {
                behaviour.mOnEnabled = false;
                Send(behaviour, "OnDisable");
            }
        }

        private static void Sleep(Behaviour behaviour)
        {
            if (behaviour.mOnEnabled)
            {
                behaviour.mOnEnabled = false;
                Send(behaviour, "OnDisable");
            }
            sRoutines.RemoveAll(r => r.mOwner == behaviour);
        }

        internal static void DestroyLater(GameObject obj, float seconds)
        {
            sDestroys.Add((obj, sTime + seconds));
        }

        private static void DestroyNow(GameObject obj)
        {
            if (obj.mDestroyed)
            {
                return;
            }
            // Destroyed behaviours get only OnDisable. Unlike Unity, this stub never sends
            // OnDestroy.
            MarkDestroyed(obj);
            Refresh(obj);
            obj.transform.Attach(null);
        }

        private static void MarkDestroyed(GameObject obj)
        {
            obj.mDestroyed = true;
            sObjects.Remove(obj);
            foreach (Transform child in obj.transform.mChildren)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine entry = new Routine { mOwner = owner, mRoutine = routine };
            sRoutines.Add(entry);
            Resume(entry);
        }

        private static void Resume(Routine routine)
        {
            bool more;
            try
            {
                more = routine.mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                sRoutines.Remove(routine);
                return;
            }
            // Any yielded value other than WaitForSeconds, including a yielded IEnumerator, only
            // waits for the next frame. Unity would run that IEnumerator as a nested coroutine and
            // resume this one when it ends.
            WaitForSeconds wait = routine.mRoutine.Current as WaitForSeconds;
            routine.mResumeAt = sTime + (wait != null ? wait.mSeconds : STEP / 2);
        }

        private static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> behaviours = new List<Behaviour>();
            foreach (GameObject obj in sObjects.ToArray())
            {
                if (obj.mLive)
                {
                    foreach (Component component in obj.mComponents)
                    {
                        if (component is Behaviour behaviour)
                        {
                            behaviours.Add(behaviour);
                        }
                    }
                }
            }
            return behaviours;
        }

        /// <summary>
        /// Calls the message on the most derived class that declares it, private ones in base
        /// classes included. As in the engine, an exception is logged and the frame goes on.
        /// </summary>
        private static void Send(Behaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!sMessages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                sMessages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        private static void Report(Exception e)
        {
            // Exceptions are written to standard error rather than passed to Unity's log.
            Console.Error.WriteLine(e);
        }
    }
}
