// Stand-in for UnityEngine.Camera: draws nothing; projects points with a plain perspective view over the
// whole screen.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		const float nearClipPlane = 0.3f;
		internal float fieldOfViewValue = 60f;

		public float fieldOfView { get { return fieldOfViewValue; } set { fieldOfViewValue = value; } }

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.LiveComponents<Camera>())
					if (c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		// Half the view's width and height at one unit in front of the camera.
		Vector2 HalfView
		{
			get
			{
				float h = Mathf.Tan(fieldOfViewValue * 0.5f * Mathf.Deg2Rad);
				return new Vector2(h * Screen.width / Screen.height, h);
			}
		}

		// Viewport: 0..1 across the screen; z = distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfView;
			float z = local.z != 0f ? local.z : 1E-06f;
			return new Vector3(0.5f + local.x / (z * half.x) * 0.5f, 0.5f + local.y / (z * half.y) * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		// From the near plane through the screen point, away from the camera.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector2 half = HalfView;
			Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * 2f * half.x, (position.y / Screen.height - 0.5f) * 2f * half.y, 1f);
			Vector3 dir = transform.rotation * local;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
	}
}
