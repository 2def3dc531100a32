// Stand-in for Unity's built-in components and assets (Renderer, Material, Texture, Sprite, Camera, Animator, AudioSource, Collider...), plain data holders for running the game's scripts outside Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        [SerializeField] Material mat;

        public Material material
        {
            // Unity's getter gives each renderer its own copy of the shared material; this stub
            // returns one stored Material and makes an empty one on first use.
            get { return mat ?? (mat = new Material()); }
            set { mat = value; }
        }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.localScale); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetTexture(string propertyName, Texture texture)
        {
            properties[propertyName] = texture;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            properties[propertyName] = vector;
        }
    }

    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public void Apply()
        {
            // Unity uploads the pixels to the GPU here; there is none to upload to.
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Engine.Find(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Only an unrotated orthographic camera is modelled here, while Unity also handles
            // rotation and perspective. For example, with orthographicSize 5 on a 600-pixel-high
            // screen, one pixel is 10/600 world units.
            float unit = orthographicSize * 2f / Screen.height;
            return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = orthographicSize * 2f / Screen.height;
            Vector3 d = p - transform.position;
            return new Vector3(d.x / unit + Screen.width / 2f, d.y / unit + Screen.height / 2f, d.z);
        }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state; // the state the last trigger took it to

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            state = name;
        }
    }

    public class AudioClip : Object
    {
    }

    // Says in the log which looped clip (the music) starts playing; one-shot effects stay quiet.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing;
        int playedFrame;

        public bool isPlaying
        {
            // Unity reports a non-looping source as playing until its clip ends; this stub has no
            // clip length, so it counts such a source as playing only in the frame Play was
            // called.
            get { return playing && (loop || Time.frameCount == playedFrame); }
        }

        public void Play()
        {
            playing = clip != null;
            playedFrame = Time.frameCount;
            if (playing && loop)
            {
                Debug.Log("AudioSource " + name + " plays " + clip.name);
            }
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // Unity mixes the clip over what the source plays; there is no sound to mix here.
        }
    }

    public class LensFlare : Behaviour
    {
        public float brightness;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Collider2D : Behaviour
    {
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
            // Gizmos are drawn only in Unity's editor.
        }
    }
}
