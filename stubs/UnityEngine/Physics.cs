// Stand-in for Unity's physics: bodies moved by the forces scripts apply (mass, drag) and by
// gravity, standing on the top of solid colliders below their centre (no other contacts), box and
// sphere colliders tested by their bounds. Not Unity; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public bool isKinematic;
		Vector3 _force;

		public void AddForce(Vector3 force) { _force += force; }

		/// <summary>Moves by force and gravity, then stands on the highest solid top at or below its centre.</summary>
		internal void Step(float dt, List<Collider> solids)
		{
			if (isKinematic) return;
			velocity = (velocity + (_force / mass + Physics.gravity) * dt) * Mathf.Clamp01(1 - drag * dt);
			_force = Vector3.zero;
			transform.position += velocity * dt;
			Collider own = GetComponent<Collider>();
			if (own == null || own.isTrigger) return;
			float top = float.MinValue;
			foreach (Collider solid in solids)
			{
				float solidTop = solid.Center.y + solid.Extents.y;
				if (solid.gameObject != gameObject && solidTop <= own.Center.y && solidTop > top && own.Overlaps(solid)) top = solidTop;
			}
			if (top == float.MinValue) return;
			transform.position += Vector3.up * (top - (own.Center.y - own.Extents.y));
			if (velocity.y < 0) velocity.y = 0;
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;
		internal abstract Vector3 Extents { get; }
		internal Vector3 Center { get { return transform.TransformPoint(center); } }
		internal virtual float Radius { get { return -1; } }

		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

		internal Vector3 WorldExtents(Vector3 local)
		{
			Quaternion r = transform.rotation;
			Vector3 s = Vector3.Scale(transform.lossyScale, local);
			return Abs(r * new Vector3(s.x, 0, 0)) + Abs(r * new Vector3(0, s.y, 0)) + Abs(r * new Vector3(0, 0, s.z));
		}

		Vector3 Closest(Vector3 p)
		{
			Vector3 c = Center, e = Extents;
			return new Vector3(Mathf.Clamp(p.x, c.x - e.x, c.x + e.x), Mathf.Clamp(p.y, c.y - e.y, c.y + e.y), Mathf.Clamp(p.z, c.z - e.z, c.z + e.z));
		}

		internal bool Overlaps(Vector3 point, float radius)
		{
			if (Radius >= 0) return (Center - point).magnitude < Radius + radius;
			return (Closest(point) - point).magnitude < Math.Max(radius, 1e-4f);
		}

		internal bool Overlaps(Collider other)
		{
			if (other.Radius >= 0) return Overlaps(other.Center, other.Radius);
			if (Radius >= 0) return other.Overlaps(Center, Radius);
			Vector3 d = Abs(Center - other.Center), e = Extents + other.Extents;
			return d.x < e.x && d.y < e.y && d.z < e.z;
		}

		/// <summary>Distance along the ray to the bounds, or -1.</summary>
		internal float Hit(Ray ray)
		{
			Vector3 c = Center, e = Radius >= 0 ? Vector3.one * Radius : Extents;
			float near = 0, far = float.MaxValue;
			float[] o = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z }, h = { e.x, e.y, e.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (Math.Abs(o[i]) > h[i]) return -1; continue; }
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents { get { return WorldExtents(size * .5f); } }
	}

	public class SphereCollider : Collider
	{
		public float radius = .5f;
		internal override Vector3 Extents { get { return Vector3.one * Radius; } }
		internal override float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	public class Collision
	{
		public Collision(Collider collider, Vector3 relativeVelocity) { this.collider = collider; this.relativeVelocity = relativeVelocity; }
		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		/// <summary>
		/// Gravity is a fixed value with only a getter here, whereas Unity's Physics.gravity can be
		/// set.
		/// </summary>
		public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			return Engine.Live<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		/// <summary>
		/// A ray that starts inside a collider's bounds hits it at distance 0 here, because Hit
		/// starts near at 0. Unity's Raycast does not detect colliders the ray starts inside.
		/// </summary>
		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			return Colliders(layerMask).Any(c => { float t = c.Hit(ray); return t >= 0 && t <= distance; });
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();
		}

		internal static void Reset() { touching.Clear(); }

		/// <summary>Moves the bodies, then sends trigger enter and exit to both objects' scripts.</summary>
		internal static void Step(float dt)
		{
			List<Collider> all = Engine.Live<Collider>();
			List<Collider> solids = all.Where(c => !c.isTrigger).ToList();
			foreach (Rigidbody body in Engine.Live<Rigidbody>()) body.Step(dt, solids);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			// Trigger messages come only from a pair made of a non-trigger collider on a rigidbody
			// and a trigger. Unity also reports a trigger that carries the rigidbody meeting a
			// static collider, which never happens in this stub.
			foreach (Collider moving in all.Where(c => c.rigidbody != null && !c.isTrigger))
				foreach (Collider trigger in all.Where(c => c.isTrigger && c.gameObject != moving.gameObject))
					if (moving.Overlaps(trigger)) now.Add((moving, trigger));
			foreach ((Collider moving, Collider trigger) in now.Where(p => !touching.Contains(p)).ToList())
				Send("OnTriggerEnter", moving, trigger);
			foreach ((Collider moving, Collider trigger) in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList())
				Send("OnTriggerExit", moving, trigger);
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(string message, Collider moving, Collider trigger)
		{
			trigger.gameObject.SendMessage(message, moving);
			moving.gameObject.SendMessage(message, trigger);
		}
	}
}
