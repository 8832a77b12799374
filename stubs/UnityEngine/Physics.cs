// Stands in for the Unity engine's physics: rigid bodies under gravity, box/sphere colliders as world boxes, triggers, collisions, raycasts and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		internal bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		internal Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parentTr) { Rigidbody r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		internal abstract Bounds Local { get; }
		// the world box around the collider, scaled and turned with its transform
		public Bounds bounds { get { return World(transform, Local); } }
		internal static Vector3 Corner(Vector3 e, int i) { return new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z); }
		internal static Bounds World(Transform t, Bounds l)
		{
			Bounds b = new Bounds(t.TransformPoint(l.center), Vector3.zero);
			for (int i = 0; i < 8; i++) b.Encapsulate(t.TransformPoint(l.center + Corner(l.extents, i)));
			return b;
		}
		internal bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			// The ray is tested against the collider's world-aligned bounding box, so a turned box
			// or a sphere can be hit at its empty corners, unlike Unity, which tests the
			// collider's actual shape.
			if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
			hit = new RaycastHit { collider = this, distance = d, point = ray.origin + ray.direction * d };
			return true;
		}
		internal bool Live { get { return !destroyed && enabledFlag && go.live && go.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds Local { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// The sphere is kept as the cube around it, so collisions, triggers and raycasts all use
		/// that cube, unlike Unity, which uses the true sphere.
		/// </summary>
		internal override Bounds Local { get { return new Bounds(center, Vector3.one * radius * 2f); } }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
	}

	public struct LayerMask
	{
		private static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		// user layers are numbered from 8 in the order their names are first asked for
		public static int NameToLayer(string name)
		{
			int i = names.IndexOf(name);
			if (i >= 0) return i;
			// Unity returns -1 for any name not set up as a layer in the project, while this stub
			// adds the new name to the list and gives it the next free number.
			if (names.Count >= 32 || string.IsNullOrEmpty(name)) return -1;
			names.Add(name);
			return names.Count - 1;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		private static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		private static HashSet<Tuple<Collider, Collider>> triggering = new HashSet<Tuple<Collider, Collider>>();
		private const float Skin = 0.001f;

		internal static void Reset() { touching.Clear(); triggering.Clear(); gravity = new Vector3(0, -9.81f, 0); }
		internal static void Forget(Component c)
		{
			touching.RemoveWhere(p => p.Item1 == c || p.Item2 == c);
			triggering.RemoveWhere(p => p.Item1 == c || p.Item2 == c);
		}
		private static List<Collider> AllColliders()
		{
			List<Collider> l = new List<Collider>();
			foreach (Component c in Engine.Components) { Collider k = c as Collider; if (k != null && k.Live) l.Add(k); }
			return l;
		}
		private static bool Overlap(Bounds a, Bounds b, float skin)
		{
			Vector3 d = a.center - b.center, e = a.extents + b.extents + Vector3.one * skin;
			return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
		}

		internal static void Step(float dt)
		{
			List<Collider> all = AllColliders();
			foreach (Component c in Engine.Components.ToArray())
			{
				Rigidbody rb = c as Rigidbody;
				if (rb == null || rb.destroyed || rb.isKinematic || !rb.go.activeInHierarchy) continue;
				// Every non-kinematic, active body falls here, since this stub has no useGravity
				// switch as Unity's Rigidbody has.
				rb.velocity += gravity * dt;
				List<Collider> mineAll = all.FindAll(k => k.attachedRigidbody == rb), own = mineAll.FindAll(k => !k.isTrigger);
				float minExt = 0.5f;
				foreach (Collider k in own) { Vector3 e = k.bounds.extents; minExt = Math.Min(minExt, Math.Min(e.x, Math.Min(e.y, e.z))); }
				Vector3 move = rb.velocity * dt;
				int steps = Math.Min(50, Math.Max(1, (int)Math.Ceiling(move.magnitude / Math.Max(minExt, 0.01f))));
				for (int s = 0; s < steps && !rb.isKinematic && !rb.destroyed; s++)
				{
					rb.transform.position += rb.velocity * (dt / steps);
					foreach (Collider mine in own) foreach (Collider other in all)
						if (!other.isTrigger && other.attachedRigidbody != rb && mine.Live && other.Live) Resolve(rb, mine, other);
					foreach (Collider mine in mineAll) EnterTriggers(mine, all);
				}
			}
			Contacts(all);
		}

		// a moving body that meets a solid collider is pushed out and loses its speed into it
		private static void Resolve(Rigidbody rb, Collider mine, Collider other)
		{
			Bounds a = mine.bounds, b = other.bounds;
			if (!Overlap(a, b, 0)) return;
			Vector3 d = a.center - b.center, pen = a.extents + b.extents - new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
			int axis = pen.x < pen.y ? (pen.x < pen.z ? 0 : 2) : (pen.y < pen.z ? 1 : 2);
			float sign = d[axis] >= 0 ? 1f : -1f;
			Vector3 push = Vector3.zero;
			push[axis] = sign * pen[axis];
			rb.transform.position += push;
			Rigidbody orb = other.attachedRigidbody;
			Vector3 ov = orb != null && !orb.isKinematic ? orb.velocity : Vector3.zero;
			Vector3 v = rb.velocity;
			if ((v[axis] - ov[axis]) * sign < 0) { v[axis] = ov[axis]; rb.velocity = v; }
			var key = Tuple.Create(mine, other);
			if (touching.Contains(key)) return;
			touching.Add(key);
			Send(mine, other, "OnCollisionEnter");
		}

		private static void Send(Collider mine, Collider other, string msg)
		{
			Deliver(mine, msg, new Collision { collider = other });
			Deliver(other, msg, new Collision { collider = mine });
		}
		private static void Deliver(Collider to, string msg, object arg)
		{
			if (to.destroyed || !to.go.activeInHierarchy) return;
			Engine.Message(to.go, msg, arg);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && rb.go != to.go && rb.go.activeInHierarchy) Engine.Message(rb.go, msg, arg);
		}

		private static void Contacts(List<Collider> all)
		{
			foreach (var pair in new List<Tuple<Collider, Collider>>(touching))
				if (!pair.Item1.Live || !pair.Item2.Live || pair.Item1.isTrigger || pair.Item2.isTrigger || !Overlap(pair.Item1.bounds, pair.Item2.bounds, Skin * 10))
				{
					touching.Remove(pair);
					if (pair.Item1.Live && pair.Item2.Live) Send(pair.Item1, pair.Item2, "OnCollisionExit");
				}
			foreach (var pair in new List<Tuple<Collider, Collider>>(triggering))
				if (!pair.Item1.Live || !pair.Item2.Live || !Overlap(pair.Item1.bounds, pair.Item2.bounds, 0))
				{
					triggering.Remove(pair);
					if (pair.Item1.Live && pair.Item2.Live) { Deliver(pair.Item1, "OnTriggerExit", pair.Item2); Deliver(pair.Item2, "OnTriggerExit", pair.Item1); }
				}
			foreach (Collider a in all) if (a.attachedRigidbody != null) EnterTriggers(a, all);
		}
		// a collider of a body entering a trigger, or a trigger of a body entering another collider
		private static void EnterTriggers(Collider a, List<Collider> all)
		{
			Rigidbody ra = a.attachedRigidbody;
			foreach (Collider b in all)
			{
				if (a == b || (!a.isTrigger && !b.isTrigger) || ra == b.attachedRigidbody || !a.Live || !b.Live || !Overlap(a.bounds, b.bounds, 0)) continue;
				var key = Tuple.Create(a, b);
				if (triggering.Contains(key) || triggering.Contains(Tuple.Create(b, a))) continue;
				triggering.Add(key);
				Deliver(a, "OnTriggerEnter", b);
				Deliver(b, "OnTriggerEnter", a);
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hit = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		// hits nearest first
		private static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> l = new List<RaycastHit>();
			foreach (Collider c in AllColliders())
			{
				RaycastHit h;
				if (((1 << c.go.layer) & layerMask) != 0 && c.Raycast(ray, out h, distance)) l.Add(h);
			}
			l.Sort((x, y) => x.distance.CompareTo(y.distance));
			return l.ToArray();
		}
	}
}
