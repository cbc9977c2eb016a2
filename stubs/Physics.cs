// Stand-in for the game engine's physics: plain boxes, not the engine's solver. Every collider is
// a box turned with its transform; each step moves the bodies, pushes each out of the boxes it
// overlaps, and sends the collision messages per collider pair. Raycasts enter the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;

		public Vector3 position
		{
			get => transform.position;
			set => transform.position = value;
		}

		public Quaternion rotation
		{
			get => transform.rotation;
			set => transform.rotation = value;
		}

		public bool freezeRotation
		{
			get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
			set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
		}

		/// <summary>
		/// The pose changes at once, where Unity moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) => this.position = position;

		public void AddForce(Vector3 force) => velocity += force / mass * Engine.FixedTime;

		/// <summary>
		/// Divides by mass, where Unity divides by the inertia tensor.
		/// </summary>
		public void AddRelativeTorque(Vector3 torque) => angularVelocity += rotation * torque / mass * Engine.FixedTime;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Collider thisCollider;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		const float ContactOffset = 0.01f;
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static Dictionary<(Collider own, Collider other), Collision> touching = new Dictionary<(Collider, Collider), Collision>();

		/// <summary>
		/// A collider's box in the world: its center, its three axes and half its size along each.
		/// </summary>
		struct Box
		{
			public Vector3 center;
			public Vector3[] axes;
			public float[] half;

			public Box(BoxCollider collider)
			{
				Quaternion rotation = collider.transform.rotation;
				center = collider.transform.position + rotation * collider.center;
				axes = new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward };
				half = new[] { collider.size.x / 2, collider.size.y / 2, collider.size.z / 2 };
			}

			public float Reach(Vector3 axis) => half[0] * Math.Abs(Vector3.Dot(axes[0], axis)) + half[1] * Math.Abs(Vector3.Dot(axes[1], axis)) + half[2] * Math.Abs(Vector3.Dot(axes[2], axis));

			public Vector3 Clamp(Vector3 point)
			{
				Vector3 clamped = center;
				for (int i = 0; i < 3; i++)
					clamped += axes[i] * Math.Clamp(Vector3.Dot(point - center, axes[i]), -half[i], half[i]);
				return clamped;
			}
		}

		static Rigidbody Body(Component component)
		{
			Transform t = component.transform;
			while (t != null && t.GetComponent<Rigidbody>() == null)
				t = t.parent;
			return t?.GetComponent<Rigidbody>();
		}

		/// <summary>
		/// The depth of the overlap of two boxes by separating axes, and the way out for the first.
		/// </summary>
		static float Overlap(Box a, Box b, out Vector3 normal)
		{
			IEnumerable<Vector3> edges = a.axes.SelectMany(u => b.axes.Select(v => Vector3.Cross(u, v))).Where(c => c.magnitude > 1e-3f);
			Vector3 between = b.center - a.center;
			float least = float.MaxValue;
			normal = Vector3.up;
			foreach (Vector3 axis in a.axes.Concat(b.axes).Concat(edges.Select(c => c.normalized)))
			{
				float distance = Vector3.Dot(between, axis);
				float depth = a.Reach(axis) + b.Reach(axis) - Math.Abs(distance);
				if (depth < least - 1e-4f)
				{
					least = depth;
					normal = distance > 0 ? -axis : axis;
				}
				if (least <= -ContactOffset)
					break;
			}
			return least;
		}

		/// <summary>
		/// One step: each active body that is not kinematic falls, moves and turns, is pushed out of
		/// the boxes it overlaps, losing its speed into them, then the messages go out.
		/// </summary>
		internal static void Step()
		{
			BoxCollider[] colliders = Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled).ToArray();
			Dictionary<BoxCollider, Rigidbody> owners = colliders.ToDictionary(c => c, Body);
			var now = new Dictionary<(Collider own, Collider other), Collision>();
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
			{
				float dt = Engine.FixedTime;
				if (body.useGravity)
					body.velocity += gravity * dt;
				body.position += body.velocity * dt;
				// Angular velocity never decays here, where Unity's default angular drag of 0.05
				// slows it; a contact takes away only the speed into the box, with no friction.
				Vector3 spin = body.angularVelocity;
				spin = new Vector3(Free(body, RigidbodyConstraints.FreezeRotationX) * spin.x, Free(body, RigidbodyConstraints.FreezeRotationY) * spin.y, Free(body, RigidbodyConstraints.FreezeRotationZ) * spin.z);
				if (spin.magnitude > 0)
					body.rotation = Quaternion.AngleAxis(spin.magnitude * dt * 180 / (float)Math.PI, spin) * body.rotation;

				foreach (BoxCollider own in colliders.Where(c => owners[c] == body))
				{
					foreach (BoxCollider other in colliders.Where(c => owners[c] != body))
					{
						Box mine = new Box(own), theirs = new Box(other);
						float depth = Overlap(mine, theirs, out Vector3 normal);
						if (depth <= -ContactOffset)
							continue;
						if (depth > 0)
						{
							body.position += normal * depth;
							float into = Vector3.Dot(body.velocity, normal);
							if (into < 0)
								body.velocity -= normal * into;
							mine = new Box(own);
						}
						ContactPoint contact = new ContactPoint { point = mine.Clamp(theirs.Clamp(mine.center)), thisCollider = own };
						now[(own, other)] = new Collision { collider = other, contacts = new[] { contact } };
					}
				}
			}
			var before = touching;
			touching = now;
			// Messages go only to the moving body's side of each pair, while Unity also tells the
			// other collider's object.
			foreach (var pair in before.Where(p => !now.ContainsKey(p.Key)))
				Send(pair.Key.own, "OnCollisionExit", pair.Value);
			foreach (var pair in now)
				Send(pair.Key.own, before.ContainsKey(pair.Key) ? "OnCollisionStay" : "OnCollisionEnter", pair.Value);
		}

		static float Free(Rigidbody body, RigidbodyConstraints axis) => (body.constraints & axis) == 0 ? 1 : 0;

		static void Send(Collider own, string message, Collision collision)
		{
			Rigidbody body = Body(own);
			if (body == null)
				return;
			foreach (MonoBehaviour behaviour in body.gameObject.components.OfType<MonoBehaviour>().Where(Engine.Live).ToList())
				Engine.Send(behaviour, message, collision);
		}

		/// <summary>
		/// The nearest box that the ray enters within maxDistance; boxes holding its origin are
		/// skipped.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (BoxCollider collider in Object.FindObjectsOfType<BoxCollider>().Where(c => c.enabled))
			{
				Box box = new Box(collider);
				float enter = float.MinValue, exit = float.MaxValue;
				Vector3 face = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					float from = Vector3.Dot(ray.origin - box.center, box.axes[i]), along = Vector3.Dot(ray.direction, box.axes[i]);
					if (Math.Abs(along) < 1e-6f)
					{
						if (Math.Abs(from) > box.half[i])
							exit = float.MinValue;
						continue;
					}
					float near = (-Math.Sign(along) * box.half[i] - from) / along, far = (Math.Sign(along) * box.half[i] - from) / along;
					if (near > enter)
					{
						enter = near;
						face = box.axes[i] * -Math.Sign(along);
					}
					exit = Math.Min(exit, far);
				}
				if (enter >= 0 && enter <= exit && enter <= maxDistance && enter < hitInfo.distance)
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, normal = face, distance = enter, collider = collider };
			}
			return hitInfo.collider != null;
		}
	}
}
