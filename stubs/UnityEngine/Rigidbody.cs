// Stand-in for UnityEngine.Rigidbody and ForceMode: a plain rigid body that Physics.Simulate integrates each
// fixed step (gravity, forces, torque, drag) into its transform.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		internal Vector3 velocityValue, angularVelocityValue;
		internal float massValue = 1f;
		internal float dragValue;
		internal float angularDragValue = 0.05f;
		internal bool useGravityValue = true, isKinematicValue, freezeRotationValue;
		internal Vector3? centerOfMassValue;
		// Forces added since the last step: accelerations (applied over dt) and velocity changes (applied at once).
		Vector3 accel, deltaV, angAccel, deltaW;

		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }
		public Vector3 angularVelocity { get { return angularVelocityValue; } set { angularVelocityValue = value; } }
		public float mass { get { return massValue; } set { massValue = Mathf.Max(value, 1E-07f); } }
		public float drag { get { return dragValue; } set { dragValue = value; } }
		public float angularDrag { get { return angularDragValue; } set { angularDragValue = value; } }
		public bool useGravity { get { return useGravityValue; } set { useGravityValue = value; } }
		public bool isKinematic { get { return isKinematicValue; } set { isKinematicValue = value; } }
		public bool freezeRotation { get { return freezeRotationValue; } set { freezeRotationValue = value; if (value) angularVelocityValue = Vector3.zero; } }

		// Local centre of mass: set by the script, else the centre of the body's colliders.
		public Vector3 centerOfMass
		{
			get
			{
				if (centerOfMassValue.HasValue) return centerOfMassValue.Value;
				// Only the first collider found counts here; Unity combines all the body's
				// colliders.
				Collider c = gameObject.GetComponentInChildren<Collider>();
				return c != null ? transform.InverseTransformPoint(c.bounds.center) : Vector3.zero;
			}
			set { centerOfMassValue = value; }
		}

		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: accel += force / massValue; break;
				case ForceMode.Acceleration: accel += force; break;
				case ForceMode.Impulse: deltaV += force / massValue; break;
				case ForceMode.VelocityChange: deltaV += force; break;
			}
		}

		// Torque divided by a plain scalar inertia (a solid box of the collider's size).
		void AddTorque(Vector3 torque, ForceMode mode)
		{
			float inertia = mode == ForceMode.Force || mode == ForceMode.Impulse ? Inertia() : 1f;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) angAccel += torque / inertia;
			else deltaW += torque / inertia;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		/// <summary>
		/// The rotation changes at once here; Unity applies MoveRotation during the next physics
		/// step.
		/// </summary>
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		float Inertia()
		{
			Collider c = gameObject.GetComponentInChildren<Collider>();
			Vector3 e = c != null ? c.bounds.extents : new Vector3(0.5f, 0.5f, 0.5f);
			return Mathf.Max(massValue * (e.sqrMagnitude) / 3f, 1E-04f);
		}

		internal void Integrate(float dt)
		{
			Vector3 v = velocityValue + deltaV + accel * dt;
			if (useGravityValue) v += Physics.gravity * dt;
			velocityValue = v * Mathf.Clamp01(1f - dragValue * dt);
			if (freezeRotationValue) angularVelocityValue = Vector3.zero;
			else
			{
				Vector3 w = (angularVelocityValue + deltaW + angAccel * dt) * Mathf.Clamp01(1f - angularDragValue * dt);
				angularVelocityValue = Vector3.ClampMagnitude(w, 7f);
			}
			accel = deltaV = angAccel = deltaW = Vector3.zero;
			Vector3 com = worldCenterOfMass;
			transform.position += velocityValue * dt;
			float angle = angularVelocityValue.magnitude * dt * Mathf.Rad2Deg;
			if (angle > 0f)
			{
				Quaternion turn = Quaternion.AngleAxis(angle, angularVelocityValue);
				// Turn about the centre of mass, not the pivot.
				Vector3 pivot = transform.position;
				Vector3 newCom = com + velocityValue * dt;
				transform.rotation = turn * transform.rotation;
				transform.position = newCom + turn * (pivot - newCom);
			}
		}
	}
}
