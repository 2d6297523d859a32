// Stand-in for the game engine's player loop (UnityEngine): what a host calls to load a scene and
// run frames, and the engine's clock, screen, input, saved preferences, log and web requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace UnityEngine {

	public static class Engine {
		internal class Pending { public MonoBehaviour target; public string method; public float time; }
		internal class Coroutine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			// runs the routine to its next yield; false once it has ended
			public bool Step () {
				if (!owner || !routine.MoveNext()) {
					return false;
				}
				WWW w = routine.Current as WWW;
				if (w != null) {
					// Here the whole frame blocks until a yielded WWW finishes, and the routine
					// goes on in the next frame; Unity keeps running frames and resumes the
					// routine once the download is done.
					w.Wait();
				}
				return true;
			}
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool loading;
		static float fixedTime;

		/// <summary>
		/// Builds a scene as a scene file would: objects made in build wake (Awake, OnEnable) only
		/// once it is done, so they can be wired first.
		/// </summary>
		public static void Load (Action build) {
			// The previous scene's objects are only marked destroyed and get no OnDestroy, which
			// Unity calls on them when a scene unloads.
			foreach (GameObject g in objects) {
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			pendingDestroy.Clear();
			invokes.Clear();
			coroutines.Clear();
			Physics.Reset();
			Input.Reset();
			Time.time = 0f;
			fixedTime = 0f;
			loading = true;
			try {
				build();
			} finally {
				loading = false;
			}
			foreach (GameObject g in objects.ToArray()) {
				if (g.transform.parent == null) {
					g.OnActivated(true);
				}
			}
		}

		/// <summary>
		/// Runs frames of frameTime for the given number of seconds.
		/// </summary>
		public static void Run (float seconds, float frameTime) {
			for (float t = 0f; t < seconds - 1e-4f; t += frameTime) {
				Frame(frameTime);
			}
		}

		public static void Frame (float frameTime) {
			Time.time += frameTime;
			Each(b => { if (!b.started) { b.started = true; b.Call("Start"); } });
			Time.deltaTime = Physics.fixedStep;
			while (fixedTime + Physics.fixedStep <= Time.time) {
				fixedTime += Physics.fixedStep;
				Each(b => { if (b.started) { b.Call("FixedUpdate"); } });
				Physics.Step();
			}
			Time.deltaTime = frameTime;
			Each(b => { if (b.started) { b.Call("Update"); } });
			foreach (Pending p in invokes.Where(p => p.time <= Time.time + 1e-4f).OrderBy(p => p.time).ToList()) {
				if (invokes.Remove(p) && p.target) {
					p.target.Call(p.method);
				}
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.Step()) {
					coroutines.Remove(c);
				}
			}
			foreach (NavMeshAgent agent in All<NavMeshAgent>()) {
				agent.Move(frameTime);
			}
			Each(b => { if (b.started) { b.Call("LateUpdate"); } });
			foreach (Camera cam in All<Camera>()) {
				if (cam.enabled) {
					cam.gameObject.SendMessage("OnPreRender", SendMessageOptions.DontRequireReceiver);
					cam.gameObject.SendMessage("OnPostRender", SendMessageOptions.DontRequireReceiver);
				}
			}
			Input.EndFrame();
			DestroyPending();
		}

		static void Each (Action<MonoBehaviour> call) {
			foreach (MonoBehaviour b in All<MonoBehaviour>()) {
				if (b && b.enabled && b.gameObject.activeInHierarchy) {
					call(b);
				}
			}
		}

		/// <summary>
		/// Every live component of type T on an active object.
		/// </summary>
		public static List<T> All<T> () where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject g in objects.ToArray()) {
				if (g && g.activeInHierarchy) {
					foreach (Component c in g.components.ToArray()) {
						if (c is T && c) {
							found.Add((T)c);
						}
					}
				}
			}
			return found;
		}

		static void DestroyPending () {
			Object[] batch = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in batch) {
				if (o is GameObject) {
					DestroyTree((GameObject)o);
				} else if (o is Component && o) {
					Component c = (Component)o;
					c.gameObject.components.Remove(c);
					Kill(c);
				}
			}
		}

		static void DestroyTree (GameObject g) {
			if (!g) {
				return;
			}
			foreach (Transform child in g.transform.children.ToArray()) {
				DestroyTree(child.gameObject);
			}
			g.transform.SetParentRaw(null);
			foreach (Component c in g.components) {
				Kill(c);
			}
			g.destroyed = true;
			objects.Remove(g);
		}

		static void Kill (Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken) {
				mb.Call("OnDestroy");
			}
			c.destroyed = true;
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float time;
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode { Escape, Alpha1, Alpha2, Alpha3 }

	public struct Touch {
		public Vector2 position;
	}

	/// <summary>
	/// The player's input, set by a host: Press and Release the mouse buttons at mousePosition,
	/// SetTouches for the fingers on the screen, ReleaseKey. A release is seen for one frame.
	/// </summary>
	public static class Input {
		public static Vector3 mousePosition;
		static readonly bool[] held = new bool[3], released = new bool[3];
		static Touch[] touches = new Touch[0];
		static readonly HashSet<KeyCode> keysReleased = new HashSet<KeyCode>();

		public static bool GetMouseButton (int button) { return held[button]; }
		public static bool GetMouseButtonUp (int button) { return released[button]; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch (int index) { return touches[index]; }
		public static bool GetKeyUp (KeyCode key) { return keysReleased.Contains(key); }

		public static void Press (int button) { held[button] = true; }
		public static void Release (int button) {
			released[button] = held[button];
			held[button] = false;
		}
		public static void SetTouches (Vector2[] points) {
			touches = Array.ConvertAll(points, p => new Touch { position = p });
		}
		public static void ReleaseKey (KeyCode key) { keysReleased.Add(key); }

		internal static void EndFrame () {
			Array.Clear(released, 0, released.Length);
			keysReleased.Clear();
		}
		internal static void Reset () {
			EndFrame();
			Array.Clear(held, 0, held.Length);
			touches = new Touch[0];
		}
	}

	/// <summary>
	/// Saved preferences, in memory; a host keeps them in a file between runs with Load and Save.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static bool HasKey (string key) { return prefs.ContainsKey(key); }
		public static void DeleteAll () { prefs.Clear(); }
		public static int GetInt (string key) { return GetInt(key, 0); }
		public static int GetInt (string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat (string key) { return Get(key, 0f); }
		public static string GetString (string key) { return Get(key, string.Empty); }
		public static void SetInt (string key, int value) { prefs[key] = value; }
		public static void SetFloat (string key, float value) { prefs[key] = value; }
		public static void SetString (string key, string value) { prefs[key] = value; }

		static T Get<T> (string key, T defaultValue) {
			object v;
			return prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void Load (string path) {
			prefs.Clear();
			if (!File.Exists(path)) {
				return;
			}
			foreach (string line in File.ReadAllLines(path)) {
				string[] f = line.Split('\t');
				if (f[0] == "i") {
					prefs[f[1]] = int.Parse(f[2], CultureInfo.InvariantCulture);
				} else if (f[0] == "f") {
					prefs[f[1]] = float.Parse(f[2], CultureInfo.InvariantCulture);
				} else {
					prefs[f[1]] = f[2];
				}
			}
		}

		public static void Save (string path) {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in prefs) {
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				lines.Add(type + "\t" + p.Key + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(path, lines);
		}
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
	}

	public static class Application {
		/// <summary>
		/// Only prints the address; Unity opens it.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class SystemInfo {
		/// <summary>
		/// Reports the processor architecture, not the device model string Unity gives.
		/// </summary>
		public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }
		/// <summary>
		/// Always "Desktop", and a string, where Unity returns a DeviceType value.
		/// </summary>
		public static string deviceType { get { return "Desktop"; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public static class GL {
		public static bool wireframe;
	}

	/// <summary>
	/// A web request: a real HTTP GET to a loopback host; any other host fails as on a device with
	/// no network, which these machines are.
	/// </summary>
	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient();
		readonly Task<string> request;
		public string error;
		public string data;

		public WWW (string url) {
			Uri uri;
			IPAddress ip;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Host == "localhost" || (IPAddress.TryParse(uri.Host, out ip) && IPAddress.IsLoopback(ip)))) {
				request = client.GetStringAsync(uri);
			} else {
				error = "no network: could not reach " + url;
			}
		}

		internal void Wait () {
			if (request == null) {
				return;
			}
			try {
				data = request.Result;
			} catch (AggregateException e) {
				error = e.InnerException.Message;
			}
		}

		public void Dispose () {
			if (request != null) {
				request.Dispose();
			}
		}

		public static string EscapeURL (string s) { return Uri.EscapeDataString(s); }
	}
}
