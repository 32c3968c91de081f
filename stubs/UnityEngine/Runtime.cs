// Stand-in for the Unity engine's runtime services: PlayerPrefs (a file under persistentDataPath),
// Debug (the console), Resources (files shipped in the game's Resources folder), textures and
// sprites (sizes read from PNG/JPEG bytes, no decoder), Screen, SystemInfo and Input (set by the host).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_Path;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || s_Path != path)
                {
                    s_Path = path;
                    s_Values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        static string Get(string key, char type)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = "s:" + value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void Save()
        {
            Dictionary<string, string> values = Values;
            File.WriteAllText(s_Path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public static class Debug
    {
        static void Write(string prefix, object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + text);
            // The stack trace given to log listeners is always empty here. Unity passes the stack
            // trace of the logging call.
            Application.RaiseLog(text, "", type);
        }

        public static void Log(object message) { Write("", message, LogType.Log); }
        public static void LogWarning(object message) { Write("Warning: ", message, LogType.Warning); }
        public static void LogError(object message) { Write("Error: ", message, LogType.Error); }
        public static void LogException(Exception exception) { Write("Exception: ", exception, LogType.Exception); }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    public static class Resources
    {
        /// <summary>Loads a file from the Resources folder shipped beside the program, by its path without extension.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                if (typeof(T) == typeof(TextAsset))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) } as T;
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(File.ReadAllBytes(file));
                if (typeof(T) == typeof(Sprite))
                    return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) as T;
                return tex as T;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public enum TextureWrapMode { Repeat }

    public class Texture : Object
    {
        protected int m_Width, m_Height;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    /// <summary>Keeps the encoded bytes it was loaded from and reads only their size; pixels set in code are kept.</summary>
    public class Texture2D : Texture
    {
        Color[] m_Pixels;
        byte[] m_Encoded;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>The PNG or JPEG bytes last loaded, as they were given.</summary>
        public byte[] EncodedBytes { get { return m_Encoded; } }

        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ReadSize(data, out w, out h))
                return false;
            m_Encoded = data;
            m_Width = w;
            m_Height = h;
            // The pixel array is left at default colors (all components zero) rather than filled
            // with the decoded image, so GetPixel after loading reads zeros. Unity's LoadImage
            // decodes the pixels.
            m_Pixels = new Color[w * h];
            return true;
        }

        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24)
                return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    byte marker = d[i + 1];
                    int length = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % m_Width) + m_Width) % m_Width;
                y = ((y % m_Height) + m_Height) % m_Height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, m_Width - 1);
                y = Mathf.Clamp(y, 0, m_Height - 1);
            }
            return y * m_Width + x;
        }

        public Color GetPixel(int x, int y) { return m_Pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color c) { m_Pixels[Index(x, y)] = c; }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        }

        public void Apply() { }

        /// <summary>The PNG it was loaded from, else its pixels written as a PNG (JPEG data is not decoded here).</summary>
        public byte[] EncodeToPNG()
        {
            // A texture loaded from a PNG returns those same bytes even after SetPixel or
            // SetPixels changed its pixels. Unity encodes the current pixels.
            if (m_Encoded != null && m_Encoded[0] == 0x89)
                return (byte[])m_Encoded.Clone();
            MemoryStream raw = new MemoryStream();
            using (System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
            {
                for (int y = m_Height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < m_Width; x++)
                    {
                        Color c = m_Pixels[y * m_Width + x];
                        z.Write(new[] { ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a) }, 0, 4);
                    }
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, m_Width);
            BigEndian(header, 4, m_Height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte ToByte(float v)
        {
            return (byte)Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(MemoryStream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] end = new byte[4];
            BigEndian(end, 0, (int)~crc);
            png.Write(end, 0, 4);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are dropped here, unlike Unity's Sprite, which keeps them.
            return new Sprite { texture = texture };
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This is a fixed value here. Unity reports the device's own model.
        /// </summary>
        public static string deviceModel { get { return "PC"; } }
    }

    public enum KeyCode
    {
        Alpha1 = 49, Alpha2,
        RightArrow = 275, LeftArrow
    }

    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    /// <summary>Keys, mouse and touches for this frame, as the host set them.</summary>
    public static class Input
    {
        internal static bool s_MouseDown;
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static Touch[] touches = new Touch[0];

        public static int touchCount { get { return touches.Length; } }
        /// <summary>
        /// Only button 0 can report a press here. Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        internal static void EndFrame()
        {
            s_MouseDown = false;
            s_KeysDown.Clear();
        }
    }

    public static class TouchScreenKeyboard
    {
        public static bool hideInput;
    }
}
