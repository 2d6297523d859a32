// Stand-in for the game engine's scene graph (UnityEngine): objects, components, the engine's
// null rule, messages, Instantiate and Destroy. No renderer: objects hold state only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu (string menu) { } }
	public class RequireComponent : Attribute { public RequireComponent (Type type) { } }

	public class Object {
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// The engine's null rule: a destroyed object equals null.
		public static implicit operator bool (Object o) { return !IsNull(o); }
		static bool IsNull (Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) {
			if (IsNull(a) || IsNull(b)) {
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static void Destroy (Object obj) {
			if (obj) {
				Engine.pendingDestroy.Add(obj);
			}
		}

		/// <summary>
		/// A deep copy of the object, its children and their components; references that point
		/// inside the copied hierarchy point at the copies.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.OnActivated(false);
			return map[original];
		}

		static GameObject CloneTree (GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			Transform st = source.transform, ct = copy.transform;
			ct.SetParentRaw(parent);
			ct.localPosition = st.localPosition;
			ct.localRotation = st.localRotation;
			ct.localScale = st.localScale;
			map[source] = copy;
			map[st] = ct;
			foreach (Component c in source.components) {
				if (!(c is Transform)) {
					Component cc = (Component)Activator.CreateInstance(c.GetType());
					copy.Attach(cc);
					map[c] = cc;
				}
			}
			foreach (Transform child in st.children) {
				CloneTree(child.gameObject, ct, map);
			}
			return copy;
		}

		static void CopyFields (Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour) {
				((Behaviour)to).enabled = ((Behaviour)from).enabled;
			}
			// Every instance field below the engine base classes is copied here, private ones
			// included; Unity copies only serialized fields, so a private field without
			// `SerializeField` keeps its initial value in a Unity clone but not in this stub.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly) {
						continue;
					}
					object v = f.GetValue(from);
					Object o = v as Object;
					if (!ReferenceEquals(o, null) && map.ContainsKey(o)) {
						v = map[o];
					}
					f.SetValue(to, v);
				}
			}
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; private set; }

		public GameObject (string name) {
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } }

		/// <summary>
		/// Deactivating only clears `activeSelf` here; Unity also calls `OnDisable` on the scripts
		/// of every object that leaves the active hierarchy, which this stub never does.
		/// </summary>
		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) {
				OnActivated(false);
			}
		}

		/// <summary>
		/// Awake (once) and OnEnable for each script of an object that has become active, and its
		/// active children. Held back while a scene loads.
		/// </summary>
		internal void OnActivated (bool loaded) {
			if ((Engine.loading && !loaded) || !activeInHierarchy) {
				return;
			}
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					mb.Wake();
				}
			}
			foreach (Transform child in transform.children.ToArray()) {
				child.gameObject.OnActivated(loaded);
			}
		}

		internal void Attach (Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public static GameObject Find (string name) {
			foreach (GameObject g in Engine.objects) {
				if (g.name == name && g && g.activeInHierarchy) {
					return g;
				}
			}
			return null;
		}

		public T GetComponent<T> () where T : class {
			foreach (Component c in components) {
				if (c is T && c) {
					return c as T;
				}
			}
			return null;
		}

		public T AddComponent<T> () where T : Component, new() {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (string className) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(className);
				if (t != null) {
					return AddComponent(t);
				}
			}
			throw new ArgumentException("no class " + className);
		}

		Component AddComponent (Type t) {
			Component c = (Component)Activator.CreateInstance(t);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !Engine.loading && activeInHierarchy) {
				mb.Wake();
			}
			return c;
		}

		public void SendMessage (string methodName, SendMessageOptions options) {
			bool found = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).Call(methodName)) {
					found = true;
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver) {
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public void BroadcastMessage (string methodName, SendMessageOptions options) {
			SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.children.ToArray()) {
				if (child.gameObject.activeInHierarchy) {
					child.gameObject.BroadcastMessage(methodName, options);
				}
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public bool active { get { return gameObject.activeInHierarchy; } }

		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T>(); }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SendMessage (string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void BroadcastMessage (string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// This is a plain field in the stub, so changing it calls nothing; in Unity, setting
		/// `enabled` on a script of an active object calls its `OnEnable` or `OnDisable`.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal void Wake () {
			if (!awoken) {
				awoken = true;
				Call("Awake");
			}
			if (enabled) {
				Call("OnEnable");
			}
		}

		/// <summary>
		/// Calls a method of this script by name, private ones included, as the engine does.
		/// </summary>
		internal bool Call (string methodName, params object[] args) {
			Type[] types = Array.ConvertAll(args, a => a.GetType());
			string key = GetType().FullName + "." + methodName + "/" + args.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
				}
				methods[key] = m;
			}
			if (m == null) {
				return false;
			}
			m.Invoke(this, args);
			return true;
		}

		public void Invoke (string methodName, float time) {
			Engine.invokes.Add(new Engine.Pending { target = this, method = methodName, time = Time.time + time });
		}

		public void CancelInvoke () {
			Engine.invokes.RemoveAll(p => p.target == this);
		}

		public void CancelInvoke (string methodName) {
			Engine.invokes.RemoveAll(p => p.target == this && p.method == methodName);
		}

		public void StartCoroutine (IEnumerator routine) {
			Engine.Coroutine c = new Engine.Coroutine { owner = this, routine = routine };
			if (c.Step()) {
				Engine.coroutines.Add(c);
			}
		}
	}

	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set {
				// the world pose stays as it was
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}

		internal void SetParentRaw (Transform value) {
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = value;
			if (value != null) {
				value.children.Add(this);
			}
		}

		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public int childCount { get { return children.Count; } }

		internal Vector3 TransformPoint (Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}
		internal Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}

		public void LookAt (Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if (d.magnitude > 1e-6f) {
				rotation = Quaternion.LookRotation(d, Vector3.up);
			}
		}

		public void Translate (Vector3 translation, Space relativeTo) {
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}

		/// <summary>
		/// Only direct children whose name matches exactly are found here; Unity's `Transform.Find`
		/// also takes a path such as "a/b" and walks down through the children.
		/// </summary>
		public Transform Find (string childName) {
			foreach (Transform c in children) {
				if (c.name == childName) {
					return c;
				}
			}
			return null;
		}

		public IEnumerator GetEnumerator () { return children.ToArray().GetEnumerator(); }
	}
}
