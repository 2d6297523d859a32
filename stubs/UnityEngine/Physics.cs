// Stand-in for the game engine's physics (UnityEngine), kept plain: axis-aligned box colliders,
// bodies moved each fixed step with no collision response, OnCollisionEnter on first overlap,
// and ray casts and sphere overlaps against the boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Collider : Component {
		static int count;
		internal readonly int id = ++count;
		public bool enabled = true;
		/// <summary>
		/// Any collider other than a box is a single point at the object's position in this stub;
		/// Unity gives each collider shape its own volume.
		/// </summary>
		internal virtual void GetBounds (out Vector3 min, out Vector3 max) { min = max = transform.position; }

		internal bool Overlaps (Collider other, Vector3 offset) {
			Vector3 a0, a1, b0, b1;
			GetBounds(out a0, out a1);
			other.GetBounds(out b0, out b1);
			a0 += offset;
			a1 += offset;
			return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void GetBounds (out Vector3 min, out Vector3 max) {
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			Vector3 h = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) / 2f;
			min = c - h;
			max = c + h;
		}
	}

	/// <summary>
	/// Unity's `Collision` also carries contact points, relative velocity, the other collider,
	/// rigidbody and transform; this stub fills in only the other `gameObject`.
	/// </summary>
	public class Collision {
		public GameObject gameObject;
	}

	public class Rigidbody : Component {
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public Vector3 velocity;
		internal Vector3 force;
		bool kinematic;

		public bool isKinematic {
			get { return kinematic; }
			set { kinematic = value; if (value) { velocity = Vector3.zero; force = Vector3.zero; } }
		}

		public void AddForce (Vector3 f) {
			if (!kinematic) {
				force += f;
			}
		}

		// a force away from the centre, falling off to nothing at radius
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius) {
			Vector3 d = transform.position - explosionPosition;
			if (d.magnitude < explosionRadius) {
				AddForce(d.normalized * (explosionForce * (1f - d.magnitude / explosionRadius)));
			}
		}
	}

	public static class Physics {
		public const float fixedStep = 0.02f;
		static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<long> ignored = new HashSet<long>();
		static HashSet<long> contacts = new HashSet<long>();

		static long Pair (Collider a, Collider b) {
			return a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
		}

		internal static void Reset () {
			ignored.Clear();
			contacts.Clear();
		}

		public static void IgnoreCollision (Collider a, Collider b, bool ignore) {
			if (ignore) {
				ignored.Add(Pair(a, b));
			} else {
				ignored.Remove(Pair(a, b));
			}
		}
		public static void IgnoreCollision (Collider a, Collider b) { IgnoreCollision(a, b, true); }

		internal static void Step () {
			HashSet<long> now = new HashSet<long>();
			List<Collider> colliders = Engine.All<Collider>();
			foreach (Rigidbody rb in Engine.All<Rigidbody>()) {
				if (rb.isKinematic) {
					continue;
				}
				rb.velocity += rb.force * (fixedStep / rb.mass);
				rb.force = Vector3.zero;
				if (rb.useGravity) {
					rb.velocity += gravity * fixedStep;
				}
				rb.velocity = rb.velocity * Mathf.Max(0f, 1f - rb.drag * fixedStep);
				rb.transform.position = rb.transform.position + rb.velocity * fixedStep;

				Collider mine = rb.collider;
				if (mine == null || !mine.enabled) {
					continue;
				}
				foreach (Collider other in colliders) {
					long key = Pair(mine, other);
					if (other.gameObject == rb.gameObject || !other || !other.enabled || ignored.Contains(key) || !mine.Overlaps(other, Vector3.zero)) {
						continue;
					}
					now.Add(key);
					if (contacts.Add(key)) {
						Enter(rb.gameObject, other.gameObject);
						Enter(other.gameObject, rb.gameObject);
					}
				}
			}
			contacts = now;
		}

		static void Enter (GameObject to, GameObject with) {
			foreach (Component c in to.components.ToArray()) {
				if (c is MonoBehaviour && c) {
					((MonoBehaviour)c).Call("OnCollisionEnter", new Collision { gameObject = with });
				}
			}
		}

		/// <summary>
		/// The enabled colliders whose boxes reach into the sphere.
		/// </summary>
		public static Collider[] OverlapSphere (Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Engine.All<Collider>()) {
				Vector3 min, max;
				c.GetBounds(out min, out max);
				Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
				if (c.enabled && Vector3.Distance(nearest, position) <= radius) {
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static bool Raycast (Ray ray, out RaycastHit hit) {
			return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity);
		}

		/// <summary>
		/// The nearest collider along the ray, passing over any collider that holds its start.
		/// </summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) {
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Engine.All<Collider>()) {
				if (!c.enabled) {
					continue;
				}
				Vector3 min, max;
				c.GetBounds(out min, out max);
				float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
				bool miss = false;
				for (int i = 0; i < 3; i++) {
					float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
					float v = i == 0 ? d.x : i == 1 ? d.y : d.z;
					float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
					float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
					if (Math.Abs(v) < 1e-9f) {
						miss |= o < lo || o > hi;
					} else {
						float a = (lo - o) / v, b = (hi - o) / v;
						t0 = Math.Max(t0, Math.Min(a, b));
						t1 = Math.Min(t1, Math.Max(a, b));
					}
				}
				if (miss || t1 < t0 || t0 <= 0f || t0 > best) {
					continue;
				}
				best = t0;
				hit.point = origin + d * t0;
				hit.distance = t0;
				hit.collider = c;
			}
			return hit.collider != null;
		}
	}
}
