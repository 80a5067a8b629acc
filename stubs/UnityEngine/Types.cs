// Stand-in for the Unity engine, not Unity: the value types, services and components that the
// game's scripts call, each doing the plain work that its callers need.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
			float length = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
			if (length <= maxDistanceDelta) return target;
			float k = maxDistanceDelta / length;
			return new Vector3(current.x + dx * k, current.y + dy * k, current.z + dz * k);
		}

		public static bool operator ==(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z;
			return dx * dx + dy * dy + dz * dz < 1e-10f;
		}
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 v && this == v; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
	}

	/// <summary>Holds Euler angles only: the scripts build rotations and never combine them.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public static class Mathf
	{
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return min < max ? random.Next(min, max) : min; }
	}

	/// <summary>Every frame is one fixed step.</summary>
	public static class Time
	{
		public static readonly float deltaTime = 0.02f;
		public static readonly float fixedDeltaTime = 0.02f;
	}

	public static class Input
	{
		internal static bool buttonDown;
		public static Vector3 mousePosition;
		public static bool GetMouseButtonDown(int button) { return button == 0 && buttonDown; }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Ray(Vector3 origin) { this.origin = origin; }
	}

	/// <summary>Looks along z; a screen point is the world point of the same x and y.</summary>
	public class Camera : Component
	{
		public float orthographicSize = 10;

		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(new Vector3(position.x, position.y, transform.position.z));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (position.x - 0.5f) * 2 * orthographicSize, p.y + (position.y - 0.5f) * 2 * orthographicSize, p.z));
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray) { return Hit(ray) != null; }

		// The first live object with a Renderer whose scaled square holds the ray's x and y.
		internal static GameObject Hit(Ray ray)
		{
			return Engine.objects.FirstOrDefault(g => g.activeSelf && g.GetComponent<Renderer>() != null
				&& Math.Abs(g.transform.position.x - ray.origin.x) <= g.transform.localScale.x / 2
				&& Math.Abs(g.transform.position.y - ray.origin.y) <= g.transform.localScale.y / 2);
		}
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		Material own;
		/// <summary>Each renderer, copies too, has a material of its own.</summary>
		public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Application
	{
		/// <summary>Set by Quit; the host ends the program.</summary>
		public static bool quitting;
		public static void Quit() { quitting = true; }
	}

	/// <summary>Kept in a file so that values survive a restart; PLAYERPREFS_FILE names another.</summary>
	public static class PlayerPrefs
	{
		public static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, int> values;
		static string valuesFile;

		static Dictionary<string, int> Values()
		{
			if (valuesFile != file)
			{
				valuesFile = file;
				values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
			}
			return values;
		}

		public static int GetInt(string key) { Values().TryGetValue(key, out int value); return value; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Takes effect at the next frame.</summary>
		public static void LoadScene(int sceneBuildIndex) { Engine.sceneToLoad = sceneBuildIndex; }
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Button : Component { }

	public class Toggle : Component { }
}
