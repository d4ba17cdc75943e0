// Stand-ins for Unity's built-in components and assets. They keep what is set on them and draw or play nothing;
// an Animator's trigger raises the animation event its placeholder clip names (in the prefab file) after one short
// clip length, Rigidbody's relative torque changes angularVelocity, and Texture2D encodes a real PNG of its pixels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    // The clips are art and not here. A trigger whose placeholder clip raises an animation event has it in clipEvents,
    // "trigger:Method(argument)"; as in Unity, the clip calls the method on the animator's own object at its end,
    // clipLength after the trigger.
    public class Animator : Behaviour
    {
        const float clipLength = 0.5f;
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        List<(float at, string method, string argument)> playing = new List<(float, string, string)>();
        public string[] clipEvents = new string[0];
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v; }
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            foreach (var e in clipEvents.Where(e => e.StartsWith(name + ":")))
            {
                var call = e.Substring(name.Length + 1).TrimEnd(')').Split('(');
                playing.Add((Time.time + clipLength, call[0], call[1]));
            }
        }

        internal void RaiseEvents()
        {
            foreach (var e in playing.Where(e => Time.time >= e.at).ToArray())
            {
                playing.Remove(e);
                foreach (var c in gameObject.components.ToArray())
                {
                    var type = c.GetType().GetMethod(e.method)?.GetParameters()[0].ParameterType;
                    if (type != null) Lifecycle.Call(c, e.method, type.IsEnum ? Enum.Parse(type, e.argument) : Convert.ChangeType(e.argument, type, CultureInfo.InvariantCulture));
                }
            }
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, even for a clip that does not loop, unlike
        /// Unity, where it turns false when such a clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Shader : Object
    {
        static Dictionary<string, int> ids = new Dictionary<string, int>();
        public static Shader Find(string name) { return Player.assets.Values.OfType<Shader>().FirstOrDefault(s => s.name == name); }
        public static int PropertyToID(string name)
        {
            // IDs here are 1, 2, 3 and so on, in the order names are first asked for, and are not
            // Unity's numbers, so only compare IDs that this method gave during the run.
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        Dictionary<int, float> floats = new Dictionary<int, float>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(int nameID) { return floats.TryGetValue(nameID, out var v) ? v : 0; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out var v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material[] materials = new Material[0];
        public Material material { get { return materials.FirstOrDefault(); } set { materials = new[] { value }; } }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer { }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Only ForceMode.Acceleration is handled; every other mode throws, unlike Unity, which
            // accepts them all, and the change lands at once rather than in a physics step.
            if (mode != ForceMode.Acceleration) throw new NotSupportedException(mode.ToString());
            var w = angularVelocity + transform.rotation * torque * Time.deltaTime;
            angularVelocity = w.magnitude > maxAngularVelocity ? w * (maxAngularVelocity / w.magnitude) : w;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Player.behaviours.OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera"); }
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class ParticleSystem : Component
    {
        public class MainModule
        {
            public float startLifetime;
        }
        public MainModule main = new MainModule();
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            // The format is ignored and every pixel takes 3 bytes, so an RGBA32 texture keeps no
            // alpha here and encodes as RGB, unlike Unity.
            pixels = new byte[width * height * 3];
        }

        // The screen is blank: what is read is black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Array.Clear(pixels, 0, pixels.Length);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(pixels, y * width * 3, width * 3);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var n = new byte[4];
            BigEndian(n, 0, data.Length);
            s.Write(n);
            s.Write(body);
            uint crc = 0xffffffff;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(n, 0, (int)~crc);
            s.Write(n);
        }
    }
}
