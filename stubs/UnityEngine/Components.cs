// Stand-in for the game engine's camera, navigation, sound, particle and render components
// (UnityEngine). Sound, particles and rendering hold state only.
using System;

namespace UnityEngine {

	/// <summary>
	/// A pinhole camera: ScreenPointToRay and WorldToScreenPoint are one projection from its pose
	/// and vertical field of view, inverse of each other.
	/// </summary>
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main {
			get {
				foreach (Camera c in Engine.All<Camera>()) {
					if (c.enabled && c.tag == "MainCamera") {
						return c;
					}
				}
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		float HalfHeight () { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); }

		public Ray ScreenPointToRay (Vector3 p) {
			float th = HalfHeight(), aspect = (float)Screen.width / Screen.height;
			// This uses the whole screen and ignores rect, whereas a Unity camera maps through its
			// viewport rect.
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * th * aspect, (p.y / Screen.height * 2f - 1f) * th, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint (Vector3 w) {
			float th = HalfHeight(), aspect = (float)Screen.width / Screen.height;
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3((l.x / (l.z * th * aspect) + 1f) / 2f * Screen.width, (l.y / (l.z * th) + 1f) / 2f * Screen.height, l.z);
		}
	}

	/// <summary>
	/// Walks its object in a straight line on the ground plane at speed, facing where it goes, and
	/// halts against an enabled NavMeshObstacle.
	/// </summary>
	public class NavMeshAgent : Behaviour {
		public float speed = 3.5f;
		Vector3 destination;
		bool hasPath;
		public Vector3 velocity { get; private set; }

		public float remainingDistance {
			get { return hasPath ? Flat(destination - transform.position).magnitude : 0f; }
		}

		static Vector3 Flat (Vector3 v) { return new Vector3(v.x, 0f, v.z); }

		public bool SetDestination (Vector3 target) {
			destination = target;
			hasPath = true;
			return true;
		}

		public void Stop () { ResetPath(); }
		public void ResetPath () {
			hasPath = false;
			velocity = Vector3.zero;
		}

		internal void Move (float dt) {
			Vector3 to = Flat(destination - transform.position);
			if (!enabled || !hasPath || to.magnitude < 0.01f) {
				ResetPath();
				return;
			}
			Vector3 step = to.normalized * Math.Min(speed * dt, to.magnitude);
			if (Blocked(step)) {
				velocity = Vector3.zero;
				return;
			}
			transform.position = transform.position + step;
			transform.rotation = Quaternion.LookRotation(to);
			velocity = to.normalized * speed;
		}

		bool Blocked (Vector3 step) {
			Collider mine = collider;
			if (mine == null) {
				return false;
			}
			foreach (NavMeshObstacle o in Engine.All<NavMeshObstacle>()) {
				Collider c = o.collider;
				if (o.enabled && c != null && c.enabled && !mine.Overlaps(c, Vector3.zero) && mine.Overlaps(c, step)) {
					return true;
				}
			}
			return false;
		}
	}

	public class NavMeshObstacle : Behaviour { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true once set here; in Unity it turns false when the clip ends.
		/// </summary>
		public void Play () { isPlaying = true; }
		public void PlayOneShot (AudioClip oneShot) { isPlaying = true; }
	}

	public class AudioLowPassFilter : Behaviour { }
	public class AudioHighPassFilter : Behaviour { }

	public class ParticleSystem : Component {
		public int particleCount;
		public bool isPlaying = true;
		public void Emit (int count) { particleCount += count; }
		/// <summary>
		/// withChildren is ignored; in Unity, true also stops child systems.
		/// </summary>
		public void Stop (bool withChildren) { isPlaying = false; }
		public void Clear () { particleCount = 0; }
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class LineRenderer : Renderer {
		public readonly Vector3[] positions = new Vector3[2];
		public void SetPosition (int index, Vector3 position) { positions[index] = position; }
	}

	public class Material : Object { }
}
