/*
 * Makes the object swing like a hinge without a physics joint. Each fixed step it measures how the
 * object's movement changed since the previous step, turns that acceleration plus a constant
 * upward spring force into a torque about the center-of-mass direction, and adds the torque to an
 * angular velocity that is then damped. The object turns about the one local axis chosen by
 * hingeAxis. The angle on that axis is then either clamped between minAngle and maxAngle with a
 * bounce, or, when reset is set, pulled back softly. Start records the starting position and, if a
 * Rigidbody is present, copies its center of mass and then removes the Rigidbody and the collider.
 */
using UnityEngine;

public class FakeHinge : MonoBehaviour {
	
	public HingeAxis hingeAxis;
	public bool reset;
	public float minAngle = -30.0f;
	public float maxAngle = 30.0f;
	public float angleBounce = 1.0f;
	public float sprintForce = 100.0f;
	public float inputForce = 100.0f;
	
	public Vector3 centerOfMass = new Vector3(0, -2.5f, 2.5f);
	
	private Vector3 lastPos = Vector3.zero;
	private Vector3 displacement = Vector3.zero;
	
	private Vector3 angularVelocity = Vector3.zero;
	private Vector3 lastDisplacement = Vector3.zero;
	
	public float damper = 1.0f;
	
	// Use this for initialization
	void Start () 
	{
		lastPos = transform.position;
		
		CalcCenter();
		
		// Swapping keeps minAngle no larger than maxAngle, so limits entered as 30 and -30 become
		// -30 and 30.
		if (minAngle > maxAngle)
		{
			float _temp = minAngle;
			minAngle = maxAngle;
			maxAngle = _temp;
		}
			
	}
	
	public void CalcCenter ()
	{
		if (rigidbody)
		{
			centerOfMass = rigidbody.centerOfMass;
			// The Rigidbody and collider are removed once the center of mass is copied, so only
			// this script rotates the object.
			DestroyImmediate(rigidbody);
			DestroyImmediate(collider);
		}
	}
	
	void FixedUpdate () 
	{
		// displacement is this step's movement; _v is its change from the last step.
		displacement = transform.position - lastPos;
		Vector3 _v = displacement - lastDisplacement;
		
		lastPos = transform.position;
		
		lastDisplacement = displacement;
		
		// A jump of more than 10 units, such as a teleport, skips the step; lastPos and
		// lastDisplacement are already updated, so the next step starts from the new place.
		if (_v.magnitude > 10) return;
		
		Vector3 _force = (Vector3.up*sprintForce) + (_v*inputForce / Time.fixedDeltaTime);
		
		Vector3 _moveU = transform.TransformDirection(centerOfMass.normalized);
		
		// A force pointing along the center-of-mass direction gives no turn; only its sideways
		// part does.
		Vector3 _sprintU = Vector3.Cross(_force, _moveU);
		
		// angularVelocity is the local angular velocity in degrees per second.
		angularVelocity += transform.InverseTransformDirection(_sprintU)*Time.fixedDeltaTime;
		
		angularVelocity -= angularVelocity*damper*Time.fixedDeltaTime;
		
		if (hingeAxis == HingeAxis.X_Axis) 
		{
			transform.Rotate(angularVelocity.x*Time.fixedDeltaTime,0,0);
		}
		else if (hingeAxis == HingeAxis.Y_Axis) 
		{
			transform.Rotate(0,angularVelocity.y*Time.fixedDeltaTime,0);
		}
		else if (hingeAxis == HingeAxis.Z_Axis) 
		{
			transform.Rotate(0,0,angularVelocity.z*Time.fixedDeltaTime);	
		}
		
		Vector3 _euler = transform.localEulerAngles;
		
		float _angle = 0;
		float _axisVelocity = 0;
		
		if (hingeAxis == HingeAxis.X_Axis) 
		{
			_angle = _euler.x;
			_axisVelocity = angularVelocity.x;
		}
		else if (hingeAxis == HingeAxis.Y_Axis) 
		{
			_angle = _euler.y;
			_axisVelocity = angularVelocity.y;
		}
		else if (hingeAxis == HingeAxis.Z_Axis) 
		{
			_angle = _euler.z;
			_axisVelocity = angularVelocity.z;
		}
		
		//total hack to set axis rotation within -180 to 180
		if (_angle > 180) _angle = -360+_angle;
		
		if (!reset)
		{
			if (_angle < minAngle)
			{
				_angle = minAngle;
				// At a limit the angle is pinned there and the velocity is turned away from it,
				// scaled by angleBounce; a value of 1 keeps the full speed.
				_axisVelocity = Mathf.Abs(_axisVelocity)*angleBounce;
			}
			
			if (_angle > maxAngle)
			{
				_angle = maxAngle;
				_axisVelocity = -Mathf.Abs(_axisVelocity)*angleBounce;
			}	
		}
		else
		{
			if (_angle < minAngle)
			{
				float _angleDiff = minAngle-_angle;
				
				// In reset mode the limit can be passed, and the velocity is pushed back in
				// proportion to the overshoot: 10 degrees past, with a bounce of 1 and a 0.02 s
				// step, adds 0.2.
				_axisVelocity += _angleDiff*angleBounce*Time.fixedDeltaTime;
			}
			
			if (_angle > maxAngle)
			{
				float _angleDiff = _angle-maxAngle;
				
				_axisVelocity -= _angleDiff*angleBounce*Time.fixedDeltaTime;
			}
		}
		
		if (hingeAxis == HingeAxis.X_Axis) 
		{
			_euler.x = _angle;
			angularVelocity.x = _axisVelocity;
		}
		else if (hingeAxis == HingeAxis.Y_Axis) 
		{
			_euler.y = _angle;
			angularVelocity.y = _axisVelocity;
		}
		else if (hingeAxis == HingeAxis.Z_Axis) 
		{
			_euler.z = _angle;
			angularVelocity.z = _axisVelocity;
		}	
		
		transform.localEulerAngles = _euler;
		
	
	}
	
	void OnDrawGizmos ()
	{
		Gizmos.DrawSphere(transform.TransformPoint(centerOfMass), 0.15f);
	}
}
