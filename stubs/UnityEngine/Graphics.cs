// Stand-in for Unity's textures, sprites, materials, meshes, renderers, camera, canvas,
// animator and audio. Images are read and written through StbImageSharp / StbImageWriteSharp;
// nothing is drawn: what the screen shows to ReadPixels is blank, at the right size.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Pixels are kept bottom row first, index y * width + x, as in the engine.</summary>
    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        public TextureFormat format;

        /// <summary>
        /// The mipmap argument is ignored in this stub, so no mip levels exist; Unity's
        /// two-argument constructor makes an RGBA32 texture with mipmaps.
        /// </summary>
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        public Color[] GetPixels() { return pixels.Select(p => (Color)p).ToArray(); }
        public Color[] GetPixels(int x, int y, int w, int h)
        {
            var r = new Color[w * h];
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++) r[j * w + i] = pixels[(y + j) * width + x + i];
            return r;
        }
        public void SetPixels(Color[] colors) { for (int i = 0; i < pixels.Length && i < colors.Length; i++) pixels[i] = colors[i]; }
        public void SetPixels(int x, int y, int w, int h, Color[] colors)
        {
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++) pixels[(y + j) * width + x + i] = colors[j * w + i];
        }
        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        /// <summary>
        /// Does nothing in this stub because nothing is uploaded or drawn; in Unity, Apply sends
        /// the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        /// <summary>Reallocates to the new size, as the engine does; the content is not kept.</summary>
        public bool Resize(int w, int h)
        {
            width = w; height = h;
            pixels = new Color32[w * h];
            return true;
        }
        public bool Resize(int w, int h, TextureFormat f, bool mipmap) { format = f; return Resize(w, h); }

        /// <summary>
        /// This stub returns true whenever decoding succeeds and leaves format unchanged; Unity
        /// returns false for data it cannot load and switches format to suit the image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = img.Width; height = img.Height;
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int s = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(img.Data[s], img.Data[s + 1], img.Data[s + 2], img.Data[s + 3]);
                }
            return true;
        }

        byte[] TopDown()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    int d = ((height - 1 - y) * width + x) * 4;
                    data[d] = c.r; data[d + 1] = c.g; data[d + 2] = c.b; data[d + 3] = c.a;
                }
            return data;
        }
        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WritePng(TopDown(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToJPG(int quality = 75)
        {
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(TopDown(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, quality);
                return ms.ToArray();
            }
        }

        /// <summary>From RenderTexture.active, or else the screen, which the stand-in keeps blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = false)
        {
            RenderTexture rt = RenderTexture.active;
            for (int j = 0; j < (int)source.height; j++)
                for (int i = 0; i < (int)source.width; i++)
                {
                    int sx = (int)source.x + i, sy = (int)source.y + j;
                    Color32 c = new Color32(0, 0, 0, 255);
                    if (rt != null && sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height) c = rt.buffer.pixels[sy * rt.width + sx];
                    SetPixel(destX + i, destY + j, c);
                }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal Texture2D buffer;
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
        {
            this.width = width; this.height = height;
            buffer = new Texture2D(width, height);
        }
        /// <summary>
        /// Always true and allocates nothing in this stub; Unity creates the GPU resource here.
        /// </summary>
        public bool Create() { return true; }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size / 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

        /// <summary>pivot is given normalised and kept in pixels, as the engine reports it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader in this stub; Unity's Shader.Find returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; name = source.name; }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, Points = 5 }

    public class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        readonly List<int[]> submeshes = new List<int[]> { new int[0] };
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Bounds bounds;

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
        public int[] triangles
        {
            get { return submeshes.SelectMany(s => s).ToArray(); }
            set { submeshes.Clear(); submeshes.Add((int[])value.Clone()); }
        }
        public int subMeshCount
        {
            get { return submeshes.Count; }
            set { while (submeshes.Count < value) submeshes.Add(new int[0]); while (submeshes.Count > value) submeshes.RemoveAt(submeshes.Count - 1); }
        }
        public int[] GetIndices(int submesh) { return (int[])submeshes[submesh].Clone(); }
        public int[] GetTriangles(int submesh) { return GetIndices(submesh); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            // The topology argument is ignored in this stub, and a submesh index past the end
            // grows subMeshCount; Unity stores the topology and reports an out-of-bounds submesh
            // as an error.
            subMeshCount = Math.Max(subMeshCount, submesh + 1);
            submeshes[submesh] = (int[])indices.Clone();
        }
        public void Clear() { m_vertices = new Vector3[0]; uv = new Vector2[0]; uv2 = new Vector2[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 min = m_vertices[0], max = m_vertices[0];
            foreach (Vector3 v in m_vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) / 2, max - min);
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        Material m_material;
        /// <summary>
        /// Gives back the stored instance itself; Unity's Renderer.material hands out an instanced
        /// copy of the shared material.
        /// </summary>
        public Material material { get { if (m_material == null) m_material = new Material((Shader)null); return m_material; } set { m_material = value; } }
        /// <summary>
        /// Only one material is kept in this stub, so the setter drops all entries after the first;
        /// Unity keeps the whole array.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
    }
    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size { get { return sprite == null ? Vector2.zero : new Vector2(sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit); } }
        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds b = sprite.bounds;
                Vector3 s = transform.lossyScale;
                // Only the lossy scale is applied, so a rotated sprite keeps its unrotated
                // extents; Unity's bounds enclose the rotated sprite.
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Math.Abs(b.size.x * s.x), Math.Abs(b.size.y * s.y), 0));
            }
        }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
        public Material[] maskMaterials = new Material[1];
        public Rect maskSize;
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }

    /// <summary>An orthographic camera looking down +z; it renders nothing.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        public float depth;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects.ToArray())
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>
        /// The orthographic field is never read, so projection is always orthographic; Unity
        /// projects in perspective when it is false.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float unit = pixelHeight / (2 * orthographicSize);
            return new Vector3(local.x * unit + pixelWidth / 2f, local.y * unit + pixelHeight / 2f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float unit = pixelHeight / (2 * orthographicSize);
            Vector3 local = new Vector3((s.x - pixelWidth / 2f) / unit, (s.y - pixelHeight / 2f) / unit, s.z);
            return transform.position + transform.rotation * local;
        }
        /// <summary>The renderer is not rebuilt: a target texture is left blank.</summary>
        public void Render() { }
    }

    public class Canvas : Behaviour
    {
        public float planeDistance = 100;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }


    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public float speed = 1;
        /// <summary>
        /// No state machine runs in this stub; names are only added to triggers, the same list Play
        /// adds to.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        public void Play(string stateName) { triggers.Add(stateName); }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public int samples { get; private set; }

        /// <summary>Reads the RIFF header: length = data bytes / byte rate.</summary>
        internal static AudioClip FromWav(byte[] b)
        {
            int channels = BitConverter.ToInt16(b, 22), rate = BitConverter.ToInt32(b, 24), byteRate = BitConverter.ToInt32(b, 28);
            int blockAlign = BitConverter.ToInt16(b, 32);
            int pos = 12, dataLen = 0;
            while (pos + 8 <= b.Length)
            {
                int len = BitConverter.ToInt32(b, pos + 4);
                if (b[pos] == 'd' && b[pos + 1] == 'a' && b[pos + 2] == 't' && b[pos + 3] == 'a') { dataLen = len; break; }
                pos += 8 + len;
            }
            return new AudioClip { channels = channels, frequency = rate, samples = dataLen / Math.Max(1, blockAlign), length = byteRate > 0 ? (float)dataLen / byteRate : 0 };
        }
    }

    /// <summary>The speaker's stand-in: plays nothing, remembers what plays (Host.Played).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        bool playing;
        float startedAt;

        public bool isPlaying { get { return playing && clip != null && (loop || Time.time < startedAt + clip.length); } }
        public float time { get { return clip == null ? 0 : loop ? (Time.time - startedAt) % Math.Max(clip.length, 1e-3f) : Math.Min(Time.time - startedAt, clip.length); } }
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startedAt = Time.time;
            Host.Played.Add(clip.name);
        }
        public void Stop() { playing = false; }
        /// <summary>
        /// Pause works like Stop here, and the playback position is not kept; in Unity, UnPause
        /// resumes from the paused position.
        /// </summary>
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            if (c != null) Host.Played.Add(c.name);
        }
    }
}
