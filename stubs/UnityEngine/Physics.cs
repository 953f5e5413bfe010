// A plain stand-in for the Unity engine: axis-aligned colliders, casts, falling bodies and triggers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		internal bool live => enabled && !destroyed && gameObject.activeInHierarchy;
		internal virtual Vector3 half => Vector3.zero;
		internal Vector3 min => transform.position + Vector3.Scale(transform.lossyScale, center) - half;
		internal Vector3 max => transform.position + Vector3.Scale(transform.lossyScale, center) + half;

		internal bool Overlaps(Collider o) => min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 half
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 half
		{
			get
			{
				Vector3 s = transform.lossyScale;
				// The sphere is treated as a cube with half-size radius times the largest scale,
				// unlike Unity, where it is round.
				return Vector3.one * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rotation) { this.rotation = rotation; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			// AddForce adds the force straight to velocity whatever the mode, unlike Unity, which
			// scales Force and Acceleration by the step time and Force and Impulse by the mass.
			velocity += force;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() => Engine.All<Collider>().Where(c => c.live).ToList();

		// The nearest hit along the ray; a shape that holds the start point is missed.
		static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			direction = direction.normalized;
			foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
			{
				Vector3 lo = c.min - Vector3.one * radius, hi = c.max + Vector3.one * radius;
				float near = 0, far = maxDistance;
				bool inside = true;
				for (int i = 0; i < 3; i++)
				{
					float o = origin[i], d = direction[i], a = lo[i], b = hi[i];
					inside &= o > a && o < b;
					if (Math.Abs(d) < 1e-8f)
					{
						if (o < a || o > b)
						{
							far = -1;
						}
						continue;
					}
					float t1 = (a - o) / d, t2 = (b - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (!inside && near <= far && near < hit.distance)
				{
					hit = new RaycastHit { collider = c, distance = near, point = origin + direction * near };
				}
			}
			return hit.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Cast(origin, direction, 0, out RaycastHit hit, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) => Cast(origin, direction, 0, out hit, maxDistance, layerMask);
		public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) => Cast(ray.origin, ray.direction, radius, out RaycastHit hit, maxDistance, layerMask);
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) => Cast(origin, direction, radius, out hit, maxDistance, layerMask);

		internal static void Step()
		{
			float dt = Time.deltaTime;
			List<Collider> colliders = Colliders();
			foreach (Rigidbody rb in Engine.All<Rigidbody>().Where(r => !r.isKinematic && !r.destroyed && r.gameObject.activeInHierarchy))
			{
				if (rb.useGravity)
				{
					rb.velocity += gravity * dt;
				}
				rb.position += rb.velocity * dt;
				Collider body = rb.GetComponent<Collider>();
				// A body with no solid collider falls through, as in Unity.
				foreach (Collider floor in colliders.Where(c => body != null && body.live && !body.isTrigger && !c.isTrigger && c.attachedRigidbody == null))
				{
					Vector3 lo = body.min, hi = body.max;
					// Bodies are only lifted onto the top of static solid colliders, unlike Unity,
					// which resolves contact on every side and between moving bodies.
					if (lo.x <= floor.max.x && hi.x >= floor.min.x && lo.z <= floor.max.z && hi.z >= floor.min.z && (lo.y + hi.y) / 2 > floor.max.y && lo.y < floor.max.y)
					{
						rb.position += Vector3.up * (floor.max.y - lo.y);
						rb.velocity = new Vector3(rb.velocity.x, Math.Max(0, rb.velocity.y), rb.velocity.z);
					}
				}
			}
			foreach (NavMeshAgent agent in Engine.All<NavMeshAgent>().Where(a => a.isActiveAndEnabled && a.updatePosition && a.hasPath))
			{
				Vector3 p = agent.transform.position, to = agent.destination - p;
				to.y = 0;
				agent.transform.position = p + Vector3.MoveTowards(Vector3.zero, to, agent.speed * dt);
				if (agent.updateRotation && to.magnitude > 1e-3f && agent.speed > 0)
				{
					agent.transform.rotation = Quaternion.LookRotation(to);
				}
			}
			var now = new HashSet<(Collider, Collider)>();
			colliders = Colliders();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && a.Overlaps(b))
					{
						now.Add((a, b));
					}
				}
			}
			// A pair that stops overlapping is just dropped, with no OnTriggerExit sent, unlike
			// Unity.
			foreach ((Collider a, Collider b) in now)
			{
				string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				Engine.SendToObject(a.gameObject, message, b);
				Engine.SendToObject(b.gameObject, message, a);
			}
			touching = now;
		}
	}
}
