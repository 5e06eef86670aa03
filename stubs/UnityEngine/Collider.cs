// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, TerrainCollider, PhysicMaterial, RaycastHit,
// and Collision: plain shapes whose world bounds (boxes as axis-aligned boxes) are what
// Physics tests against.
namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool enabledValue = true;
		internal bool isTriggerValue;
		internal PhysicMaterial sharedMaterialValue;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public bool isTrigger { get { return isTriggerValue; } set { isTriggerValue = value; } }
		public PhysicMaterial sharedMaterial { get { return sharedMaterialValue; } set { sharedMaterialValue = value; } }
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		// World-space axis-aligned bounds of the shape.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float d;
			Vector3 normal;
			hitInfo = new RaycastHit();
			if (!Intersect(ray, out d, out normal) || d > distance) return false;
			hitInfo = new RaycastHit(this, ray.GetPoint(d), normal, d);
			return true;
		}

		// Entry distance and surface normal where the ray meets the shape; a ray starting inside meets nothing.
		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			// Rays meet the world axis-aligned box, so a rotated BoxCollider is hit on its
			// enclosing box, whereas Unity tests the rotated box itself.
			Bounds b = bounds;
			Vector3 lo = b.min, hi = b.max, o = ray.origin, dir = ray.direction;
			distance = 0f;
			normal = Vector3.zero;
			if (o.x > lo.x && o.x < hi.x && o.y > lo.y && o.y < hi.y && o.z > lo.z && o.z < hi.z) return false;
			float tmin = 0f, tmax = float.MaxValue;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(dir[i]) < 1E-08f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (axis < 0) return false;
			distance = tmin;
			normal[axis] = dir[axis] > 0f ? -1f : 1f;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		internal Vector3 centerValue;
		internal Vector3 sizeValue = Vector3.one;

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }
		public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }

		public override Bounds bounds
		{
			get
			{
				Quaternion r = transform.rotation;
				Vector3 s = Vector3.Scale(transform.lossyScale, sizeValue * 0.5f), e = Vector3.zero;
				for (int i = 0; i < 3; i++)
				{
					Vector3 axis = Vector3.zero;
					axis[i] = s[i];
					axis = r * axis;
					e += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
				}
				return new Bounds(transform.TransformPoint(centerValue), e * 2f);
			}
		}
	}

	public class SphereCollider : Collider
	{
		internal Vector3 centerValue;
		internal float radiusValue = 0.5f;

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }
		public float radius { get { return radiusValue; } set { radiusValue = value; } }

		float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return radiusValue * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
		}

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(centerValue), Vector3.one * WorldRadius * 2f); } }

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 c = transform.TransformPoint(centerValue), m = ray.origin - c;
			float r = WorldRadius, b = Vector3.Dot(m, ray.direction), q = Vector3.Dot(m, m) - r * r;
			distance = 0f;
			normal = Vector3.zero;
			if (q < 0f || b > 0f) return false;
			float disc = b * b - q;
			if (disc < 0f) return false;
			distance = -b - Mathf.Sqrt(disc);
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}
	}

	// Flat ground at the terrain's height, over the terrain's area (Unity 4's default 2000 x 2000).
	public class TerrainCollider : Collider
	{
		internal Vector3 sizeValue = new Vector3(2000f, 0f, 2000f);

		public override Bounds bounds
		{
			get { Vector3 p = transform.position; Bounds b = new Bounds(); b.SetMinMax(p, p + sizeValue); return b; }
		}
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name) { this.name = name; }
	}

	public struct RaycastHit
	{
		Collider m_Collider;
		Vector3 m_Point, m_Normal;
		float m_Distance;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider; m_Point = point; m_Normal = normal; m_Distance = distance;
		}

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }

		// The hit rigidbody's transform, else the collider's.
		public Transform transform
		{
			get
			{
				Rigidbody body = m_Collider != null ? m_Collider.attachedRigidbody : null;
				if (body != null) return body.transform;
				return m_Collider != null ? m_Collider.transform : null;
			}
		}
	}

	// What OnCollisionEnter/Stay/Exit receive: the other collider and the relative velocity.
	public class Collision
	{
		internal Collider m_Collider;
		internal Vector3 m_RelativeVelocity;

		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
	}
}
