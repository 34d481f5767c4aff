/*
 * Stand-in for the Unity engine (not rebuilt here): what the scripts set on the screen, the camera
 * and the speakers. Nothing is drawn or played: meshes, materials, renderers and text keep what is
 * set, particle systems count what they emit, audio sources keep their clip and know when it has
 * run out, and the camera turns screen points into rays and world points (1280 x 720, perspective).
 * Font gives a blank placeholder glyph for each printable ASCII character.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv1 = new Vector2[0];
        public Color[] colors = new Color[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            uv1 = new Vector2[0];
            colors = new Color[0];
        }

        public void RecalculateNormals()
        {
            normals = new Vector3[vertices.Length];
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = -Vector3.forward;
            }
        }

        /// <summary>Nothing is drawn here, so there are no bounds to keep.</summary>
        public void RecalculateBounds()
        {
        }

        internal override Object CloneObject()
        {
            Mesh copy = new Mesh();
            copy.vertices = (Vector3[])vertices.Clone();
            copy.normals = (Vector3[])normals.Clone();
            copy.triangles = (int[])triangles.Clone();
            copy.uv = (Vector2[])uv.Clone();
            copy.uv1 = (Vector2[])uv1.Clone();
            copy.colors = (Color[])colors.Clone();
            copy.name = name;
            return copy;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        bool _Instanced;

        /// <summary>This filter's own copy of the shared mesh, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (!_Instanced)
                {
                    sharedMesh = sharedMesh != null ? (Mesh)Instantiate(sharedMesh) : new Mesh();
                    _Instanced = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                _Instanced = true;
            }
        }

        internal override Object CloneObject()
        {
            MeshFilter copy = (MeshFilter)base.CloneObject();
            copy._Instanced = false;
            return copy;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> _Colors = new Dictionary<string, Color>();
        Dictionary<string, float> _Floats = new Dictionary<string, float>();
        public int renderQueue = 2000;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>White for a colour that was never set.</summary>
        public Color GetColor(string propertyName)
        {
            Color c;
            return _Colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetColor(string propertyName, Color color) { _Colors[propertyName] = color; }

        public float GetFloat(string propertyName)
        {
            float f;
            return _Floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetFloat(string propertyName, float value) { _Floats[propertyName] = value; }

        internal override Object CloneObject()
        {
            Material copy = (Material)base.CloneObject();
            copy._Colors = new Dictionary<string, Color>(_Colors);
            copy._Floats = new Dictionary<string, float>(_Floats);
            return copy;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool _Instanced;

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_Instanced)
                {
                    sharedMaterial = sharedMaterial != null ? (Material)Instantiate(sharedMaterial) : new Material();
                    _Instanced = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                _Instanced = true;
            }
        }

        internal override Object CloneObject()
        {
            Renderer copy = (Renderer)base.CloneObject();
            copy._Instanced = false;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Host.Live<Camera>().Find(c => c.enabled && c.tag == "MainCamera"); }
        }

        /// <summary>The direction in the camera's space through a screen point, with a z of 1.</summary>
        Vector3 Direction(Vector3 screen)
        {
            float x = rect.x * Screen.width;
            float y = rect.y * Screen.height;
            float w = rect.width * Screen.width;
            float h = rect.height * Screen.height;
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(((screen.x - x) / w * 2f - 1f) * t * w / h, ((screen.y - y) / h * 2f - 1f) * t, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position, transform.rotation * Direction(position));
        }

        /// <summary>The point at position.z in front of the camera, under the screen point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (Direction(position) * position.z);
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public enum TextAlignment { Left, Center, Right }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public struct CharacterInfo
    {
        public Rect uv;
        public Rect vert;
        public float width;
        public bool flipped;
    }

    /// <summary>A blank placeholder: each printable ASCII character is a half-unit-wide box.</summary>
    public class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            info = new CharacterInfo();
            if (ch < ' ' || ch > '~')
            {
                return false;
            }
            info.uv = new Rect(0, 0, 1, 1);
            info.vert = new Rect(0, 0, 0.5f, 1f);
            info.width = 0.5f;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        public int particleCount;

        public void Emit(int count) { particleCount += count; }
    }

    /// <summary>Particles never die here: particleCount is what Emit has emitted.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit;
        public Vector3 worldVelocity;
        public int particleCount;

        public void Emit(int count) { particleCount += count; }
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>A clip of the length that a WAV file's header gives.</summary>
        internal static AudioClip FromWav(byte[] data)
        {
            AudioClip clip = new AudioClip();
            int byteRate = 0;
            for (int i = 12; i + 8 <= data.Length; )
            {
                string id = System.Text.Encoding.ASCII.GetString(data, i, 4);
                int size = System.BitConverter.ToInt32(data, i + 4);
                if (id == "fmt ")
                {
                    byteRate = System.BitConverter.ToInt32(data, i + 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    clip.length = (float)size / byteRate;
                }
                i += 8 + size + (size & 1);
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        bool _Playing;
        float _StartTime;

        /// <summary>Playing from Play until Stop, or until the clip has run out at this pitch.</summary>
        public bool isPlaying
        {
            get
            {
                return _Playing && clip != null
                    && (loop || pitch == 0 || Time.realtimeSinceStartup - _StartTime < clip.length / Mathf.Abs(pitch));
            }
        }

        public void Play()
        {
            _Playing = true;
            _StartTime = Time.realtimeSinceStartup;
        }

        public void Stop() { _Playing = false; }
    }

    /// <summary>Editor drawing; nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
