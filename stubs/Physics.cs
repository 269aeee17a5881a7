// Stand-in for the Unity engine's physics, kept plain: rigidbodies move by their velocity (no
// gravity, no collision response), sphere and box triggers report when their world boxes start to
// overlap, and Raycast hits the triangles of mesh colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float maxAngularVelocity = 7;
		public bool isKinematic;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		// Mass 1: the force acts over one fixed step.
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
	}

	public class Collider : Component
	{
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		internal virtual Bounds WorldBox() { return new Bounds(transform.position, Vector3.zero); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds WorldBox() { return Renderer.WorldBox(transform, new Bounds(center, size)); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds WorldBox()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public int triangleIndex { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		internal static HashSet<long> overlaps = new HashSet<long>();

		// Nearest triangle of an enabled mesh collider on the mask's layers.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			foreach (GameObject g in Engine.SceneObjects.ToArray())
			{
				if ((layerMask & (1 << g.layer)) == 0) continue;
				MeshCollider mc = g.GetComponent<MeshCollider>();
				if (mc == null || !mc.enabled || mc.sharedMesh == null || !Crosses(Renderer.WorldBox(g.transform, mc.sharedMesh.bounds), origin, d)) continue;
				Vector3[] v = mc.sharedMesh.verts;
				int[] tris = mc.sharedMesh.tris;
				// Triangles are hit from either side in this stub, unlike Unity, whose raycasts
				// ignore the back faces of mesh colliders by default.
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					float t = Intersect(origin, d, g.transform.TransformPoint(v[tris[i]]), g.transform.TransformPoint(v[tris[i + 1]]), g.transform.TransformPoint(v[tris[i + 2]]));
					if (t >= 0 && t <= maxDistance && t < hit.distance)
						hit = new RaycastHit { collider = mc, triangleIndex = i / 3, point = origin + d * t, distance = t };
				}
			}
			return hit.collider != null;
		}

		// Whether the ray passes through the box (slab test, with a margin).
		static bool Crosses(Bounds box, Vector3 o, Vector3 d)
		{
			float near = 0, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, min = { box.min.x - 0.01f, box.min.y - 0.01f, box.min.z - 0.01f }, max = { box.max.x + 0.01f, box.max.y + 0.01f, box.max.z + 0.01f };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-9f)
				{
					if (os[i] < min[i] || os[i] > max[i]) return false;
					continue;
				}
				float a = (min[i] - os[i]) / ds[i], b = (max[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far;
		}

		// Moller-Trumbore; -1 on a miss.
		static float Intersect(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2);
			float det = Vector3.Dot(e1, p);
			if (Math.Abs(det) < 1e-8f) return -1;
			Vector3 s = o - a;
			float u = Vector3.Dot(s, p) / det;
			if (u < 0 || u > 1) return -1;
			Vector3 q = Vector3.Cross(s, e1);
			float v = Vector3.Dot(d, q) / det;
			if (v < 0 || u + v > 1) return -1;
			return Vector3.Dot(e2, q) / det;
		}

		internal static void Step()
		{
			foreach (GameObject g in Engine.SceneObjects.ToArray())
			{
				Rigidbody body = g.GetComponent<Rigidbody>();
				if (body != null && !body.isKinematic) g.transform.position += body.velocity * Time.deltaTime;
			}
			var colliders = Engine.SceneObjects
				.SelectMany(g => g.components.OfType<Collider>())
				.Where(c => !c.destroyed && c.enabled && !(c is MeshCollider))
				.Select(c => new { collider = c, box = c.WorldBox(), body = c.attachedRigidbody })
				.OrderBy(c => c.box.min.x).ToArray();
			HashSet<long> now = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length && colliders[j].box.min.x <= colliders[i].box.max.x; j++)
				{
					var a = colliders[i];
					var b = colliders[j];
					// Colliders of one rigidbody form one body and do not trigger each other.
					if (a.collider.gameObject == b.collider.gameObject || (a.body != null && a.body == b.body)) continue;
					// Any two overlapping colliders trigger each other in this stub, unlike Unity,
					// which sends trigger events only when one collider is a trigger and one of
					// the pair has a Rigidbody.
					if (!a.box.Intersects(b.box)) continue;
					int x = a.collider.GetInstanceID(), y = b.collider.GetInstanceID();
					long key = ((long)Math.Min(x, y) << 32) | (uint)Math.Max(x, y);
					now.Add(key);
					if (!overlaps.Contains(key)) entered.Add(new[] { a.collider, b.collider });
				}
			}
			overlaps = now;
			foreach (Collider[] pair in entered)
			{
				Notify(pair[0], pair[1]);
				Notify(pair[1], pair[0]);
			}
		}

		static void Notify(Collider self, Collider other)
		{
			if (self.destroyed || other.destroyed || !self.gameObject.activeInHierarchy) return;
			foreach (Component c in self.gameObject.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				// Disabled scripts and the rigidbody's own object get no message in this stub,
				// unlike Unity, which also sends trigger events to disabled MonoBehaviours and to
				// the attached Rigidbody's game object.
				if (b != null && b.enabled && !b.destroyed) Engine.Send(b, "OnTriggerEnter", other);
			}
		}
	}
}
