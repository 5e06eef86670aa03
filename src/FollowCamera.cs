/*
 * Steers the camera that chases a vehicle. Each fixed step it builds two candidate poses. The
 * first orbits the target on the target's own axes, and camera input while firing can swing it to
 * the side. The second trails behind the direction the target is moving. manualCameraLerp blends
 * the two: it eases toward the orbit pose while firing and toward the trailing pose otherwise. For
 * 3 seconds after ResetCamera only the orbit pose is used. Distance, field of view and a random
 * shake then follow the target's speed. SetTarget must run before FixedUpdate uses
 * targetVehiclePhysics.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour {
	
	public static FollowCamera instance;
	
	public ComboProperties props = new ComboProperties();
	
	public Transform target;
	private VehiclePhysics targetVehiclePhysics;
	
	private Camera tankCam;
	private Camera tankCam2;
	
	public MonoBehaviour overTheTop;
	public MonoBehaviour tiltShift;
	public  SSAOPro soften;
	public  SSAOPro lowqualsoften;
	
	public GameObject cameraAttachment;
	
	// Use this for initialization
	
	void Awake ()
	{
		instance = this;
		tankCam = Camera.main;
		// The camera on the main camera's first child has its field of view copied from the main
		// one each step.
		tankCam2 = Camera.main.transform.GetChild(0).GetComponent<Camera>();

		// The four post effects are switched on only in Steam builds above quality level 4.
		if (GameUtils.IsSteam() && QualitySettings.GetQualityLevel() > 4)
		{
			overTheTop.enabled = true;
			tiltShift.enabled = true;
			soften.enabled = true;
			lowqualsoften.enabled = true;
		}
		
		if (cameraAttachment != null && !GameUtils.IsMobile())
		{
			GameObject _attachment = (GameObject)Instantiate(cameraAttachment, transform.position, transform.rotation);
			_attachment.transform.parent = transform;
			// The attachment is parented to the camera at 6 units up and 12 units forward.
			_attachment.transform.localPosition = new Vector3(0, 6, 12);
		}
	}
	
	void FixedUpdate () 
	{
		if (GameUtils.IsInTankMode())
		{
			props.posLerpMaxFiring = 3.0f;
		}
		
		if (target)
		{
			
			float _lastManualFactor = props.manualCameraFactor;
			
			float _manualInput = 0;
			
			if (targetVehiclePhysics.input.isFiring && !targetVehiclePhysics.input.isSprinting)
			{
				props.manualCameraFactor += targetVehiclePhysics.input.cameraInput*Time.fixedDeltaTime*0.15f;
				_manualInput = props.manualCameraFactor - _lastManualFactor;
			}
			else
			{
				Vector3 _origin = target.position + target.up*props.distanceHeight - target.forward*props.distance;
				Vector3 _lookV = target.forward*props.distance*2;
				
				Vector3 _v = transform.position - _origin;
				
				// _dot measures how far the camera sits along the target's forward, from a point
				// one distance behind, as a fraction of twice the distance. After clamping it maps
				// to a factor: a camera at that rear point gives 1, one level with the target
				// gives 0, and one a full distance ahead gives -1.
				float _dot = Vector3.Dot(_lookV.normalized,_v)/_lookV.magnitude;
				
				float _newCamManualFactor = -(Mathf.Clamp01(_dot)-0.5f)*2;
				
				// When not swinging by input, the factor closes half of its gap to the measured
				// value per second.
				props.manualCameraFactor -= (props.manualCameraFactor-_newCamManualFactor)*0.5f*Time.fixedDeltaTime;
			}
			
			props.manualCameraFactor = Mathf.Clamp(props.manualCameraFactor,-1,1);
			
			if (GameUtils.IsInTankMode())
			{
				props.manualCameraFactor = 1.0f;
				_manualInput = 0;
			}
			
			// This step's input change is multiplied by 40 to lead the turn, so a change of 0.01
			// shifts the factor by 0.4. The yaw is (1 - factor) * 90: a factor of 1 gives 0
			// degrees, 0 gives 90 degrees to the side and -1 gives 180.
			float _newManualCameraFactor = Mathf.Clamp(props.manualCameraFactor+_manualInput*40,-1,1);
			
			float _manualCameraAngleAmt = 1-Mathf.Abs(_newManualCameraFactor);
			
			Quaternion _baseRot = target.rotation;
			
			// The sign of this dot product picks which side of the target the orbit swings toward.
			float _rightSide = Mathf.Sign(Vector3.Dot(target.right,target.position-transform.position));
			
			// The extra pitch eases at a rate of 4 per second toward at most 40 degrees, reached
			// when the factor is 0, the side view.
			props.manualCameraYAngle -= (props.manualCameraYAngle-(Mathf.SmoothStep(0,1,_manualCameraAngleAmt)*40))*Time.fixedDeltaTime*4;
			
			_baseRot *=  Quaternion.Euler(props.baseAngle+props.manualCameraYAngle,(1-_newManualCameraFactor)*90*_rightSide,0);
			
			Vector3 _idealPosition = target.position + target.up*props.distanceHeight - target.forward*props.distance*props.manualCameraFactor;
			
			float _distXAmt = Mathf.Sin(_manualCameraAngleAmt*Mathf.PI*0.5f);
			
			props.zAmount -= (props.zAmount-_distXAmt)*Time.fixedDeltaTime*4;
			
			// zAmount eases toward sin(amount * 90 degrees) and shifts the ideal position up to 5
			// units sideways.
			_idealPosition += props.zAmount*target.right*-_rightSide*5;
			
			_baseRot *= Quaternion.Euler(0,0,targetVehiclePhysics.input.steering*1);
			
			Quaternion _tempQ = QuaternionSmooth(transform.rotation,_baseRot,props.reboundHeight*Time.fixedDeltaTime*props.smoothFactor);
			Vector3 _tempV = Vector3.Lerp(transform.position,_idealPosition,props.idealPositionMax*Time.fixedDeltaTime*props.idealPositionMin);
			
			// Right after a reset, the camera jumps straight to the ideal orbit pose once instead
			// of easing toward it.
			if (props.fakeIt)
			{
				_tempV = _idealPosition;
				_tempQ = _baseRot;
				props.fakeIt = false;
			}
			
			Quaternion _baseRot2;
			Vector3 _idealPosition2;
			
			Vector3 _v2 = target.rigidbody.velocity;
			
			// The heading is only updated above a speed of 0.5, so a stopped vehicle keeps its
			// last heading. While firing, the heading turns at most 10 radians per second, and its
			// vertical part is cut to 75% before normalizing.
			if (_v2.magnitude > 0.5f)
			{
				Vector3 _v = target.rigidbody.velocity;
				
				if (targetVehiclePhysics.input.isFiring)
				{
					props.lastV = Vector3.RotateTowards(props.lastV,_v,Time.fixedDeltaTime*10,10000);
				}
				else
				{
					props.lastV = _v;
				}
				
				props.lastV.y *= 0.75f;
				props.lastV.Normalize();
			}
			
			_baseRot2 = (Quaternion.LookRotation(props.lastV)*Quaternion.Euler(props.baseAngle,0,0));
			
			// This vector is perpendicular to lastV and lies in the plane of lastV and world up;
			// for a level heading it is world up, so it lifts the trailing pose.
			Vector3 _rightV = Vector3.Cross(props.lastV,Vector3.Cross(Vector3.up,props.lastV));
				
			Vector3 _moveU = _rightV.normalized;
				
			_idealPosition2 = target.position+((_moveU*props.distanceHeight) - (props.lastV)*props.distance);
			
			if (targetVehiclePhysics.input.isFiring)
			{
				_baseRot2 *= Quaternion.Euler(0,0,targetVehiclePhysics.input.steering*0.75f);
			}
			
			Quaternion _tempQ2 = QuaternionSmooth(transform.rotation,_baseRot2,props.continuousMovement*Time.fixedDeltaTime);
			Vector3 _tempV2 = Vector3.Lerp(transform.position,_idealPosition2,props.idealPositionMax2*Time.fixedDeltaTime);
			
			// reverseSlowdown counts down after ResetCamera; until it reaches 0, only the orbit
			// pose is used.
			if (props.reverseSlowdown <= 0)
			{
				bool _fire = (targetVehiclePhysics.input.isFiring && !targetVehiclePhysics.input.isSprinting);
				
				if (GameUtils.IsInTankMode())
				{
					_fire = targetVehiclePhysics.input.isFiring;
				}
				
				if (_fire)
				{
					props.manualCameraLerp = Mathf.Lerp(props.manualCameraLerp,0,props.posLerpMaxFiring*Time.fixedDeltaTime);
				}
				else
				{
					props.manualCameraLerp = Mathf.Lerp(props.manualCameraLerp,1,props.posLerpMax*Time.fixedDeltaTime);
				}
				
				transform.position = Vector3.Lerp(_tempV,_tempV2,props.manualCameraLerp);
				
				transform.rotation = Quaternion.Slerp(_tempQ,_tempQ2,props.manualCameraLerp);
			}
			else
			{
				transform.position = _tempV;
				transform.rotation = _tempQ;	
				props.reverseSlowdown -= Time.fixedDeltaTime;
			}

			
		
			float _v3 = target.rigidbody.velocity.magnitude;
			
			float _maxDist = Mathf.Lerp(props.idealPositionMax,props.continuousMovement,props.manualCameraLerp);
			
			// The camera comes closer as speed rises, by 1.1 times speed divided by _maxDist. On
			// mobile only 75% of the speed counts.
			props.distance = props.minPosDist-(_v3/_maxDist)*1.10f;
			
			float _speedFactor = Mathf.InverseLerp(20,80,_v3);
			
			// The field of view grows from 60 at speed 20 to 100 at speed 80, plus 10 while
			// boosting. The camera closes 10% of the gap each step.
			float _maxFOV = Mathf.Lerp(60,100,_speedFactor);
			
			if (targetVehiclePhysics.boost.isBoosting)
			{
				_maxFOV = _maxFOV+10;
			}
			
			
			if (GameUtils.IsMobile())
			{
				props.distance = props.minPosDist-(_v3*0.75f/_maxDist)*1.10f;	
			}
			else
			{
				tankCam.fieldOfView -= (tankCam.fieldOfView-_maxFOV)*0.1f;
				tankCam2.fieldOfView = tankCam.fieldOfView;				
			}
			

			// The shake scales from 0 at speed 40 up to 1.75 at speed 200, plus 0.25 while
			// boosting, and is applied as a random rotation.
			float _amp = Mathf.InverseLerp(40,200,_v3);
			float _shake = Mathf.Lerp(0.0f,1.75f,_amp);
			
			
			if (targetVehiclePhysics.boost.isBoosting)
			{
				_shake += 0.25f;
			}
			
			transform.Rotate(Random.onUnitSphere*_shake);
		}
	}
	
	public Quaternion QuaternionSmooth (Quaternion from,Quaternion to,float smoothing)
	{
		return Quaternion.Slerp(from,to,smoothing);
	}
	
	public void SetTarget (Transform newtransform)
	{
		target = newtransform;
		targetVehiclePhysics = target.GetComponent<VehiclePhysics>();
		
		// The trailing pose starts from the target's forward, so it has a heading before the
		// target moves.
		props.lastV = newtransform.forward;
		
		ResetCamera();
	}
	
	public void ResetCamera ()
	{
		props.fakeIt = true;
		props.reverseSlowdown = 3;
		props.manualCameraFactor = 1;
		props.distance = props.minPosDist;
		props.manualCameraLerp = 0;
		props.manualCameraYAngle = 0;
		props.zAmount = 0;
	}
}
