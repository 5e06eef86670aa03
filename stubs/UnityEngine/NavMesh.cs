// Stand-in for UnityEngine.NavMeshAgent, NavMesh, NavMeshHit and NavMeshPath: no navigation mesh; an agent
// walks straight toward its destination each frame (EngineParts.Frame), and every point counts as on the mesh.
namespace UnityEngine
{
	public sealed class NavMeshAgent : Behaviour
	{
		internal Vector3 destinationValue, velocityValue;
		internal bool hasPathValue;
		internal float speedValue = 3.5f, accelerationValue = 8f, angularSpeedValue = 120f, stoppingDistanceValue;
		internal float radiusValue = 0.5f, heightValue = 2f, baseOffsetValue;

		public float speed { get { return speedValue; } set { speedValue = value; } }
		public float acceleration { get { return accelerationValue; } set { accelerationValue = value; } }
		public float angularSpeed { get { return angularSpeedValue; } set { angularSpeedValue = value; } }
		public float stoppingDistance { get { return stoppingDistanceValue; } set { stoppingDistanceValue = value; } }
		public float radius { get { return radiusValue; } set { radiusValue = value; } }
		public float height { get { return heightValue; } set { heightValue = value; } }
		public float baseOffset { get { return baseOffsetValue; } set { baseOffsetValue = value; } }
		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; } }
		public bool hasPath { get { return hasPathValue; } }
		public bool pathPending { get { return false; } }
		public Vector3 destination { get { return destinationValue; } set { SetDestination(value); } }
		public float remainingDistance { get { return hasPathValue ? Vector3.Distance(transform.position, destinationValue) : 0f; } }

		// The straight path: where the agent is, then its destination.
		public NavMeshPath path
		{
			get { return new NavMeshPath { corners = hasPathValue ? new[] { transform.position, destinationValue } : new Vector3[0] }; }
		}

		public bool SetDestination(Vector3 target)
		{
			destinationValue = target;
			hasPathValue = true;
			return true;
		}

		// The point maxDistance along the path (or its end); false: no area boundary met on the way.
		public bool SamplePathPosition(int passableMask, float maxDistance, out NavMeshHit hit)
		{
			Vector3 from = transform.position, to = hasPathValue ? destinationValue : from;
			Vector3 point = Vector3.MoveTowards(from, to, maxDistance);
			hit = new NavMeshHit { position = point, normal = Vector3.up, distance = Vector3.Distance(from, point), hit = false };
			return false;
		}

		// Speeds up toward speed (braking to stop at stoppingDistance), moves straight and turns toward its motion.
		internal void Step(float dt)
		{
			if (!hasPathValue)
			{
				velocityValue = Vector3.MoveTowards(velocityValue, Vector3.zero, accelerationValue * dt);
				transform.position += velocityValue * dt;
				return;
			}
			Vector3 to = destinationValue - transform.position;
			float dist = to.magnitude, left = Mathf.Max(0f, dist - stoppingDistanceValue);
			float target = Mathf.Min(speedValue, Mathf.Sqrt(2f * accelerationValue * left));
			velocityValue = Vector3.MoveTowards(velocityValue, dist > 1E-04f ? to / dist * target : Vector3.zero, accelerationValue * dt);
			Vector3 move = Vector3.ClampMagnitude(velocityValue * dt, dist);
			transform.position += move;
			if (dist - move.magnitude < 1E-03f) { hasPathValue = false; velocityValue = Vector3.zero; }
			Vector3 flat = new Vector3(velocityValue.x, 0f, velocityValue.z);
			if (flat.sqrMagnitude > 1E-06f)
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeedValue * dt);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
		public Vector3 normal;
		public float distance;
		public bool hit;
	}

	public sealed class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public static class NavMesh
	{
		// Every point is on the mesh: the nearest one is the point itself.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, hit = true };
			return true;
		}
	}
}
