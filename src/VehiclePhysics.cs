using UnityEngine;

public class VehiclePhysics : MonoBehaviour
{

    public VehicleInput input;
    public Chassis chassis;
    public Steering steering;
    public Stunting stunting;
    private VehicleSound soundScript;
    [System.NonSerialized]
    public Wheel[] wheels;
    private Transform mainCameraTransform;
    public float airControllerSpeed = 1f;
    // Engine tuning, boost, wheel grip and tank parts that VehicleStatsModifier, VehicleSound, FollowCamera and AIPlayer read.
    public VehicleStats stats = new VehicleStats();
    public VehicleBoost boost = new VehicleBoost();
    public WheelAttributes wheelAttributes = new WheelAttributes();
    public EngineMode engineMode = new EngineMode();
    public Turret turret = new Turret();
    public Rigidbody hullRigidbody;

    void Awake()
    {
        // Find all wheel scripts attached to the vehicle
        wheels = GetComponentsInChildren<Wheel>();

        // Calculate the base size of the wheelbase for turning
        CalculateWheelBase();

        // Needs a camera tagged MainCamera at Awake; Camera.main is null otherwise.
        mainCameraTransform = Camera.main.transform;

        soundScript = GetComponent<VehicleSound>();

        // Calculate center of mass
        Vector3 centerOfMassTest = rigidbody.centerOfMass;
        // Lowered and moved forward in local space; OnDrawGizmos repeats this offset in edit mode.
        centerOfMassTest.y -= chassis.centerOfMassDrop;
        centerOfMassTest.z += chassis.centerOfMassOffset;
        rigidbody.centerOfMass = centerOfMassTest;
    }


    // Reset the velocity and transient values of the car and all the sub-scripts
    public void Reset()
    {
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        chassis.angularMomentumVelocity = Vector3.zero;
        chassis.isGrounded = false;
        chassis.wasGrounded = false;
        chassis.suspensionModifier = 0f;
        chassis.isSkidding = false;
        chassis.previousIsSkidding = true;
        chassis.forwardSpeed = 0f;
        chassis.previousLocalVelX = 0f;
        chassis.surfaceNormal = Vector3.zero;

        steering.currentTurnAngles = Vector3.zero;

        stunting.airRotationModifier = 0;
        stunting.prevHitNormal = Vector3.zero;
        stunting.prevPosLandingPred = Vector3.zero;
        stunting.prevVelLandingPred = Vector3.zero;
        stunting.previousIsAirBorneCalculation = false;
        stunting.previousAirBornePitch = false;
    }

    // FixedUpdate is also called when paused
    void FixedUpdate()
    {
        ApplyGravity();
        ApplyFriction();
        // Skidding must be done between Friction and Suspension
        ApplySkidding();
        // Friction and skidding run before this, so they read the grounded flag,
        // suspensionModifier and surface normal from the previous step.
        ApplySuspension();
        ApplyThrust();
        ApplyTurning();
        // A tank's turret drive (AIPlayer sets it while shooting) turns the hull toward its target.
        transform.Rotate(turret.maxTorque * Time.fixedDeltaTime);
        ApplyAngularMomentum();

        UpdateLandingPrediction();
    }


    // Apply a constant downward gravity to the car
    void ApplyGravity()
    {
        rigidbody.velocity += Vector3.down * chassis.gravity * Time.fixedDeltaTime;
    }

