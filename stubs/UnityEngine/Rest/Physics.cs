// Stand-in for Unity's 3D physics: sphere colliders by world bounds, Physics.Raycast, rigidbodies moved by their velocity into trigger spheres.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2f * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
			}
		}
	}

	public class Rigidbody : Component
	{
		static bool hooked;
		static HashSet<(Rigidbody, SphereCollider)> inside = new HashSet<(Rigidbody, SphereCollider)>();

		public Rigidbody()
		{
			if (hooked)
				return;
			hooked = true;
			EngineLoop.PhysicsStep += Step;
			EngineLoop.Resetting += () => inside.Clear();
		}

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }

		public void AddTorque(Vector3 torque) => angularVelocity += torque * Time.fixedDeltaTime;

		// Each fixed step a body moves by its velocity; entering an enabled trigger sphere sends OnTriggerEnter to the body.
		static void Step()
		{
			var now = new HashSet<(Rigidbody, SphereCollider)>();
			SphereCollider[] triggers = Object.FindObjectsOfType<SphereCollider>();
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				// Only velocity moves a body, with no gravity and no collision response, unlike
				// Unity, where a default Rigidbody falls under gravity.
				body.transform.position += body.velocity * Time.deltaTime;
				foreach (SphereCollider sphere in triggers)
				{
					Bounds b = sphere.bounds;
					if (!sphere.enabled || !sphere.isTrigger || sphere.gameObject == body.gameObject || (body.transform.position - b.center).magnitude > b.extents.x)
						continue;
					now.Add((body, sphere));
					// Unity also sends OnTriggerEnter to the trigger's own object and sends
					// OnTriggerStay and OnTriggerExit, but this stub sends none of those.
					if (!inside.Contains((body, sphere)))
						body.gameObject.SendMessage("OnTriggerEnter", sphere, SendMessageOptions.DontRequireReceiver);
				}
			}
			inside = now;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		// Nearest enabled collider whose world bounds the ray crosses.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = default;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				float t;
				if (c.enabled && c.bounds.IntersectRay(ray, out t) && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
					hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
			}
			return hitInfo.collider != null;
		}
	}
}
