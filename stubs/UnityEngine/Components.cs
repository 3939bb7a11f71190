// Stand-in for Unity's built-in components and assets: materials, renderers, particles, 2D
// physics bodies and colliders (state only, nothing is simulated), gradients, curves, the
// animator, textures and the Android bridge (which only logs the call).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	/// <summary>
	/// Holds component state in plain fields, computing only a few results: a material copy on
	/// first read, gradient and curve values, and a PNG of a texture whose pixels stay zero.
	/// </summary>
	public class Material : Object {
		public Color color = Color.white;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material() { }

		public Material(Material source) {
			color = source.color;
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
			floats = new Dictionary<string, float>(source.floats);
		}

		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : new Vector2(1, 1); }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial = new Material();
		bool ownMaterial;

		// The first read gives this renderer its own copy of the shared material.
		public Material material {
			get {
				if (!ownMaterial) {
					sharedMaterial = new Material(sharedMaterial);
					ownMaterial = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer {
		public Color startColor = Color.white, endColor = Color.white;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	// A MonoBehaviour here so that it knows when it started playing.
	public class ParticleSystem : MonoBehaviour {
		public bool loop = true;
		public float startSpeed = 5, startLifetime = 5, duration = 5;
		public int particleCount;
		float lastPlayed;

		void Awake() { lastPlayed = Time.time; }

		public bool IsAlive() { return loop || Time.time < lastPlayed + duration + startLifetime; }

		/// <summary>
		/// Emit ignores emitParams and only adds count to particleCount and restarts the IsAlive
		/// window. particleCount here never falls, whereas Unity's counts live particles that
		/// expire.
		/// </summary>
		public void Emit(EmitParams emitParams, int count) {
			particleCount += count;
			lastPlayed = Time.time;
		}

		public struct EmitParams {
			public Vector3 position, velocity;
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
	}

	public class Collider2D : Behaviour { }

	public class EdgeCollider2D : Collider2D {
		public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
	}

	public class Collision2D { }

	public class CanvasGroup : Component {
		public float alpha = 1;
		public bool blocksRaycasts = true;
	}

	public class Animator : Behaviour {
		public string state { get; private set; }
		public void Play(string stateName) { state = stateName; }
	}

	public struct GradientColorKey {
		public Color color;
		public float time;
		public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
	}

	public struct GradientAlphaKey {
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	public class Gradient {
		GradientColorKey[] colours = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		GradientAlphaKey[] alphas = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

		public GradientColorKey[] colorKeys { get { return (GradientColorKey[])colours.Clone(); } }
		public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])alphas.Clone(); } }

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			colours = (GradientColorKey[])colorKeys.Clone();
			alphas = (GradientAlphaKey[])alphaKeys.Clone();
		}

		// Each later segment that starts before t overrides the blend, so the one holding t wins.
		public Color Evaluate(float t) {
			Color c = colours[0].color;
			for (int i = 1; i < colours.Length; i++) {
				if (t > colours[i - 1].time) c = Color.Lerp(colours[i - 1].color, colours[i].color, (t - colours[i - 1].time) / (colours[i].time - colours[i - 1].time));
			}
			c.a = alphas[0].alpha;
			for (int i = 1; i < alphas.Length; i++) {
				if (t > alphas[i - 1].time) c.a = Mathf.Lerp(alphas[i - 1].alpha, alphas[i].alpha, (t - alphas[i - 1].time) / (alphas[i].time - alphas[i - 1].time));
			}
			return c;
		}
	}

	public struct Keyframe {
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve {
		readonly Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>
		/// Interpolates in straight lines between keys and holds the first and last values beyond
		/// them. Unity follows cubic Hermite segments shaped by each key's tangents, so values
		/// between keys differ.
		/// </summary>
		public float Evaluate(float t) {
			float v = keys[0].value;
			for (int i = 1; i < keys.Length; i++) {
				if (t > keys[i - 1].time) v = Mathf.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			}
			return v;
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Object {
		readonly int width, height;
		readonly byte[] pixels;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		// The screen here is blank, so what is read stays black.
		public void ReadPixels(Rect source, int destX, int destY) { Array.Clear(pixels); }

		public void Apply() { }

		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true)) {
				for (int y = 0; y < height; y++) {
					z.WriteByte(0);
					z.Write(pixels, y * width * 3, width * 3);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			BigEndian(header, 0, width);
			BigEndian(header, 4, height);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, int v) {
			for (int i = 0; i < 4; i++) b[at + i] = (byte)(v >> (24 - 8 * i));
		}

		static void Chunk(Stream s, string type, byte[] data) {
			var b = new byte[12 + data.Length];
			BigEndian(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
			}
			BigEndian(b, 8 + data.Length, (int)~crc);
			s.Write(b);
		}
	}

	public class AndroidJavaObject {
		readonly string path;
		public AndroidJavaObject(string path) { this.path = path; }

		/// <summary>
		/// Unity returns the static field's value. This stub returns a new AndroidJavaObject for
		/// the field path, so any T that an AndroidJavaObject cannot be cast to throws
		/// InvalidCastException.
		/// </summary>
		public T GetStatic<T>(string fieldName) {
			Debug.Log("Android: " + path + "." + fieldName);
			return (T)(object)new AndroidJavaObject(path + "." + fieldName);
		}

		/// <summary>
		/// No Java method runs; default(T) comes back.
		/// </summary>
		public T Call<T>(string methodName, params object[] args) {
			Debug.Log("Android: " + path + "." + methodName + "(" + string.Join(", ", args) + ")");
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