    // Apply friction depending on what state the car is in: Skidding, on ground, airborne etc.
    void ApplyFriction()
    {
        // Friction uses the skid state that ApplySkidding set on the previous step.
        chassis.previousIsSkidding = chassis.isSkidding;

        // Apply drag in all cases
        rigidbody.velocity -= rigidbody.velocity * chassis.velocityDrag * Time.fixedDeltaTime;


        // Friction Calculations
        if (rigidbody.velocity.magnitude != 0 && chassis.isGrounded)
        {
            // Transform world velocity to local velocity in relation to the car, to know how slippy the wheels are
            Vector3 localVelocity = transform.InverseTransformDirection(rigidbody.velocity);

            float prevMag = localVelocity.magnitude;

            // Track how sideways the car is moving
            if (chassis.previousIsSkidding)
            {
                localVelocity.x -= localVelocity.x * chassis.frictionXSkidding * Time.fixedDeltaTime * chassis.suspensionModifier;
            }
            else
            {
                localVelocity.x -= localVelocity.x * chassis.frictionX * Time.fixedDeltaTime * chassis.suspensionModifier;
            }

            // Detect change in magnitude
            float currentMag = localVelocity.magnitude;
            // Sideways friction lowers the speed. Only the focusVelocityDamper share of that loss
            // is kept and the rest is scaled back in, so sideways speed turns into forward travel.
            // Example: prevMag 10, currentMag 8, damper 0.25 gives diffMag 1.5 and newMag 9.5.
            float diffMag = prevMag - currentMag;
            diffMag *= (1 - chassis.focusVelocityDamper);
            float newMag = currentMag + diffMag;
            localVelocity *= newMag / currentMag;

            // Track how forward/backward car is moving
            if (!input.handbrakePressed)
            {
                localVelocity.z -= localVelocity.z * chassis.frictionZ * Time.fixedDeltaTime * chassis.suspensionModifier;
            }
            else
            {
                localVelocity.z -= localVelocity.z * chassis.frictionHandbrake * Time.fixedDeltaTime * chassis.suspensionModifier;
            }

            //Rolling Friction (if in low speed)
            float velocityMag = (new Vector2(localVelocity.z, localVelocity.x)).magnitude;
            if (velocityMag < 25 && input.handbrakePressed)
            {
                localVelocity.x -= localVelocity.x * (8f / velocityMag) * Time.fixedDeltaTime * chassis.suspensionModifier;
                localVelocity.z -= localVelocity.z * (8f / velocityMag) * Time.fixedDeltaTime * chassis.suspensionModifier;
            }

            //Full stop
            if (velocityMag < chassis.threshold)
            {
                // Stop turning unless the car is driven by AI
                if (!gameObject.GetComponent<AIPlayer>())
                {
                    // AI-driven cars keep their turn angles at a standstill.
                    steering.currentTurnAngles = Vector3.zero;
                }
                localVelocity.x = 0;
                localVelocity.z = 0;
            }

            // Reset velocity
            Vector3 newVelocity = (transform.TransformDirection(localVelocity));
            rigidbody.velocity = newVelocity;

            // This holds the local z (forward) speed. Its sign sets the steering direction in
            // ApplyTurning.
            chassis.forwardSpeed = localVelocity.z;
            // Change in local x since the last step. It is zeroed unless the car was also grounded
            // on the previous suspension pass, so a stale previousLocalVelX from before takeoff
            // has no effect.
            chassis.localVelXDiff = localVelocity.x - chassis.previousLocalVelX;
            if (!chassis.wasGrounded)
            {
                chassis.localVelXDiff = 0f;
            }
            chassis.previousLocalVelX = localVelocity.x;
        }
        else
        {
            if (input.steering == 0)
            {
                // While still or airborne with no steering, the sign is forced positive so
                // steering is not left inverted.
                chassis.forwardSpeed = Mathf.Abs(chassis.forwardSpeed);
            }
        }
    }

    // Check what state the car is in and decides how to set the skidding values
    private void ApplySkidding()
    {
        // Sideways velocity threshold for when we follow the direction of the car
        // for each wheel instead of moving it apart in the direction of our thrust
        Vector3 tempLocalVelocity = new Vector3(chassis.previousLocalVelX, 0f, chassis.forwardSpeed);
        if (input.handbrakePressed && tempLocalVelocity.magnitude > chassis.threshold && chassis.isGrounded)
        {
            chassis.isSkidding = true;
        }

        float absLocalVelX = Mathf.Abs(chassis.previousLocalVelX);
        float absLocalVelXDiff = Mathf.Abs(chassis.localVelXDiff);

        if (chassis.isSkidding)
        {
            // && binds tighter than ||. The skid ends either when slip and its change are both
            // small with the handbrake released, or when speed drops below threshold or no wheel
            // touches ground.
            if (absLocalVelX < chassis.stopFlippingThresholdX &&
                absLocalVelXDiff < chassis.stopFlippingThresholdXDiff &&
                !input.handbrakePressed ||
                (tempLocalVelocity.magnitude < chassis.threshold ||
                !chassis.isGrounded))
            {
                chassis.isSkidding = false;
            }
        }
        else
        {
            // Separate start and stop thresholds give hysteresis, so skidding does not toggle
            // every step near one value.
            if (absLocalVelX > chassis.startFlippingThresholdX &&
                chassis.isGrounded)
            {
                chassis.isSkidding = true;
            }
        }
    }

