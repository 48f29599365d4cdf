// Stand-in for the Unity engine (assembly UnityEngine): assets (no art exists here, so a loaded
// asset is a blank of the asked type), downloads (no network: the content server's files answer
// http URLs, anything else ends with an error) and the yield instructions that coroutines wait on.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		readonly int channels;
		readonly byte[] pixels;

		Texture2D() : this(8, 8, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			channels = format == TextureFormat.RGB24 ? 3 : 4;
			pixels = new byte[width * height * channels];
		}

		// Nothing is rendered, so the screen it reads is black, as the pixels already are.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		// A real PNG of the pixels (8-bit RGB or RGBA, no filtering).
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					z.Write(pixels, y * width * channels, width * channels);
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			header[9] = (byte)(channels == 3 ? 2 : 6);
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var b = new byte[data.Length + 12];
			BigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < b.Length - 4; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(b, b.Length - 4, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Color color { get; set; }
		Material() { color = Color.white; }
		public Material(Shader shader) : this() { name = shader == null ? "" : shader.name; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AssetBundle : Object
	{
		public Object Load(string name, Type type) { return Engine.Blank(type, name); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Resources
	{
		// The game's Resources folder keeps its prefabs under Game/ and its textures elsewhere
		// (Game/Table holds the table textures); an untyped load gives the matching blank.
		public static Object Load(string path)
		{
			bool prefab = path.StartsWith("Game/") && !path.StartsWith("Game/Table/");
			return Load(path, prefab ? typeof(GameObject) : typeof(Texture2D));
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			Object loaded;
			string key = type.FullName + ":" + path;
			if (!Engine.loaded.TryGetValue(key, out loaded))
				Engine.loaded[key] = loaded = Engine.Blank(type, path.Substring(path.LastIndexOf('/') + 1));
			return loaded;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return new T[] { Load<T>(path) }; }
	}

	// No network outside the engine: a request is done on the next frame. An http URL is answered
	// with the bytes of the file at its path under Engine.ContentFolder, the content server's files;
	// any other request, or one for a file it does not have, ends with an error and no data.
	public class WWW : IDisposable
	{
		readonly string url;
		readonly byte[] bytes;
		readonly int frame = Engine.frameCount;
		public WWW(string url)
		{
			this.url = url;
			string file = url.StartsWith("http://") ? Path.Combine(Engine.ContentFolder, new Uri(url).LocalPath.TrimStart('/')) : null;
			if (File.Exists(file)) bytes = File.ReadAllBytes(file);
		}
		public bool isDone { get { return Engine.frameCount > frame; } }
		public string error { get { return isDone && bytes == null ? "Could not resolve host: no network (" + url + ")" : null; } }
		public int size { get { return isDone && bytes != null ? bytes.Length : 0; } }
		// The image's size from its PNG header; its pixels stay blank, as nothing is drawn.
		public Texture2D texture { get { return size > 0 ? new Texture2D(BigEndianInt(16), BigEndianInt(20), TextureFormat.RGBA32, false) : null; } }
		int BigEndianInt(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
		public AssetBundle assetBundle { get { return null; } }
		public ThreadPriority threadPriority { get; set; }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly Dictionary<string, byte[]> fields = new Dictionary<string, byte[]>();
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { fields[fieldName] = contents; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1 : 0; } }
	}
}
