// Stand-in for the Unity engine (not the engine itself): renderers, materials, textures, text
// meshes, particles and the camera. Nothing is drawn; the values are kept so that scripts and
// the start program's `screen` can read them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>A blank (fully transparent) image of the given size until pixels are set.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = string.Empty;
        }

        public Color GetPixel(int x, int y)
        {
            // Outside the image this gives clear; the engine clamps or repeats the coordinates
            // according to the texture's wrap mode.
            if (pixels == null || x < 0 || y < 0 || x >= width || y >= height) return Color.clear;
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            if (pixels == null) pixels = new Color[width * height];
            pixels[y * width + x] = color;
        }

        public void Apply() { }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a shader here; the engine returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; name = shader.name; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }
    }

    public class Renderer : Component
    {
        private Material ownMaterial;

        public bool enabled = true;

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material(Shader.Find("Diffuse"))); }
            set { ownMaterial = value; }
        }

        internal override void CopyFrom(Component original)
        {
            ownMaterial = new Material(((Renderer)original).material);
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public int fontSize;
        public FontStyle fontStyle;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    /// <summary>With autodestruct set, the object goes once its particles are done (one second).</summary>
    public class ParticleAnimator : Component
    {
        private const float ParticleLifetime = 1f;
        private float doneTimer;

        public bool autodestruct;

        internal override void Tick(float deltaTime)
        {
            if (!autodestruct) return;
            doneTimer += deltaTime;
            if (doneTimer > ParticleLifetime) Destroy(gameObject);
        }
    }

    /// <summary>A plain perspective camera looking along its forward axis.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                // The first enabled camera is taken; the engine's main camera is the first enabled
                // one tagged MainCamera.
                foreach (GameObject gameObject in Engine.SceneObjects())
                {
                    Camera camera = gameObject.GetComponent<Camera>();
                    if (camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }

        private float TanHalfFov { get { return (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        private float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>Screen pixels with origin bottom left.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Vector3 local = new Vector3(nx * TanHalfFov * Aspect, ny * TanHalfFov, 1f);
            // The ray starts at the camera position; the engine's starts on the near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>Screen pixels with origin bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (local.z <= 1e-4f) return new Vector3(0, 0, local.z);
            float nx = local.x / (local.z * TanHalfFov * Aspect);
            float ny = local.y / (local.z * TanHalfFov);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class AudioClip : Object { }

    /// <summary>No sound is made: a play is noted so the start program can print it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;

        public void Play()
        {
            if (clip != null) Engine.soundsPlayed.Add(clip.name);
        }
    }

    /// <summary>A named clip of the character's animation: its time, length and speed.</summary>
    public class AnimationState
    {
        public string name;
        public float time;
        public float length;
        public float speed = 1f;
        internal bool playing;
    }

    public class Animation : Behaviour, System.Collections.IEnumerable
    {
        private List<AnimationState> states = new List<AnimationState>();

        public void AddClip(string clipName, float length)
        {
            states.Add(new AnimationState { name = clipName, length = length });
        }

        public bool isPlaying { get { return states.Exists(s => s.playing); } }

        public bool Play(string clipName)
        {
            AnimationState state = states.Find(s => s.name == clipName);
            if (state == null) return false;
            foreach (AnimationState other in states) other.playing = false;
            // Play always rewinds here; the engine leaves a clip that is already playing at its
            // current time.
            state.time = 0;
            state.playing = true;
            return true;
        }

        /// <summary>
        /// No blending: the clip starts at once, as with Play, where the engine fades over 0.3
        /// seconds by default.
        /// </summary>
        public void CrossFade(string clipName) { Play(clipName); }

        public void Rewind(string clipName)
        {
            AnimationState state = states.Find(s => s.name == clipName);
            if (state != null) state.time = 0;
        }

        public void Stop()
        {
            foreach (AnimationState state in states) state.playing = false;
        }

        internal override void Tick(float deltaTime)
        {
            foreach (AnimationState state in states)
            {
                if (!state.playing) continue;
                state.time += deltaTime * state.speed;
                if (state.time >= state.length) state.playing = false;
            }
        }

        internal override void CopyFrom(Component original)
        {
            states = ((Animation)original).states.ConvertAll(s => new AnimationState { name = s.name, length = s.length, speed = s.speed });
        }

        public System.Collections.IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
    }
}