    /// <summary>
    /// Apply a force from the ground up through suspension
    /// </summary>
    public void ApplySuspension()
    {
        // Beyond 200 units from the camera (75 on mobile) this returns before anything is reset,
        // so the grounded flags and suspensionModifier keep their last values.
        bool camDist = Vector3.Distance(mainCameraTransform.position, transform.position) > (!GameUtils.IsMobile() ? 200 : 75);
        if (camDist) return;
        // wasGrounded keeps last step's grounded state; ApplyFriction uses it to ignore
        // the first grounded step.
        chassis.wasGrounded = chassis.isGrounded;
        chassis.isGrounded = false;
        chassis.suspensionModifier = 0;
        // A tiny up vector means Normalize yields straight up when no wheel hits, and barely
        // shifts the sum when wheels do hit.
        chassis.surfaceNormal = Vector3.up * 0.001f;
        float wheelRadius = 0.1f;
        foreach (Wheel wheel in wheels)
        {
            RaycastHit hit;
            // The ray starts wheelRadius above the rest point so a wheel slightly sunk into the
            // ground still hits; the offset is subtracted again below.
            Vector3 wheelPosition = transform.TransformPoint(wheel.localInitPosition) + transform.up * wheelRadius;
            Vector3 wheelDirection = -transform.up;

            if (Physics.Raycast(wheelPosition, wheelDirection, out hit) && !hit.collider.isTrigger)
            {
                float distance = hit.distance - wheelRadius;

                if (distance < wheel.suspensionDistance)
                {
                    if (GameManager.A && gameObject == GameManager.A.GetPlayer())
                    {
                        GameManager.A.SendMessage(rd.pS(), hit.transform, SendMessageOptions.DontRequireReceiver);
                    }

                    chassis.isGrounded = true;
                    wheel.isGrounded = true;

                    float surfaceMod = 1f;

                    if (hit.transform.name == rd.pt())
                    {
                        surfaceMod = 0.1f;
                    }

                    // This ends between 0 and 1, and friction scales by it, so airborne cars get
                    // no tyre friction. Example: 4 wheels, 2 on normal ground and 1 on the
                    // matching surface gives 0.5 + 0.025 = 0.525.
                    chassis.suspensionModifier += surfaceMod / wheels.Length;
                    chassis.surfaceNormal += hit.normal;
                    stunting.previousAirBornePitch = false;

                    // Compression is zero at full suspensionDistance. Example: suspensionDistance
                    // 0.5 and distance 0.3 give 0.2. springVelocity is positive while compressing.
                    float restLength = wheel.suspensionDistance - distance;
                    float springVelocity = (restLength - wheel.localPrevDist) / Time.fixedDeltaTime;
                    float suspensionForce = restLength * wheel.springStrength;
                    suspensionForce += springVelocity * wheel.springDamper;
                    if (enabled)
                    {
                        AddForceAtPosition(transform.up * suspensionForce, hit.point);
                    }

                    // Play suspension sound
                    if (springVelocity > 20 && soundScript != null)
                    {
                        soundScript.PlaySuspensionSound();
                    }

                    Debug.DrawRay(wheelPosition, springVelocity * -transform.up, Color.red);
                    Debug.DrawRay(wheelPosition, transform.up * suspensionForce * 0.25f, Color.green);

                    wheel.localPrevDist = restLength;
                }
                else
                {
                    // A wheel that loses contact restarts from zero compression, so the next
                    // contact reads as a compressing spring.
                    wheel.localPrevDist = 0;
                    wheel.isGrounded = false;
                }
            }
            else
            {
                wheel.localPrevDist = 0;
                wheel.isGrounded = false;
            }

            wheel.UpdateWheel();

        }

        chassis.surfaceNormal.Normalize();
    }

