// Stand-in for the Unity engine: assets (Texture2D, Sprite, AudioClip, TextAsset, AnimationCurve, AssetBundle, ...)
// and the audio and rendering components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }

        /// <summary>Takes the size from PNG bytes; false (size kept) for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's corner, as Unity reports it.</summary>
        public Vector2 pivot { get; private set; }
        public Vector4 border { get; private set; }

        Sprite() { }

        /// <summary>pivot is given normalized (0..1), as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        AudioClip() { }

        /// <summary>A clip of lengthSamples / frequency seconds (no sound data).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
        public override string ToString() => m_Text;
    }

    public class RuntimeAnimatorController : Object { }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluate interpolates linearly between the keys and holds the end values outside them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys.OrderBy(k => k.time).ToArray(); }

        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (time <= b.time) return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }

    /// <summary>Holds the assets the host registered under the bundle's name (EngineHost.RegisterAssetBundle).</summary>
    public sealed class AssetBundle : Object
    {
        internal Object[] assets;

        internal static AssetBundle FromBytes(byte[] bytes)
        {
            string text = Encoding.UTF8.GetString(bytes ?? new byte[0]).Trim();
            string name = text.StartsWith("assetbundle:") ? text.Substring("assetbundle:".Length) : null;
            if (name == null || !EngineHost.bundles.TryGetValue(name, out Object[] assets))
            {
                Debug.LogError("The AssetBundle can't be loaded: no bundle registered for its data.");
                return null;
            }
            return new AssetBundle { name = name, assets = assets };
        }

        /// <summary>The assets' names in lower case.</summary>
        public string[] GetAllAssetNames() => assets.Select(a => a.name.ToLowerInvariant()).ToArray();

        /// <summary>"Assets/&lt;name&gt;.unity" when a scene of the bundle's name is registered.</summary>
        public string[] GetAllScenePaths() => EngineHost.HasScene(name) ? new[] { "Assets/" + name + ".unity" } : new string[0];

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            string n = Path.GetFileNameWithoutExtension(name);
            foreach (Object a in assets)
                if (string.Equals(a.name, n, StringComparison.OrdinalIgnoreCase) && Resources.As(a, type) is Object found) return found;
            return null;
        }

        /// <summary>The registered assets stay alive (they are shared by every load of the bundle).</summary>
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        float m_Volume = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float startTime;

        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        /// <summary>Playing in game time: until the clip's length has passed, or forever when looping.</summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            if (clip == null) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true;
            startTime = Time.time;
        }
        public void Pause() => playing = false;
        public void Stop() => playing = false;

        internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
        internal override void EngineDisable() => Stop();
    }

    public sealed class SpriteRenderer : Component
    {
        public int sortingOrder;
        public Sprite sprite;
    }

    public sealed class Canvas : Behaviour { }
}
