// Stand-in for the Unity engine (not the real one): renderers, textures, audio (state only), the
// orthographic camera (1 world unit = 1 pixel, centred on its position) and an Animator that keeps
// its parameters and plays the clips the scene gives it, sending each clip's end messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// This stub keeps only the texture and ignores rect and pivot, unlike Unity, where they
        /// set which part of the texture the sprite shows and where its origin lies.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class Material : Object
    {
        /// <summary>
        /// This stub drops the value, unlike Unity, which sets the named property on the material's
        /// shader.
        /// </summary>
        public void SetFloat(string name, float value) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] Material _material;

        /// <summary>
        /// Unity's getter gives the renderer its own copy of the shared material; this stub makes a
        /// new blank Material on first use and returns that same one afterwards.
        /// </summary>
        public Material material { get { return _material ?? (_material = new Material()); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        /// <summary>
        /// These bodies are empty, so nothing is played or stopped, unlike Unity's AudioSource,
        /// which plays the clip.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(position.x - p.x + Screen.width / 2, position.y - p.y + Screen.height / 2, position.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(position.x + p.x - Screen.width / 2, position.y + p.y - Screen.height / 2, position.z + p.z);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>A clip: started on entry (no parameter) or by a bool or trigger; its end messages go to the object.</summary>
        [Serializable]
        public class Clip
        {
            public string parameter;
            public float length;
            public string[] endMessages;
        }

        public List<Clip> clips = new List<Clip>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] Clip playing;
        [NonSerialized] float playTime;
        [NonSerialized] bool entered;

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (value)
            {
                Play(name);
            }
        }

        public void SetTrigger(string name) { Play(name); }
        public void StopPlayback() { playing = null; }

        void Play(string parameter)
        {
            Clip clip = clips.Find(c => (c.parameter ?? string.Empty) == (parameter ?? string.Empty));
            if (clip != null && clip != playing)
            {
                playing = clip;
                playTime = 0;
            }
        }

        internal void Tick(float deltaTime)
        {
            if (!entered)
            {
                entered = true;
                Play(null);
            }
            if (playing == null)
            {
                return;
            }
            playTime += deltaTime;
            if (playTime >= playing.length)
            {
                Clip ended = playing;
                playing = null;
                foreach (string message in ended.endMessages)
                {
                    foreach (Component c in gameObject.components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            Engine.SendMessage(c, message);
                        }
                    }
                }
            }
        }
    }
}