    /// <summary>
    /// Calculate how to apply the angular momentum based on the type of surface the car is driving on
    /// </summary>
    private void ApplyAngularMomentum()
    {
        if (chassis.useEuler)
        {
            // Spin the rotation velocity
            float drag = chassis.angularDragAir;

            // If on ground, apply specific drag
            if (chassis.isGrounded)
            {
                drag = chassis.angularDragGround;
            }

            chassis.angularMomentumVelocity -= chassis.angularMomentumVelocity * drag * Time.fixedDeltaTime;

            // The magnitude is used as degrees per second about its own direction.
            transform.rotation *= Quaternion.AngleAxis(chassis.angularMomentumVelocity.magnitude * Time.fixedDeltaTime, chassis.angularMomentumVelocity.normalized);

            // Freeze the body's own rotation so the angular momentum isn't blocked by the physics engine
            rigidbody.freezeRotation = true;
        }
        else
        {
            // Set the drag of the car body to match the state of the car
            rigidbody.angularDrag = chassis.angularDragAir;
            if (chassis.isGrounded)
            {
                rigidbody.angularDrag = chassis.angularDragGround;
            }

            rigidbody.freezeRotation = false;
        }
    }

    // Calculate how to apply engine thrust forces
    private void ApplyThrust()
    {
        if (chassis.isGrounded)
        {
            // Forwards
            if (!input.handbrakePressed)
            {
                // Thrust scales with throttle and is cut while the handbrake is held.
                rigidbody.AddForce(transform.forward * chassis.driftForwardForce * input.throttle, ForceMode.Acceleration);
            }

            // Backwards
            if (input.brakePressed)
            {
                // Applied along transform.forward without throttle, so it pushes backwards only
                // when driftBackwardForce is negative.
                rigidbody.AddForce(transform.forward * chassis.driftBackwardForce, ForceMode.Acceleration);
            }
        }
    }

    // Calculate how to apply turning forces while on ground, in air, at low velocity, can't turn etc.
    private void ApplyTurning()
    {
        // Fraction of maxVelocity from 0 to 1; the steering angle grows with speed, so a stopped
        // car cannot turn.
        float velocityMagnitude = Mathf.InverseLerp(0, steering.maxVelocity, rigidbody.velocity.magnitude);
        float speedModifier = 1;
        float signedSpeedFloat = Mathf.Sign(chassis.forwardSpeed);
        if (chassis.isGrounded && !chassis.isSkidding)
        {
            Vector3 localVel = rigidbody.velocity;
            if (localVel.magnitude > steering.minVelocity)
            {
                // Calculate slowdown for speed at speeds above 'steering.minVelocity'
                float minMaxVel = Mathf.InverseLerp(steering.minVelocity,
                    steering.maxSpeed,
                    rigidbody.velocity.magnitude);
                // At maxSpeed, angle × modifier equals angleMultiplierAtMaxSpeed. Example: angle
                // 30 and multiplier 10 give 1/3.
                float highSpeedSteeringModifier = steering.angleMultiplierAtMaxSpeed /
                    steering.angle;
                speedModifier = Mathf.Lerp(1,
                    highSpeedSteeringModifier,
                    minMaxVel);
            }
            float angle = steering.angle * velocityMagnitude *
                speedModifier;

            float maxRotateDegrees = steering.maxRotateDegreesPerSecond *
                speedModifier *
                velocityMagnitude *
                Time.fixedDeltaTime;
            // Multiplying by the sign of forward speed reverses steering when driving backwards.
            float targetYTurnAngle = angle *
                signedSpeedFloat * input.steering;
            float differenceY = targetYTurnAngle -
                steering.currentTurnAngles.y;
            // Moves toward the target by at most maxRotateDegrees per step.
            if (Mathf.Abs(differenceY) < maxRotateDegrees)
            {
                steering.currentTurnAngles.y = targetYTurnAngle;
            }
            else
            {
                steering.currentTurnAngles.y += Mathf.Sign(differenceY) *
                    maxRotateDegrees;
            }
        }
        else
        {
            if (!chassis.isGrounded)
            {
                // In the air, turning is not scaled by speed.
                velocityMagnitude = 1;
                if (!stunting.previousAirBornePitch)
                {
                    steering.currentTurnAngles.x +=
                        stunting.airRotationSpeed *
                        Time.fixedDeltaTime *
                        input.pitch;
                }
            }
            steering.currentTurnAngles.y += stunting.airRotationSpeed *
                velocityMagnitude * signedSpeedFloat * Time.fixedDeltaTime * input.steering;
            steering.currentTurnAngles.y -= steering.currentTurnAngles.y *
                stunting.smoothing *
                Time.fixedDeltaTime;
        }
        // x and z always decay here; y decays only in the branch above, when airborne or skidding.
        steering.currentTurnAngles.x -= steering.currentTurnAngles.x *
            stunting.smoothing *
            Time.fixedDeltaTime;
        steering.currentTurnAngles.z -= steering.currentTurnAngles.z *
            stunting.smoothing *
            Time.fixedDeltaTime;
        // currentTurnAngles are degrees per second about local axes.
        transform.Rotate(
            steering.currentTurnAngles * Time.fixedDeltaTime);

        // Calculate visual wheel rotation
        float degreesPerSecond = steering.maxRotateDegreesPerSecond * Time.fixedDeltaTime /
            steering.angle;
        // visualWheelRotation is in input.steering units; dividing the degree rate by
        // steering.angle converts it to those units per step.
        float targetLocalWheelRotation = input.steering;
        float localWheelRotationDifference = targetLocalWheelRotation -
            steering.visualWheelRotation;
        if (Mathf.Abs(localWheelRotationDifference) < degreesPerSecond)
        {
            steering.visualWheelRotation = targetLocalWheelRotation;
        }
        else
        {
            steering.visualWheelRotation += Mathf.Sign(localWheelRotationDifference) *
                degreesPerSecond;
        }
    }

