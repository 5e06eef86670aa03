using UnityEngine;

public enum AIState
{
    Roaming,
    GoToTarget,
    ShootTarget
}

/// <summary>
/// Bot tank that roams, chases and shoots through three states, and publishes its score and deaths
/// through a PhotonPlayer so it shows up like a real player.
/// </summary>
public class AIPlayer : MonoBehaviour
{
    private string[] names = new string[] { "Bertha", "Rage", "The Potato", "Mini-Maus", "Boom Box", "Blimp", "Bison", "Pom-Pom", "Crawler", "Bulldozer" };

    public float score;
    public int killStreak;
    public float timeHeld;
    public int kills;
    public GameObject grindStone;
    public int streak;
    public int frag;
    public int deaths;

    public PhotonPlayer AIPlayerRef;
    private NavMeshAgent agent;
    private float agentDisabledTime;
    private float aiUpdateTimer;
    private AIState aiState;
    private NavMeshPath navMeshPath = new NavMeshPath();
    private GameObject target;
    private bool inContactWithGround;
    private Shooter[] shooters;
    private float targetLocalRotationX;
    public float maxTorque = 70f;

    void Awake()
    {
        string playerNameString = ChatManager.AIName + names[Random.Range(0, names.Length)];

        // Built here with id -1 so the bot can carry the same custom properties as a networked
        // player.
        AIPlayerRef = new PhotonPlayer(false, -1, playerNameString);

        shooters = GetComponentsInChildren<Shooter>();

        // The agent is added at runtime, so Reset, Update and DisableAgent can rely on it
        // existing.
        agent = gameObject.AddComponent<NavMeshAgent>();
        agent.speed = 50f;
        agent.acceleration = 25f;
        agent.angularSpeed = 600f;
        agent.stoppingDistance = 25f;
        agent.radius = 5f;
        agent.height = 0.2f;
        agent.baseOffset = 0.05f;
    }

    void OnDestroy()
    {
        PhotonNetwork.networkingPeer.LocalCleanPhotonView(GetComponent<PhotonView>());
    }

    /// <summary>
    /// Puts the bot back to roaming and snaps it to the nearest NavMesh point within 500 units
    /// (area mask 1). If no point is found, the position is left as is.
    /// </summary>
    public void Reset()
    {
        target = null;

        aiState = AIState.Roaming;

        agent.enabled = true;

        NavMeshHit hit;
        float sampleRadius = 500f;
        if (NavMesh.SamplePosition(transform.position, out hit, sampleRadius, 1))
        {
            transform.position = hit.position;
        }
    }


