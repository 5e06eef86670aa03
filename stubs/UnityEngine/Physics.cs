// Stand-in for UnityEngine.Physics: ray casts against the colliders' world shapes, and a plain
// fixed-step simulation (Simulate) that moves rigid bodies, keeps them out of solid colliders and sends the
// trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static Dictionary<KeyValuePair<Collider, Collider>, bool> touching = new Dictionary<KeyValuePair<Collider, Collider>, bool>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		// The nearest hit along the ray among the colliders on the mask's layers (triggers included, as in Unity 4).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in ActiveColliders())
			{
				RaycastHit hit;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			touching.Clear();
		}

		static KeyValuePair<Collider, Collider> Key(Collider a, Collider b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
		}

		static List<Collider> ActiveColliders()
		{
			List<Collider> list = Engine.LiveComponents<Collider>();
			list.RemoveAll(c => !c.enabled);
			return list;
		}

		static bool Dynamic(Rigidbody body) { return body != null && !body.isKinematic; }

		// One fixed step: integrate the bodies, push them out of solid colliders, then send
		// OnTrigger/OnCollision Enter, Stay and Exit for pairs whose bounds overlap.
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody body in Engine.LiveComponents<Rigidbody>())
				if (!body.isKinematic) body.Integrate(dt);

			List<Collider> colliders = ActiveColliders();
			int count = colliders.Count;
			var bounds = new Bounds[count];
			var bodies = new Rigidbody[count];
			for (int i = 0; i < count; i++) { bounds[i] = colliders[i].bounds; bodies[i] = colliders[i].attachedRigidbody; }
			var now = new Dictionary<KeyValuePair<Collider, Collider>, bool>();
			var collisions = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < count; i++)
				for (int j = i + 1; j < count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ra == rb) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
					if (!bounds[i].Intersects(bounds[j])) continue;
					var key = Key(a, b);
					now[key] = trigger;
					if (!trigger) collisions.Add(key);
				}

			var relative = new Dictionary<KeyValuePair<Collider, Collider>, Vector3>();
			foreach (var key in collisions) relative[key] = Resolve(key.Key, key.Value, dt);

			var before = touching;
			touching = now;
			foreach (var pair in now)
			{
				bool wasTouching = before.ContainsKey(pair.Key);
				Vector3 rel;
				relative.TryGetValue(pair.Key, out rel);
				Notify(pair.Key, pair.Value, wasTouching ? "Stay" : "Enter", rel);
			}
			// As in Unity, a collider destroyed, disabled or deactivated sends no Exit.
			var live = new HashSet<Collider>(colliders);
			foreach (var pair in before)
				if (!now.ContainsKey(pair.Key) && live.Contains(pair.Key.Key) && live.Contains(pair.Key.Value))
					Notify(pair.Key, pair.Value, "Exit", Vector3.zero);
		}

		// Pushes the dynamic side(s) back out the side they came in from this step (else along the axis of least
		// overlap) and stops their motion into the other. Returns a's velocity minus b's before the contact (each
		// side is told the other's velocity minus its own).
		static Vector3 Resolve(Collider a, Collider b, float dt)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
			Bounds ba = a.bounds, bb = b.bounds;
			Vector3 n = Vector3.zero, moved = (va - vb) * dt; // n from b towards a; moved: a's step relative to b
			float depth = float.MaxValue;
			bool cameFrom = false;
			for (int i = 0; i < 3; i++)
				for (int side = 1; side >= -1; side -= 2)
				{
					float d = side > 0 ? bb.max[i] - ba.min[i] : ba.max[i] - bb.min[i];
					// Clear of b on this side before the step: a fast body that sank deep goes back out here.
					bool from = d <= -side * moved[i];
					if ((from && !cameFrom) || (from == cameFrom && d < depth)) { depth = d; n = Vector3.zero; n[i] = side; cameFrom = from; }
				}
			bool da = Dynamic(ra), db = Dynamic(rb);
			float share = da && db ? 0.5f : 1f;
			if (da) Separate(ra, n, depth * share);
			if (db) Separate(rb, -n, depth * share);
			return va - vb;
		}

		static void Separate(Rigidbody body, Vector3 n, float depth)
		{
			body.transform.position += n * depth;
			float into = Vector3.Dot(body.velocityValue, n);
			if (into < 0f) body.velocityValue -= n * into;
		}

		static void Notify(KeyValuePair<Collider, Collider> key, bool trigger, string phase, Vector3 relativeVelocity)
		{
			Collider a = key.Key, b = key.Value;
			if (trigger)
			{
				Send(a, "OnTrigger" + phase, b);
				Send(b, "OnTrigger" + phase, a);
				return;
			}
			Send(a, "OnCollision" + phase, new Collision { m_Collider = b, m_RelativeVelocity = -relativeVelocity });
			Send(b, "OnCollision" + phase, new Collision { m_Collider = a, m_RelativeVelocity = relativeVelocity });
		}

		// To the collider's GameObject and, when it is elsewhere, to its rigidbody's GameObject.
		static void Send(Collider target, string message, object arg)
		{
			if (!Object.IsAlive(target)) return;
			GameObject go = target.gameObject;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = target.attachedRigidbody;
			if (body != null && body.gameObject != go && Object.IsAlive(body)) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

}
