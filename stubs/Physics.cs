// Stand-in for the Unity engine's physics (UnityEngine): 2D rigidbodies with gravity and forces,
// 2D colliders whose new overlaps send OnTriggerEnter2D / OnCollisionEnter2D once, and a ray through a
// screen point against 3D box colliders (nearest first). Shapes are axis-aligned; there is no
// collision response. Not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		float fMass = 1;
		public Vector2 velocity;
		public float gravityScale = 1;
		/// <summary>A zero mass is kept at a tiny positive one, as the engine does.</summary>
		public float mass { get { return fMass; } set { fMass = Mathf.Max(value, 0.0001f); } }
		/// <summary>A force acts over one fixed step: velocity grows by force × step / mass.</summary>
		public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime / fMass; }
	}

	public class Collider2D : Component
	{
		static int iNextId;
		internal int iId = ++iNextId;
		public bool enabled = true;
		public bool isTrigger;
		public Vector2 offset;

		internal override Component Copy()
		{
			var c = (Collider2D)base.Copy();
			c.iId = ++iNextId;
			return c;
		}

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		internal Vector3 Center => transform.TransformPoint(offset);
		/// <summary>Half extents in world units (the circle's radius on both axes).</summary>
		internal virtual Vector2 Extents => Vector2.zero;
		internal virtual bool IsCircle => false;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 Extents
		{
			get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2); }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Vector2 Extents
		{
			get { Vector3 s = transform.lossyScale; float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); return new Vector2(r, r); }
		}
		internal override bool IsCircle => true;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject => collider.gameObject;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		internal static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

		/// <summary>One fixed step: bodies move, then each pair of colliders that starts to overlap is told once.</summary>
		internal static void Step(float dt)
		{
			var colliders = new List<Collider2D>();
			foreach (var go in Engine.objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components)
				{
					if (c is Rigidbody2D rb)
					{
						rb.velocity += gravity * rb.gravityScale * dt;
						go.transform.position += (Vector3)(rb.velocity * dt);
					}
					if (c is Collider2D col && col.enabled) colliders.Add(col);
				}
			}
			var bodies = colliders.ConvertAll(c => c.attachedRigidbody);
			var now = new HashSet<(int, int)>();
			var enters = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb || !Overlap(a, b)) continue;
					var key = a.iId < b.iId ? (a.iId, b.iId) : (b.iId, a.iId);
					now.Add(key);
					if (!contacts.Contains(key)) enters.Add((a, b));
				}
			contacts = now;
			foreach (var (a, b) in enters)
			{
				if (a.isTrigger || b.isTrigger)
				{
					Tell(a, "OnTriggerEnter2D", b);
					Tell(b, "OnTriggerEnter2D", a);
				}
				else
				{
					Tell(a, "OnCollisionEnter2D", new Collision2D { collider = b });
					Tell(b, "OnCollisionEnter2D", new Collision2D { collider = a });
				}
			}
		}

		static void Tell(Collider2D c, string message, object arg)
		{
			if (!Object.Alive(c)) return;
			foreach (var comp in c.gameObject.components.ToArray())
				if (comp is MonoBehaviour mb && Object.Alive(mb)) Engine.Send(mb, message, arg);
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector3 ca = a.Center, cb = b.Center;
			Vector2 ea = a.Extents, eb = b.Extents;
			if (a.IsCircle && b.IsCircle) return ((Vector2)(ca - cb)).magnitude <= ea.x + eb.x;
			if (a.IsCircle || b.IsCircle)
			{
				// circle against box: nearest point of the box to the circle's centre
				Vector3 cc = a.IsCircle ? ca : cb, bc = a.IsCircle ? cb : ca;
				Vector2 be = a.IsCircle ? eb : ea;
				float r = a.IsCircle ? ea.x : eb.x;
				float nx = Mathf.Clamp(cc.x, bc.x - be.x, bc.x + be.x), ny = Mathf.Clamp(cc.y, bc.y - be.y, bc.y + be.y);
				return new Vector2(cc.x - nx, cc.y - ny).magnitude <= r;
			}
			return Mathf.Abs(ca.x - cb.x) <= ea.x + eb.x && Mathf.Abs(ca.y - cb.y) <= ea.y + eb.y;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>A ray along +z (from the camera) against the enabled box colliders of active objects;
		/// the nearest hit hides the ones behind it.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
		{
			hit = default;
			bool bFound = false;
			foreach (var go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components)
				{
					if (!(c is BoxCollider box) || !box.enabled) continue;
					Vector3 center = box.transform.TransformPoint(box.center), s = box.transform.lossyScale;
					float dist = center.z - ray.origin.z;
					if (dist < 0 || dist > maxDistance || (bFound && dist >= hit.distance)) continue;
					if (Mathf.Abs(ray.origin.x - center.x) > Mathf.Abs(box.size.x * s.x) / 2 || Mathf.Abs(ray.origin.y - center.y) > Mathf.Abs(box.size.y * s.y) / 2) continue;
					hit = new RaycastHit { collider = box, distance = dist };
					bFound = true;
				}
			}
			return bFound;
		}
	}
}