    void Update()
    {
        if (EventGUI.A.eventOver == true)
        {
            return;
        }

        // Rewritten every frame so the scoreboard reads current values. timeHeld is only seeded
        // with 0 when absent, so an existing value is kept. The streak property carries frag.
        AIPlayerRef.customProperties[PhotonPlayerPropKeys.EVENT_SCORE] = score;

        if (AIPlayerRef.customProperties.ContainsKey(PhotonPlayer.timeHeldProp) == false)
        {
            AIPlayerRef.customProperties[PhotonPlayer.timeHeldProp] = 0f;
        }

        AIPlayerRef.customProperties[PhotonPlayer.streakProp] = frag;
        AIPlayerRef.customProperties[PhotonPlayer.deathsProp] = deaths;


        // Counts as grounded with at least two wheels down. Otherwise a 0.5 unit downward ray that
        // hits layer 0 also counts.
        int numGroundedWheels = 0;
        foreach (Wheel w in GetComponent<VehiclePhysics>().wheels)
        {
            if (w.isGrounded)
            {
                numGroundedWheels++;
            }
        }

        inContactWithGround = numGroundedWheels >= 2;
        if (inContactWithGround == false)
        {
            RaycastHit hit;
            Ray ray = new Ray(transform.position, -Vector3.up);
            if (Physics.Raycast(ray, out hit, 0.5f))
            {
                inContactWithGround = hit.collider.gameObject.layer == 0; // Ground layer
            }
        }

        // The agent comes back only after 2 seconds disabled, once grounded and not shooting.
        // While shooting, movement is left to physics and turret torque.
        if (Time.time - agentDisabledTime > 2f && agent.enabled == false && inContactWithGround && aiState != AIState.ShootTarget)
        {
            agent.enabled = true;
        }

        if (agent.enabled)
        {
            NavMeshHit hit;
            // Pitch the hull from the path point 1 unit ahead. Adding baseOffset makes flat ground
            // give 0; a rise of 0.45 gives (0.45 + 0.05) * -45 = -22.5 degrees, nose up.
            if (agent.hasPath && !agent.SamplePathPosition(-1, 1f, out hit))
            {
                Vector3 heightDiff = hit.position - transform.position;
                float angle = heightDiff.y + agent.baseOffset;
                targetLocalRotationX = angle * -45f;
            }

            // Applied even when no sample was taken, so the last pitch is held.
            transform.localEulerAngles = new Vector3(targetLocalRotationX, transform.localEulerAngles.y, transform.localEulerAngles.z);
        }

        // Decisions run at most once per second, while the pitch above runs every frame.
        if (Time.time - aiUpdateTimer > 1f)
        {
            if (aiState == AIState.Roaming)
            {
                if (agent.enabled)
                {
                    if (agent.hasPath == false || agent.remainingDistance < 30f)
                    {
                        // A new roam point within 500 units is picked only when no path is being
                        // computed, and the path is missing or under 30 units remain.
                        if (agent.pathPending == false)
                        {
                            float sampleRadius = 500f;
                            NavMeshHit hit;
                            NavMesh.SamplePosition(transform.position + Random.insideUnitSphere * sampleRadius, out hit, sampleRadius, 1);
                            Vector3 randomLocation = hit.position;
                            agent.SetDestination(randomLocation);
                        }
                    }

                    // One random player is tested per tick, skipping the bot itself. The pick
                    // chance rises from 0 at 200 units to 1 at contact; 50 units gives 0.75.
                    GameObject randomPlayer = GameManager.A.GetAllPlayers()[Random.Range(0, GameManager.A.GetAllPlayers().Length)];
                    if (randomPlayer != gameObject)
                    {
                        float distance = Vector3.Distance(randomPlayer.transform.position, transform.position);
                        float distanceT = Mathf.InverseLerp(200f, 0, distance);
                        if (Random.value < distanceT)
                        {
                            target = randomPlayer;
                            agent.SetDestination(target.transform.position);
                            aiState = AIState.GoToTarget;
                        }
                    }
                }
            }
            else if (aiState == AIState.GoToTarget)
            {
                if (agent.enabled)
                {
                    if (!target)
                    {
                        aiState = AIState.Roaming;
                    }
                    else
                    {
                        if (agent.pathPending == false)
                        {
                            agent.SetDestination(target.transform.position);
                        }

                        // attackT goes from 0 at 50 units to 1 at contact, so 25 gives 0.5.
                        // giveUpT is 0 within 100 and 1 beyond 300, so 200 gives 0.5. Giving up is
                        // only rolled when the attack roll fails.
                        float distance = Vector3.Distance(target.transform.position, transform.position);
                        float attackT = Mathf.InverseLerp(50f, 0, distance);
                        float giveUpT = Mathf.InverseLerp(100f, 300f, distance);
                        if (Random.value < attackT)
                        {
                            aiState = AIState.ShootTarget;
                            // Half the agent velocity goes to the rigidbody before the agent is
                            // switched off, so the hull keeps moving under physics.
                            GetComponent<Rigidbody>().velocity = agent.velocity * 0.5f;
                            DisableAgent();
                        }
                        else if (Random.value < giveUpT)
                        {
                            aiState = AIState.Roaming;
                            target = null;
                        }
                    }
                }
            }
            aiUpdateTimer = Time.time;
        }
    }