    // Calculate how much of the wheelbase can rotate (fl = fr and bl = br)
    private void CalculateWheelBase()
    {
        // World z is used, so the span equals the wheelbase only if the car faces along world z at
        // Awake. With no wheels the result is negative infinity.
        float minZ = Mathf.Infinity;
        float maxZ = -Mathf.Infinity;

        //Calculate wheel base
        foreach (Wheel wheel in wheels)
        {
            minZ = Mathf.Min(minZ, wheel.transform.position.z);
            maxZ = Mathf.Max(maxZ, wheel.transform.position.z);
        }

        steering.wheelBase = maxZ - minZ;
    }

    // Add a force at a specific position that corresponds with angular momentum state
    void AddForceAtPosition(Vector3 force, Vector3 position)
    {
        if (chassis.useEuler)
        {
            // Apply angular velocity as well to unflipping forces
            // to make them feel better
            Vector3 relativePosition = position - rigidbody.worldCenterOfMass;
            // Inertia is treated as a solid sphere (0.4·m·r²) with the bounds extents as radius.
            // Example: mass 1000 and extents 2 give 1600. The force itself goes through the centre
            // of mass.
            Vector3 torque = Vector3.Cross(relativePosition, force);
            float length = collider.bounds.extents.magnitude;
            float inertia = 0.4f * rigidbody.mass * length * length;
            Vector3 resultant = torque / inertia;
            resultant = transform.InverseTransformDirection(resultant);
            chassis.angularMomentumVelocity += resultant;

            // Normal behaviour
            rigidbody.AddForce(force, ForceMode.Acceleration);
        }
        else
        {
            // Normal behaviour
            rigidbody.AddForceAtPosition(force, position, ForceMode.Acceleration);
        }
    }

