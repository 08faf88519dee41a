// Stand-in for the game engine: rigidbodies, box colliders, ray casts and collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;

		// Distance along the ray (direction normalized) where it enters the collider; a ray starting inside misses.
		internal abstract bool Intersect(Vector3 origin, Vector3 dir, out float distance);

		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Vector3 dir = ray.direction.normalized;
			if (!Intersect(ray.origin, dir, out float d) || d > maxDistance)
				return false;
			hit = new RaycastHit { point = ray.origin + dir * d, distance = d, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance)
		{
			// In local space the box is axis aligned; the ray's parameter stays the world distance.
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 d = transform.InverseTransformPoint(origin + dir) - center - o;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0;
			if (!Slab(o.x, d.x, size.x * 0.5f, ref near, ref far) || !Slab(o.y, d.y, size.y * 0.5f, ref near, ref far)
				|| !Slab(o.z, d.z, size.z * 0.5f, ref near, ref far) || near > far || near < 0)
				return false;
			distance = near;
			return true;
		}

		static bool Slab(float o, float d, float h, ref float near, ref float far)
		{
			if (d == 0)
				return o >= -h && o <= h;
			float a = (-h - o) / d, b = (h - o) / d;
			near = Math.Max(near, Math.Min(a, b));
			far = Math.Min(far, Math.Max(a, b));
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			return Cast(ray, maxDistance, true, null, out hit);
		}

		// Nearest hit among active colliders, skipping triggers unless asked and the colliders under ignore.
		static bool Cast(Ray ray, float maxDistance, bool triggers, Transform ignore, out RaycastHit hit)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (GameObject go in GameObject.all)
			{
				// Only the first Collider on each game object is tested, where Unity casts against
				// every collider.
				Collider c = go.activeInHierarchy ? go.GetComponent<Collider>() : null;
				if (c == null || (c.isTrigger && !triggers) || Under(c.transform, ignore))
					continue;
				if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!found || h.distance < hit.distance))
				{
					hit = h;
					found = true;
				}
			}
			return found;
		}

		static bool Under(Transform t, Transform root)
		{
			for (; t != null && root != null; t = t.parent)
				if (t == root)
					return true;
			return false;
		}

		internal static void Simulate(float dt)
		{
			foreach (GameObject go in new List<GameObject>(GameObject.all))
			{
				Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				if (rb == null || rb.isKinematic)
					continue;
				if (rb.useGravity)
					rb.velocity += gravity * dt;
				Vector3 from = rb.position, step = rb.velocity * dt;
				float length = step.magnitude;
				if (length > 0 && Cast(new Ray(from, step), length, false, rb.transform, out RaycastHit hit))
				{
					rb.position = hit.point;
					rb.velocity = Vector3.zero;
					// Only the moving body gets OnCollisionEnter; Unity also notifies the object
					// that was hit. The stub's only response is to stop the body at the hit point.
					if (hit.distance > 0) // resting on the surface is no new contact
						go.SendMessage("OnCollisionEnter", new Collision { collider = hit.collider });
				}
				else
					rb.position = from + step;
			}
		}
	}
}
