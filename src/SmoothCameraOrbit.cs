using UnityEngine;

/// <summary>
/// Despite the mouse orbit name, LateUpdate reads no input. The camera turns on its own around the
/// target.
/// </summary>
[AddComponentMenu("Camera-Control/Smooth Mouse Orbit - Unluck Software")]
public class SmoothCameraOrbit : MonoBehaviour 
{
	#region Public Member Variables
	//position control vars
	public Transform target;
	public float distance = 5.0f;
	public float maxDistance = 20f;
	public float minDistance = 0.6f;
	public float xSpeed = 200.0f;
	public float ySpeed = 200.0f;		
	public int yMinLimit = -80;
	public int yMaxLimit = 80;
	public int zoomRate = 40;
	
	//smoothing and damping
	public float positionDamping = 0.3f;
	public float zoomDamping = 5.0f;
	public float lazyness = 1.0f;

	//adjust pivot point
	public Vector3 pivot = Vector3.zero;
	#endregion

	#region Private Variables
	//position control vars
	private float _xPos = 0.0f;
	private float _yPos = 0.0f;

	private float _desiredDistance;
	private float _realTimeDistance;
	
	private Quaternion _rotation;
	private Quaternion _camRotation;
	private Quaternion _lazyRotation;

	private Vector3 _position;
	#endregion
	
	void Start() { Init(); }
	/// <summary>
	/// Init also runs on every re-enable, so the view restarts from the camera's current pose.
	/// </summary>
	void OnEnable() { Init(); }
	
	public void Init()
	{
		//If there is no target, create a temporary target at 'distance' from the cameras current viewpoint
		if(!target)
		{
			GameObject go = new GameObject(rd.CI());
			go.transform.position = transform.position + (transform.forward * distance);
			target = go.transform;
		}

		_realTimeDistance = distance;
		_desiredDistance = distance;

		_position = transform.position;
		_lazyRotation = transform.rotation;
		_rotation = transform.rotation;
		_camRotation = transform.rotation;
		
		//be sure to grab the current rotations as starting points.
		_xPos = Vector3.Angle(Vector3.right, transform.right);
		_yPos = Vector3.Angle(Vector3.up, transform.up);
		
		_position = target.position - (((_rotation * Vector3.forward) * (_realTimeDistance)) + pivot);
	}
	
	/**
	* Camera logic on LateUpdate to only update after all character movement logic has been handled.
	*/
	void LateUpdate () 
	{
		//free rotation over X axis
		_xPos += (xSpeed * .2f) * Time.deltaTime;
		
		//clamped rotation about y axis
		_yPos = ClampAngle (_yPos, yMinLimit, yMaxLimit);  //can't go above or below certain degree
		

		_camRotation = Quaternion.Euler(_yPos, _xPos,  0);
		_lazyRotation = transform.rotation;
		
		// With the default zoomDamping of 5 the factor is 0.2, so each frame closes 20% of the gap
		// to the desired rotation. This depends on frame rate.
		_rotation = Quaternion.Lerp(_lazyRotation, _camRotation, 0.02f * zoomDamping * 2);
		transform.rotation = _rotation;
		
		//restrict min and max distances
		_desiredDistance = Mathf.Clamp(_desiredDistance, minDistance, maxDistance);

		//lerp toward the real time distance (farther from zoom out, closer for zoom in)
		_realTimeDistance = Mathf.Lerp(_realTimeDistance, _desiredDistance, 0.02f * zoomDamping);
		
		_position = target.position - (((_rotation * Vector3.forward) * (_realTimeDistance)) + pivot);

		transform.position = _position;
	}
	
	/**
	* ClampAngle method limits the value of angle to within the [min, max] interval.
	*/
	private static float ClampAngle(float angle, float min, float max)
	{
		// Wraps only once by 360 before clamping, so the input should stay within plus or minus
		// 720.
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}
}