    void FixedUpdate()
    {
        if (EventGUI.A.eventOver == true)
        {
            return;
        }

        if (aiState == AIState.ShootTarget && !target)
        {
            aiState = AIState.Roaming;
        }

        if (aiState == AIState.ShootTarget)
        {
            Vector3 diffToPlayer = target.transform.position - transform.position;
            float distance = diffToPlayer.magnitude;

            // Rolled every physics step, not once per second. The fallback chance is 0 within 50
            // units and 1 beyond 100; 75 gives 0.5.
            float stopT = Mathf.InverseLerp(50f, 100f, distance);
            if (Random.value < stopT)
            {
                aiState = AIState.GoToTarget;
            }

            if (inContactWithGround)
            {
                // Vector3.Angle is unsigned, so the cross product's y sign marks the side:
                // negative means the target is to the left.
                float angle = Vector3.Angle(transform.forward, diffToPlayer);

                Vector3 cross = Vector3.Cross(transform.forward, diffToPlayer);
                if (cross.y < 0f)
                {
                    angle = -angle;
                }

                // Clamped to 20 degrees and scaled to -1..1, so torque is full beyond 20 degrees
                // and half at 10. The fire check below needs under 0.6, that is within 12 degrees
                // of the hull's forward.
                angle = Mathf.Clamp(angle, -20f, 20f);
                angle = angle / 20f;
                GetComponent<VehiclePhysics>().turret.maxTorque.y = angle * maxTorque;

                // Only shooters[0] is checked for readiness, then all fire together. This needs at
                // least one Shooter among the children.
                if (shooters[0].CanShoot() && Mathf.Abs(angle) < 0.6f)
                {
                    foreach (Shooter s in shooters)
                    {
                        s.Shoot();
                    }
                }
            }
        }

        // While ready, roughly one physics step in ten casts forward from 1 unit up and fires if
        // the ray hits layer 8.
        if (shooters[0].CanShoot() && Random.Range(0, 10) == 0)
        {
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            RaycastHit hit;
            if (Physics.Raycast(transform.position + new Vector3(0, 1, 0), forward, out hit))
            {
                if (hit.collider.gameObject.layer == 8) // Building layer
                {
                    foreach (Shooter s in shooters)
                    {
                        s.Shoot();
                    }
                }
            }
        }

        if(GetComponent<Rigidbody>().velocity.magnitude > 10f)
        {
            GetComponent<VehiclePhysics>().hullRigidbody.useGravity = false;
        }
        else
        {
            GetComponent<VehiclePhysics>().hullRigidbody.useGravity = true;
        }
    }


    /// <summary>
    /// Lifts the hull 0.75 units and hands it to physics. The agent returns through Update's 2
    /// second check.
    /// </summary>
    public void VehicleCollision(GameObject other)
    {
        DisableAgent();
        transform.position += new Vector3(0f, 0.75f, 0f);
    }


    public void TankExplosion(GameObject other)
    {
        DisableAgent();
    }

    /// <summary>
    /// Sets the timestamp that Update's 2 second re-enable check compares against.
    /// </summary>
    void DisableAgent()
    {
        agent.enabled = false;
        agentDisabledTime = Time.time;
    }

    void OnDrawGizmos()
    {
        // Gizmo colour shows the state: green roaming, yellow chasing, red shooting.
        if (aiState == AIState.Roaming)
        {
            Gizmos.color = Color.green;
        }
        else if (aiState == AIState.GoToTarget)
        {
            Gizmos.color = Color.yellow;
        }
        else if (aiState == AIState.ShootTarget)
        {
            Gizmos.color = Color.red;
        }

        if (navMeshPath != null)
        {
            for (int i = 0; i < navMeshPath.corners.Length - 1; i++)
            {
                Gizmos.DrawLine(navMeshPath.corners[i], navMeshPath.corners[i + 1]);
            }
        }

        if (agent && agent.hasPath)
        {
            for (int i = 0; i < agent.path.corners.Length - 1; i++)
            {
                Gizmos.DrawLine(agent.path.corners[i], agent.path.corners[i + 1]);
            }
        }

        if (aiState == AIState.ShootTarget && target)
        {
            Gizmos.DrawLine(transform.position, target.transform.position);
        }
    }
}
