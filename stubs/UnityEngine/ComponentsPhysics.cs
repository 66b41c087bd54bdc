// Stand-in for Unity's engine (UnityEngine): components that keep the state scripts set and read (no rendering, physics or sound).
// This file: rigidbodies, colliders, the character controller, joints, collisions and physics settings.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	// Nothing moves it: the forces change its velocity as one physics step would, and the host reads them.
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity = Change(velocity, force, mode, (int)constraints >> 1); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		// Torque is taken to act on an inertia equal to the mass.
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity = Change(angularVelocity, torque, mode, (int)constraints >> 4); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		// Force: F/m over a fixed step; Acceleration: F over a fixed step; Impulse: F/m; VelocityChange: F.
		// Kinematic bodies and frozen axes (bits x, y, z of frozen) don't change.
		Vector3 Change(Vector3 v, Vector3 f, ForceMode mode, int frozen) {
			if (isKinematic) return v;
			float k = mode == ForceMode.Force ? Time.fixedDeltaTime / mass : mode == ForceMode.Acceleration ? Time.fixedDeltaTime : mode == ForceMode.Impulse ? 1f / mass : 1f;
			return new Vector3((frozen & 1) != 0 ? v.x : v.x + f.x * k, (frozen & 2) != 0 ? v.y : v.y + f.y * k, (frozen & 4) != 0 ? v.z : v.z + f.z * k);
		}
	}

	public class PhysicMaterial : Object { }

	public class Collider : Component {
		public bool isTrigger;
		public PhysicMaterial material;
		internal virtual Vector3 size3 { get { return Vector3.one; } }
		// A box at the position: the collider's own size times the scale (rotation ignored).
		public Bounds bounds {
			get {
				Vector3 s = Vector3.Scale(size3, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) {
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max;
			return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
		}
	}
	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;
		internal override Vector3 size3 { get { return size; } }
	}
	public class SphereCollider : Collider {
		public float radius = 0.5f;
		internal override Vector3 size3 { get { return Vector3.one * (2 * radius); } }
	}
	public class CapsuleCollider : Collider { }
	public class MeshCollider : Collider {
		public bool convex, smoothSphereCollisions;
	}

	// The ground is the plane y = 0: Move stops there and the controller is grounded.
	public class CharacterController : Collider {
		public bool isGrounded;
		public void Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded) p.y = 0;
			transform.position = p;
		}
	}

	public struct JointSpring { public float spring, damper; }
	public class Joint : Component {
		public Rigidbody connectedBody;
		public Vector3 anchor, axis = Vector3.right;
	}
	public class HingeJoint : Joint {
		public bool useSpring;
		public JointSpring spring;
	}
	public class FixedJoint : Joint { }

	// Made by the host and delivered with OnCollisionEnter/Stay/Exit.
	public class Collision {
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 impactForceSum;
		public GameObject gameObject { get { return collider.gameObject; } }
	}
	public struct ContactPoint { public Vector3 point; }

	public static class Physics {
		static HashSet<int> ignored = new HashSet<int>();
		static int Pair(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }
		internal static void Reset() { ignored.Clear(); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			if (ignore) ignored.Add(Pair(layer1, layer2)); else ignored.Remove(Pair(layer1, layer2));
		}
	}
}
