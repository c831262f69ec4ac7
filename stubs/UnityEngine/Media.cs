// Stand-in of the Unity engine's audio, rendering, camera and social services, written from the
// calls that the game makes. Audio is silent (a source plays for its clip's length), nothing is
// drawn (renderers keep their state and bounds), the camera maps world and screen points, and
// Social is the engine's local platform: a local user signs in, the Show*UI calls print a line.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        readonly float m_fLength;
        /// <summary>Host side: a silent clip of the given length in seconds.</summary>
        public AudioClip(string name, float length) { this.name = name; m_fLength = length; }
        public float length { get { return m_fLength; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public int priority = 128;
        [NonSerialized] bool m_bPlaying;
        [NonSerialized] float m_fStart;

        public bool isPlaying
        {
            get { return m_bPlaying && clip != null && (loop || Time.unscaledTime - m_fStart < clip.length); }
        }
        public void Play() { m_bPlaying = clip != null; m_fStart = Time.unscaledTime; }
        public void Stop() { m_bPlaying = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Sprite : Object
    {
        readonly Vector2 m_size;
        /// <summary>Host side: a blank placeholder sprite of the given size in world units.</summary>
        public Sprite(string name, float width, float height) { this.name = name; m_size = new Vector2(width, height); }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_size.x, m_size.y, 0)); } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale, size = sprite.bounds.size;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main
        {
            get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go != null ? go.GetComponent<Camera>() : null; }
        }
        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - c.x) / (2 * HalfWidth) * Screen.width + Screen.width / 2f,
                               (position.y - c.y) / (2 * orthographicSize) * Screen.height + Screen.height / 2f,
                               position.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3((position.x - Screen.width / 2f) / Screen.width * 2 * HalfWidth + c.x,
                               (position.y - Screen.height / 2f) / Screen.height * 2 * orthographicSize + c.y,
                               position.z + c.z);
        }
    }

    public static class Social
    {
        static readonly SocialPlatforms.LocalPlatform s_platform = new SocialPlatforms.LocalPlatform();
        public static SocialPlatforms.ISocialPlatform Active { get { return s_platform; } }
        public static SocialPlatforms.ILocalUser localUser { get { return s_platform.localUser; } }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The engine's built-in local platform: the local user always signs in.</summary>
    public class LocalPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback) { callback(true); }
        }
        readonly LocalUser m_user = new LocalUser();
        public ILocalUser localUser { get { return m_user; } }
        public void ShowAchievementsUI() { Console.WriteLine("[social] achievements UI shown"); }
        public void ShowLeaderboardUI() { Console.WriteLine("[social] leaderboard UI shown"); }
    }
}
