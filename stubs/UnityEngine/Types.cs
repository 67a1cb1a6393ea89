// Stand-in for the Unity engine's value types and static services: vectors, colours, maths, time, the log,
// the application, the device and the clipboard. There is no renderer: sizes are fixed and pictures are blank.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Time reads Host's clock, several services read environment variables, and Texture2D writes a
	/// real PNG by hand, with each chunk's CRC-32, from a zeroed RGB buffer.
	/// </summary>
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}

		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
		public static int Clamp(int value, int min, int max) { return Math.Max(min, Math.Min(max, value)); }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Repeat(float t, float length) { return t - (float)Math.Floor(t / length) * length; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		// The int form leaves out max, the float form takes it in, as in the engine.
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Host.deltaTime; } }
		public static float time { get { return Host.time; } }
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here; in Unity it is false in a player that is not a development build.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public enum RuntimePlatform { WindowsEditor, OSXEditor, LinuxEditor, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>
		/// Always Android here; Unity reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		// Setting WHEEL_DATA_PATH, else wheel-data in the working folder.
		public static string persistentDataPath {
			get { return Directory.CreateDirectory(Environment.GetEnvironmentVariable("WHEEL_DATA_PATH") ?? "wheel-data").FullName; }
		}

		/// <summary>
		/// Only prints the link; Unity opens it in the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		/// <summary>
		/// Only prints and sets Host.quit; Unity ends the player, and ignores the call in the
		/// editor.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Host.quit = true;
		}
	}

	public static class SystemInfo
	{
		// Setting WHEEL_DEVICE_ID.
		public static string deviceUniqueIdentifier { get { return Environment.GetEnvironmentVariable("WHEEL_DEVICE_ID") ?? "device-0001"; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed here; Unity gives the current screen size in pixels.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public class LocationService
	{
		/// <summary>
		/// Both empty here; in Unity they start and stop location updates.
		/// </summary>
		public void Start() { }
		public void Stop() { }
	}

	public static class Input
	{
		public static LocationService location = new LocationService();
	}

	public enum ConnectionTesterStatus { Error, Undetermined, PublicIPIsConnectable, PublicIPPortBlocked, PublicIPNoServerStarted, LimitedNATPunchthroughPortRestricted, NATpunchthroughFullCone }

	public static class Network
	{
		// The setting NETWORK_CONNECTION_TEST names the answer (PublicIPIsConnectable when unset); a request that cannot
		// be answered fails on its own.
		public static ConnectionTesterStatus TestConnection() { return Enum.Parse<ConnectionTesterStatus>(Environment.GetEnvironmentVariable("NETWORK_CONNECTION_TEST") ?? "PublicIPIsConnectable"); }
	}

	public class HideInInspector : Attribute
	{
	}

	public class TextEditor
	{
		public string text;

		public void SelectAll() { }

		/// <summary>
		/// Prints the text instead of putting it on the system clipboard as Unity does.
		/// </summary>
		public void Copy() { Console.WriteLine("Clipboard: " + text); }
	}

	public enum TextureFormat { RGB24, RGBA32, ARGB32 }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>
		/// Neither touches pixels here; in Unity ReadPixels copies from the screen and Apply
		/// uploads the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		// Takes the size from a PNG header; other data leaves an 8 x 8 picture, as the engine's "?" picture.
		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			width = png ? BigEndian(data, 16) : 8;
			height = png ? BigEndian(data, 20) : 8;
			return png;
		}

		static int BigEndian(byte[] data, int at)
		{
			return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
		}

		// A valid PNG of this size with blank (black) pixels.
		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (System.IO.Compression.ZLibStream zlib = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true)) {
				zlib.Write(new byte[height * (width * 3 + 1)]);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] header = new byte[13];
			Put(header, 0, width);
			Put(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put(byte[] data, int at, int value)
		{
			for (int i = 0; i < 4; i++) data[at + i] = (byte)(value >> (24 - 8 * i));
		}

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] chunk = new byte[data.Length + 12];
			Put(chunk, 0, data.Length);
			for (int i = 0; i < 4; i++) chunk[4 + i] = (byte)type[i];
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < chunk.Length - 4; i++) {
				crc ^= chunk[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			Put(chunk, chunk.Length - 4, (int)~crc);
			png.Write(chunk);
		}
	}
}

// src imports these namespaces and uses none of their types.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
