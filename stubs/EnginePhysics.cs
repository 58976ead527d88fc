// Stand-in for the engine's 2D physics: bodies moved by velocity and gravity, shape overlap tests,
// point raycasts and OnCollisionEnter2D on first overlap. No contact response, no joint forces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		// Collider pairs (both orders) that were touching after the last step.
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		// For a fresh scene (the engine loop's Reset).
		internal static void Reset()
		{
			gravity = new Vector2(0f, -9.81f);
			touching.Clear();
			RenderTexture.active = null;
		}

		/// <summary>
		/// Only tests whether origin lies inside an enabled collider and returns the first one
		/// found, with distance 0; direction and distance are ignored, unlike Unity, which casts
		/// along the ray and returns the nearest hit with its point and distance.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
			{
				if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (c.GetShape().Contains(origin))
					return new RaycastHit2D { collider = c, point = origin, distance = 0f };
			}
			return new RaycastHit2D();
		}

		public static bool Simulate(float step)
		{
			foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
				if (rb.gameObject.activeInHierarchy)
					rb.Step(step);
			var live = new List<Collider2D>();
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
				if (c.enabled && c.gameObject.activeInHierarchy)
					live.Add(c);
			var now = new HashSet<(Collider2D, Collider2D)>();
			var enters = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					// Unity reports contacts only when a dynamic body takes part, never within one body.
					bool dyn = (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
					if (!dyn || (ra != null && ReferenceEquals(ra, rb)) || !a.GetShape().Overlaps(b.GetShape()))
						continue;
					now.Add((a, b));
					now.Add((b, a));
					if (!touching.Contains((a, b)))
						enters.Add((a, b));
				}
			}
			touching = now;
			// Only OnCollisionEnter2D is sent here, while Unity also sends OnCollisionStay2D and
			// OnCollisionExit2D as contacts go on and end.
			foreach (var (a, b) in enters)
			{
				a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a, b), SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b, a), SendMessageOptions.DontRequireReceiver);
			}
			return true;
		}
	}

	// A circle or an oriented box in world space.
	internal struct Shape2D
	{
		public bool circle;
		public Vector2 c, u, v; // centre; box axes (unit x and y of the box)
		public float r, hx, hy; // circle radius; box half sizes

		public bool Contains(Vector2 p)
		{
			float dx = p.x - c.x, dy = p.y - c.y;
			if (circle)
				return dx * dx + dy * dy <= r * r;
			return Math.Abs(dx * u.x + dy * u.y) <= hx && Math.Abs(dx * v.x + dy * v.y) <= hy;
		}

		public bool Overlaps(Shape2D o)
		{
			if (circle && o.circle)
			{
				float dx = o.c.x - c.x, dy = o.c.y - c.y, rr = r + o.r;
				return dx * dx + dy * dy < rr * rr;
			}
			if (circle)
				return o.Overlaps(this);
			if (o.circle)
			{
				// Closest point of the box to the circle centre, in box coordinates.
				float dx = o.c.x - c.x, dy = o.c.y - c.y;
				float lx = dx * u.x + dy * u.y, ly = dx * v.x + dy * v.y;
				float ex = lx - Mathf.Clamp(lx, -hx, hx), ey = ly - Mathf.Clamp(ly, -hy, hy);
				return ex * ex + ey * ey < o.r * o.r;
			}
			// Separating axes of two oriented boxes.
			foreach (Vector2 ax in new[] { u, v, o.u, o.v })
			{
				float d = Math.Abs((o.c.x - c.x) * ax.x + (o.c.y - c.y) * ax.y);
				if (d >= Extent(ax) + o.Extent(ax))
					return false;
			}
			return true;
		}

		float Extent(Vector2 ax)
		{
			return hx * Math.Abs(u.x * ax.x + u.y * ax.y) + hy * Math.Abs(v.x * ax.x + v.y * ax.y);
		}
	}

	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		internal abstract Shape2D GetShape();

		internal Vector2 WorldCenter()
		{
			Vector3 p = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
			return new Vector2(p.x, p.y);
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Shape2D GetShape()
		{
			Vector3 s = transform.lossyScale;
			return new Shape2D { circle = true, c = WorldCenter(), r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) };
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override Shape2D GetShape()
		{
			Vector3 s = transform.lossyScale;
			float a = transform.eulerAngles.z * Mathf.Deg2Rad, cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
			return new Shape2D
			{
				c = WorldCenter(), u = new Vector2(cos, sin), v = new Vector2(-sin, cos),
				hx = Math.Abs(size.x * s.x) / 2f, hy = Math.Abs(size.y * s.y) / 2f
			};
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity; // degrees per second
		public bool isKinematic;
		public bool freezeRotation;
		public float gravityScale = 1f;
		public float mass = 1f;
		// Forces added since the last step, applied over the next step.
		Vector2 force;
		float torque;

		public bool fixedAngle
		{
			get { return freezeRotation; }
			set { freezeRotation = value; }
		}

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse)
				velocity += f / mass;
			else
				force += f;
		}

		public void AddForceAtPosition(Vector2 f, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(f, mode);
			Vector3 c = transform.position;
			float t = (position.x - c.x) * f.y - (position.y - c.y) * f.x;
			if (mode == ForceMode2D.Impulse)
				angularVelocity += t / Inertia() * Mathf.Rad2Deg;
			else
				torque += t;
		}

		// Rotational inertia of the body's own collider shape (unit lever otherwise).
		float Inertia()
		{
			Collider2D col = GetComponent<Collider2D>();
			if (col == null)
				return mass;
			Shape2D s = col.GetShape();
			float i = s.circle ? mass * s.r * s.r / 2f : mass * (4f * s.hx * s.hx + 4f * s.hy * s.hy) / 12f;
			return i > 0f ? i : mass;
		}

		internal void Step(float dt)
		{
			Vector2 f = force;
			float t = torque;
			force = Vector2.zero;
			torque = 0f;
			if (isKinematic)
				return;
			velocity += (f / mass + Physics2D.gravity * gravityScale) * dt;
			if (!freezeRotation)
				angularVelocity += t / Inertia() * Mathf.Rad2Deg * dt;
			Vector3 p = transform.position;
			transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
			// No drag is applied, so velocity and angularVelocity keep their values between steps,
			// while Unity's bodies lose spin through angularDrag, which defaults to 0.05.
			if (!freezeRotation && angularVelocity != 0f)
				transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * transform.rotation;
		}
	}

	public abstract class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}

	public class SpringJoint2D : Joint2D
	{
		public Vector2 anchor, connectedAnchor;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.collider != null;
		}
	}

	// What one collider is told about the other on first contact.
	public class Collision2D
	{
		public Collider2D otherCollider, collider;
		public Vector2 relativeVelocity;

		internal Collision2D(Collider2D self, Collider2D other)
		{
			otherCollider = self;
			collider = other;
			Rigidbody2D a = self.attachedRigidbody, b = other.attachedRigidbody;
			relativeVelocity = (b != null ? b.velocity : Vector2.zero) - (a != null ? a.velocity : Vector2.zero);
		}

		public Rigidbody2D rigidbody => collider.attachedRigidbody;
		public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
	}
}