    // Calculate how to control the car in the air while diving for the ground (predictions)
    void UpdateLandingPrediction()
    {
        // Starting pitch or yaw input outside the matching air mode restarts the alignment ramp.
        if (input.pitch != 0 && !stunting.previousAirBornePitch)
        {
            stunting.airRotationModifier = 0;
        }
        if (input.steering != 0 && !stunting.previousAirBorneYaw)
        {
            stunting.airRotationModifier = 0;
        }

        // On ground or while braking, the prediction restarts from the current position and
        // velocity every step.
        if (chassis.isGrounded || input.brakePressed)
        {
            stunting.previousIsAirBorneCalculation = false;
            stunting.prevPosLandingPred = transform.position;
            stunting.prevVelLandingPred = rigidbody.velocity;

            if (chassis.isGrounded)
            {
                stunting.airRotationModifier = 0;
                stunting.prevHitNormal = Vector3.zero;
            }
        }
        // Find surface normal when in air to be able to align with it (falling near ground = nice landing no air angles
        else if (!stunting.previousIsAirBorneCalculation)
        {
            // The prediction continues from where the last airborne step stopped, so each step
            // reaches predictionDepth steps further ahead. Once a hit is found, it stops until the
            // car is grounded or braking again.
            Vector3 simulatedPos = stunting.prevPosLandingPred;
            Vector3 simulatedVel = stunting.prevVelLandingPred;
            float deltaTime = Time.fixedDeltaTime;
            int i;
            // This repeats ApplyGravity and the drag in ApplyFriction so the predicted path
            // matches the real one; keep both in step.
            for (i = 0; i < stunting.predictionDepth; i++)
            {
                // Simulate gravity and friction
                simulatedVel += Vector3.down * chassis.gravity * deltaTime;
                simulatedVel -= simulatedVel * chassis.velocityDrag * deltaTime;

                // Apply velocity and loop it
                Vector3 newPos = simulatedPos + simulatedVel * deltaTime;
                Debug.DrawLine(simulatedPos, newPos, Color.red, 3);

                simulatedPos = newPos;
            }

            // Rotate the car so that wheels point towards
            // nearest surface when really close to surface

            // Project a ray and see if anything is below the predicted car position in the deltaTime of the test
            Vector3 newDown = simulatedPos - stunting.prevPosLandingPred;
            Ray ray = new Ray(stunting.prevPosLandingPred, newDown);
            RaycastHit hit;
            // Layers 8 and 2 are skipped; layer 2 is Unity's built-in Ignore Raycast layer.
            int layerMask = ~(1 << 8 | 1 << 2);

            if (Physics.Raycast(ray, out hit, newDown.magnitude, layerMask) && !hit.collider.isTrigger)
            {
                Debug.DrawRay(hit.point,
                    hit.normal,
                    Color.green,
                    3);
                stunting.prevHitNormal = hit.normal;
                stunting.previousIsAirBorneCalculation = true;
            }

            // Save values so we don't need to recalculate for every FixedUpdate-cycle
            stunting.prevPosLandingPred = simulatedPos;
            stunting.prevVelLandingPred = simulatedVel;
        }

        if (!chassis.isGrounded &&
            stunting.prevHitNormal != Vector3.zero)
        {
            // Eases the modifier toward 1. It is reset to 0 on ground, so alignment strength ramps
            // up from zero after takeoff.
            stunting.airRotationModifier -= (stunting.airRotationModifier - 1f) *
                stunting.velocityDrag *
                Time.fixedDeltaTime;
            float mod = stunting.airRotationModifier;
            if (stunting.previousAirBornePitch)
            {
                mod *= 10;
            }
            //Align wheels if using yaw
            if (stunting.previousAirBorneYaw)
            {
                Vector3 cross = Vector3.Cross(transform.up, stunting.prevHitNormal);
                float angle = Vector3.Angle(transform.up, stunting.prevHitNormal);
                float diff = (angle * stunting.velocityCurveStrength * mod * Time.fixedDeltaTime);
                transform.Rotate(cross, diff, Space.World);
            }
            else //Else, align to velocity direction
            {
                // Crossing velocity with the normal and then the normal with that result projects
                // velocity onto the landing surface, which becomes the new forward.
                Vector3 currentProjectedVelocityDirection = Vector3.Cross(rigidbody.velocity, stunting.prevHitNormal);
                Vector3 v = rigidbody.velocity;
                v.y = 0;
                if (v.magnitude < 1)
                {
                    // Below 1 unit/s of horizontal speed the velocity direction is unreliable, so
                    // the current forward is projected instead.
                    currentProjectedVelocityDirection = Vector3.Cross(transform.forward, stunting.prevHitNormal);
                }
                Vector3 newForwardToFollow = Vector3.Cross(stunting.prevHitNormal, currentProjectedVelocityDirection);
                Quaternion quat = Quaternion.LookRotation(newForwardToFollow);
                transform.rotation = Quaternion.Slerp(transform.rotation, quat, stunting.velocityCurveStrength * mod * Time.fixedDeltaTime);
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        if (Application.isPlaying)
        {
            // Draw a sphere over the where the chassis centerpoint is and visualize where it's moved (gizmos only, not actual physical collider)
            Gizmos.DrawSphere(rigidbody.worldCenterOfMass, 0.1f);
        }
        else
        {
            // When in editor mode, we can't get world center of mass so we calculate it local instead
            Gizmos.DrawSphere(rigidbody.worldCenterOfMass + Vector3.down * chassis.centerOfMassDrop + Vector3.forward * chassis.centerOfMassOffset,
                0.1f);
        }
    }
}
