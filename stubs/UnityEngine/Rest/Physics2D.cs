// Stand-in for Unity's 2D physics: colliders by world bounds, ray/point queries, velocity moves, trigger and OnMouse messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		static Collider2D()
		{
			Physics2D.Hook();
		}

		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		internal Vector3 Center
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
			}
		}

		internal virtual Vector2 WorldSize => Vector2.zero;

		public Bounds bounds => new Bounds(Center, new Vector3(WorldSize.x, WorldSize.y, 0f));

		internal virtual bool Contains(Vector2 p, float radius)
		{
			Vector2 c = Center, e = WorldSize * 0.5f;
			return Math.Abs(p.x - c.x) <= e.x + radius && Math.Abs(p.y - c.y) <= e.y + radius;
		}

		/// <summary>
		/// Compares world-size boxes, so a circle overlaps as its enclosing square would, while
		/// Unity tests the real circle shapes.
		/// </summary>
		internal bool Overlaps(Collider2D other)
		{
			Vector2 a = Center, b = other.Center, sa = WorldSize * 0.5f, sb = other.WorldSize * 0.5f;
			return Math.Abs(a.x - b.x) <= sa.x + sb.x && Math.Abs(a.y - b.y) <= sa.y + sb.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Vector2 WorldSize
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y));
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}

		internal override Vector2 WorldSize => Vector2.one * (2f * WorldRadius);

		internal override bool Contains(Vector2 p, float r) => (p - (Vector2)Center).magnitude <= WorldRadius + r;
	}

	public class Rigidbody2D : Component
	{
		static Rigidbody2D()
		{
			Physics2D.Hook();
		}

		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;

		public void AddForce(Vector2 force) => velocity += force * (Time.fixedDeltaTime / mass);

		internal void Step(float dt)
		{
			if (!isKinematic)
				velocity += new Vector2(0f, Physics2D.gravity.y * gravityScale * dt);
			transform.position += (Vector3)(velocity * dt);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }

		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		static bool hooked;
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static GameObject mouseTarget;

		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		internal static void Hook()
		{
			if (hooked)
				return;
			hooked = true;
			EngineLoop.PhysicsStep += Step;
			EngineLoop.Resetting += () => { touching.Clear(); mouseTarget = null; };
		}

		static List<Collider2D> Active() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();

		// Every enabled collider the circle (radius 0 = point) at origin meets moving along direction, nearest first, then front-most (lowest z).
		static RaycastHit2D[] Cast(Vector2 origin, float radius, Vector2 direction, float distance)
		{
			var hits = new List<RaycastHit2D>();
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in Active())
			{
				float t;
				if (dir == Vector2.zero)
				{
					if (!c.Contains(origin, radius))
						continue;
					t = 0f;
				}
				else
				{
					Vector3 e = c.bounds.extents + new Vector3(radius, radius, 1f);
					var box = new Bounds(c.bounds.center, e * 2f);
					var ray = new Ray(new Vector3(origin.x, origin.y, c.bounds.center.z), new Vector3(dir.x, dir.y, 0f));
					if (!box.IntersectRay(ray, out t) || t > distance)
						continue;
				}
				hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t, distance = t });
			}
			return hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z).ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			return Cast(origin, 0f, direction, distance).FirstOrDefault();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			return Cast(origin, 0f, direction, distance);
		}

		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity)
		{
			return Cast(origin, radius, direction, distance);
		}

		public static Collider2D OverlapPoint(Vector2 point)
		{
			return Cast(point, 0f, Vector2.zero, 0f).FirstOrDefault().collider;
		}

		// The ray's x,y as a point test; the front-most collider from the origin (its own z included) to distance along the
		// ray wins, as in Unity: nothing behind the origin.
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance = float.PositiveInfinity)
		{
			foreach (RaycastHit2D h in Cast(ray.origin, 0f, Vector2.zero, 0f))
			{
				float along = (h.collider.transform.position.z - ray.origin.z) * Math.Sign(ray.direction.z);
				if (along >= 0f && along <= distance)
					return new RaycastHit2D { collider = h.collider, point = h.point, distance = along };
			}
			return default;
		}

		static void Step()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
				rb.Step(dt);

			List<Collider2D> all = Active();
			var now = new HashSet<(Collider2D, Collider2D)>();
			// Trigger pairs need no Rigidbody2D here, unlike Unity, where one side must have one,
			// and solid colliders neither collide nor send OnCollisionEnter2D.
			for (int i = 0; i < all.Count; i++)
			{
				if (!all[i].isTrigger)
					continue;
				for (int j = 0; j < all.Count; j++)
				{
					if (i == j || (all[j].isTrigger && j < i) || all[i].gameObject == all[j].gameObject || !all[i].Overlaps(all[j]))
						continue;
					var pair = (all[i], all[j]);
					now.Add(pair);
					Notify(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
				}
			}
			foreach (var pair in touching)
				if (!now.Contains(pair))
					Notify(pair, "OnTriggerExit2D");
			touching = now;
		}

		// Each side that still lives hears about the other (a destroyed or disabled partner still ends the overlap).
		static void Notify((Collider2D a, Collider2D b) pair, string message)
		{
			if (pair.a != null)
				pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
			if (pair.b != null)
				pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
		}

		static GameObject UnderMouse()
		{
			foreach (Camera cam in Object.FindObjectsOfType<Camera>())
			{
				if (!cam.enabled)
					continue;
				RaycastHit2D hit = GetRayIntersection(cam.ScreenPointToRay(Input.mousePosition));
				if (hit)
					return hit.collider.gameObject;
			}
			return null;
		}

		/// <summary>
		/// Only 2D colliders are tested, and OnMouseEnter, OnMouseOver and OnMouseExit are never
		/// sent, unlike Unity, which also tests 3D colliders and sends those.
		/// </summary>
		internal static void SendMouseEvents()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = UnderMouse();
				if (mouseTarget != null)
					mouseTarget.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			else if (Input.GetMouseButton(0) && mouseTarget != null)
				mouseTarget.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0) && mouseTarget != null)
			{
				GameObject target = mouseTarget;
				mouseTarget = null;
				target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				if (target != null && UnderMouse() == target)
					target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
