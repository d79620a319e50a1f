// Stand-in for the Unity engine's services, assets, components and attributes that src/ uses:
// Time, Input, Screen, Camera, Resources, Debug, Application, WaitForSeconds, Sprite, AudioClip,
// TextAsset, SpriteRenderer, AudioSource, Animator, ParticleSystem. Nothing is drawn or heard:
// the speaker is a line on standard output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Simulation.STEP;
        public static float fixedDeltaTime => Simulation.STEP;
    }

    /// <summary>
    /// Mouse button 0 only. Press, MoveTo and Release are the host's side of the pointer.
    /// </summary>
    public static class Input
    {
        private static bool sHeld;
        private static bool sDown;
        private static bool sUp;

        /// <summary>
        /// In screen pixels.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && sDown;
        public static bool GetMouseButton(int button) => button == 0 && sHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && sUp;

        public static void Press(Vector2 screenPosition)
        {
            mousePosition = screenPosition;
            sHeld = true;
            sDown = true;
        }

        public static void MoveTo(Vector2 screenPosition)
        {
            mousePosition = screenPosition;
        }

        public static void Release()
        {
            sHeld = false;
            sUp = true;
        }

        internal static void EndFrame()
        {
            sDown = false;
            sUp = false;
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>
    /// Orthographic, over the pixel rect that its viewport rect gives on the screen.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float mOrthographicSize = 5f;
        [SerializeField] private Rect mRect = new Rect(0f, 0f, 1f, 1f);

        public float orthographicSize
        {
            get => mOrthographicSize;
            set => mOrthographicSize = value;
        }

        public Rect rect
        {
            get => mRect;
            set => mRect = value;
        }

        /// <summary>
        /// An enabled camera on an active object in the scene.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject obj in Simulation.sObjects)
                {
                    Camera camera = obj.GetComponent<Camera>();
                    if (camera != null && camera.enabled && obj.InScene)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 center = transform.position;
            return new Vector3(
                center.x + ((screen.x - mRect.x * Screen.width) / PixelWidth * 2f - 1f) * HalfWidth,
                center.y + ((screen.y - mRect.y * Screen.height) / PixelHeight * 2f - 1f) * mOrthographicSize,
                center.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 center = transform.position;
            return new Vector3(
                mRect.x * Screen.width + ((world.x - center.x) / HalfWidth + 1f) / 2f * PixelWidth,
                mRect.y * Screen.height + ((world.y - center.y) / mOrthographicSize + 1f) / 2f * PixelHeight,
                world.z - center.z);
        }

        private float PixelWidth => mRect.width * Screen.width;
        private float PixelHeight => mRect.height * Screen.height;
        private float HalfWidth => mOrthographicSize * PixelWidth / PixelHeight;
    }

    /// <summary>
    /// Finds an asset that the host registered under its path, or a file under Resources/ beside
    /// the program: .csv and .txt give a TextAsset, .png a Sprite, .wav an AudioClip.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (sAssets.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".csv") || File.Exists(file + ".txt"))
            {
                asset = new TextAsset(File.ReadAllText(File.Exists(file + ".csv") ? file + ".csv" : file + ".txt")) { name = name };
            }
            else if (File.Exists(file + ".png"))
            {
                asset = new Sprite { name = name };
            }
            else if (File.Exists(file + ".wav"))
            {
                asset = new AudioClip { name = name };
            }
            if (asset != null)
            {
                sAssets[path] = asset;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    /// <summary>
    /// The console is standard error, so that standard output stays the screen.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        private static string sPersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity-standin");

        /// <summary>
        /// The per-user data folder; the host or a test may point it elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(sPersistentDataPath).FullName;
            set => sPersistentDataPath = value;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class SpriteRenderer : Component
    {
        [SerializeField] private Sprite mSprite;
        [SerializeField] private Color mColor = Color.white;

        public Sprite sprite
        {
            get => mSprite;
            set => mSprite = value;
        }

        public Color color
        {
            get => mColor;
            set => mColor = value;
        }
    }

    /// <summary>
    /// Play and PlayOneShot each print one line naming the clip.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip mClip;

        public AudioClip clip
        {
            get => mClip;
            set => mClip = value;
        }

        public void Play() => Console.WriteLine("sound: " + mClip?.name + " (play)");

        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip?.name + " (one shot)");
    }

    public sealed class Animator : Behaviour
    {
        private readonly List<string> mTriggers = new List<string>();

        /// <summary>
        /// The triggers set so far, oldest first.
        /// </summary>
        public IReadOnlyList<string> triggers => mTriggers;

        public void SetTrigger(string name) => mTriggers.Add(name);
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
