// A plain stand-in for the Unity engine, not Unity itself: a frame loop, objects, plain physics, the microphone
// as a device that hears the WAV file named by MICROPHONE_WAV, and GL as a renderer that records what is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FftSharp;
using NAudio.Wave;

namespace UnityEngine {

public class Object {
	public string name;
	bool destroyed;

	public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

	public static Object Instantiate(Object original) { return ((GameObject)original).Clone(); }

	/// <summary>
	/// Destruction here is immediate: the object leaves the scene list at once, while Unity defers
	/// it to the end of the current frame.
	/// </summary>
	public static void Destroy(Object o) {
		o.destroyed = true;
		Scene.objects.Remove(o as GameObject);
	}
}

public class GameObject : Object {
	public string tag = "Untagged";
	internal bool active = true;
	internal List<Component> components = new List<Component>();

	public GameObject(string name) {
		this.name = name;
		AddComponent(typeof(Transform));
		Scene.objects.Add(this);
	}

	public Component AddComponent(Type type) {
		foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			if (GetComponent(required.type) == null) AddComponent(required.type);
		Component component = (Component)Activator.CreateInstance(type);
		component.gameObject = this;
		components.Add(component);
		return component;
	}

	public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }
	public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
	public Transform transform { get { return GetComponent<Transform>(); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public void SetActive(bool value) { active = value; }

	public static GameObject Find(string name) { return Scene.Live().FirstOrDefault(g => g.name == name); }
	public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
	public static GameObject[] FindGameObjectsWithTag(string tag) { return Scene.Live().Where(g => g.tag == tag).ToArray(); }

	internal GameObject Clone() {
		GameObject copy = new GameObject(name + "(Clone)") { tag = tag };
		copy.components = components.ConvertAll(c => c.Clone(copy));
		return copy;
	}
}

public class Component : Object {
	public GameObject gameObject;
	public string tag { get { return gameObject.tag; } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

	internal Component Clone(GameObject owner) {
		Component copy = (Component)MemberwiseClone();
		copy.gameObject = owner;
		return copy;
	}
}

public class MonoBehaviour : Component {
	internal bool started;
}

// The scene and Unity's player loop: one call of Frame runs one frame.
public static class Scene {
	public static List<GameObject> objects = new List<GameObject>();

	public static void Frame(float deltaTime) {
		Time.deltaTime = deltaTime;
		Time.time += deltaTime;
		foreach (MonoBehaviour behaviour in Live().SelectMany(Behaviours)) {
			if (!behaviour.started) {
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			Send(behaviour, "Update");
		}
		// Only velocity moves a body, once per frame after every Update; Unity's Rigidbody also
		// falls under gravity by default.
		foreach (Rigidbody body in Live().Select(g => g.GetComponent<Rigidbody>()).Where(b => b))
			body.gameObject.transform.position += body.velocity * deltaTime;
		Collider[] colliders = Live().Select(g => g.GetComponent<Collider>()).Where(c => c).ToArray();
		// Any two overlapping spheres send OnTriggerStay to both objects every frame, while Unity
		// requires a trigger collider and a Rigidbody.
		foreach (Collider a in colliders)
			foreach (Collider b in colliders)
				if (a != b && (a.gameObject.transform.position - b.gameObject.transform.position).sqrMagnitude < (a.radius + b.radius) * (a.radius + b.radius))
					foreach (MonoBehaviour behaviour in Behaviours(a.gameObject)) Send(behaviour, "OnTriggerStay", b);
		GL.vertices.Clear();
		foreach (MonoBehaviour behaviour in Live().SelectMany(Behaviours)) Send(behaviour, "OnPostRender");
	}

	internal static GameObject[] Live() { return objects.Where(g => g.active).ToArray(); }

	static MonoBehaviour[] Behaviours(GameObject g) { return g.components.OfType<MonoBehaviour>().ToArray(); }

	static void Send(MonoBehaviour behaviour, string message, params object[] args) {
		MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (method == null) return;
		try { method.Invoke(behaviour, args); }
		catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
	}
}

public class Transform : Component {
	public Vector3 position;
}

public class Renderer : Component {
	public Material material = new Material();
}

public class Material : Object {
	public Color color = new Color(1, 1, 1, 1);
	public bool SetPass(int pass) { return true; }
}

public class Rigidbody : Component {
	public Vector3 velocity;
}

public class Collider : Component {
	public float radius = 0.5f;
}

public class RequireComponent : Attribute {
	public Type type;
	public RequireComponent(Type type) { this.type = type; }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return a + b * -1; }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color red { get { return new Color(1, 0, 0, 1); } }
}

public static class Time {
	public static float time, deltaTime;
}

public static class Random {
	static System.Random random = new System.Random();
	public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
}

public static class Mathf {
	public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
}

public static class Debug {
	public static void LogError(object message) { Console.Error.WriteLine(message); }
}

// The prefabs that the scene's builder hands in, by name.
public static class Resources {
	public static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
	/// <summary>
	/// An unknown path throws KeyNotFoundException here, where Unity's Resources.Load returns null.
	/// </summary>
	public static Object Load(string path) { return prefabs[path]; }
}

public class AudioClip : Object {
	public float[] samples = new float[0];
	public int frequency;
}

// The microphone: hears the WAV file named by MICROPHONE_WAV, and silence where it is unset.
public static class Microphone {
	/// <summary>
	/// The device name, loop and length are ignored; the clip holds the first channel of the whole
	/// file at its own sample rate.
	/// </summary>
	public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) {
		AudioClip clip = new AudioClip { frequency = frequency };
		string path = Environment.GetEnvironmentVariable("MICROPHONE_WAV");
		if (path == null) return clip;
		using (WaveFileReader reader = new WaveFileReader(path)) {
			int channels = reader.WaveFormat.Channels;
			float[] all = new float[reader.SampleCount * channels];
			reader.ToSampleProvider().Read(all);
			clip.samples = all.Where((s, i) => i % channels == 0).ToArray();
			clip.frequency = reader.WaveFormat.SampleRate;
		}
		return clip;
	}
}

public enum FFTWindow { BlackmanHarris }

public class AudioSource : Component {
	public float volume = 1;
	public bool mute, loop;
	public AudioClip clip;
	float playTime;

	public void Play() { playTime = Time.time; }

	// the magnitude spectrum of the last 2·samples.Length samples heard since Play
	public void GetSpectrumData(float[] samples, int channel, FFTWindow window) {
		double[] heard = new double[2 * samples.Length];
		int end = (int)((Time.time - playTime) * clip.frequency);
		for (int i = 0; i < heard.Length; i++) {
			int at = end - heard.Length + i;
			if (at >= 0 && at < clip.samples.Length) heard[i] = clip.samples[at];
		}
		new FftSharp.Windows.Blackman().ApplyInPlace(heard);
		double[] magnitude = FFT.Magnitude(FFT.Forward(heard));
		for (int i = 0; i < samples.Length; i++) samples[i] = (float)magnitude[i];
	}
}

// The renderer: keeps the vertices drawn between Begin and End in this frame.
public static class GL {
	public const int LINES = 1;
	public static List<Vector3> vertices = new List<Vector3>();
	public static Color color;
	static bool drawing;

	public static void PushMatrix() { }
	public static void PopMatrix() { }
	public static void LoadOrtho() { }
	public static void Begin(int mode) { drawing = true; }
	public static void End() { drawing = false; }
	public static void Color(Color c) { color = c; }
	public static void Vertex3(float x, float y, float z) { if (drawing) vertices.Add(new Vector3(x, y, z)); }
}

}
