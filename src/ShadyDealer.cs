/*
 * Drives the opponent car in a street race. Awake decides from the saved loss count whether the
 * player is meant to win, Go sends a NavMeshAgent toward the finish, and Update rubber-bands the
 * agent's speed to stay just ahead of the player unless the player is meant to win. Start moves
 * the visible parts under a separate root, which FixedUpdate keeps aligned with this object.
 */
using UnityEngine;

public class ShadyDealer : MonoBehaviour
{
    public static ShadyDealer A;
    
    private NavMeshAgent _navMeshAgent;
    private VehicleGraphics _graphics;
    public bool playerWillWin;
    private Transform _rootTransform;

    private bool _goToPos;
    private float _minAcceleration = 0;
	
	private void Awake()
	{   
        A = this;
		rigidbody.isKinematic = true;
        _graphics = GetComponent<VehicleGraphics>();

        gameObject.tag = "ShadyDealer";

        // After more than five losses, the player's chance to win grows with the loss count.
        // Example on level 3: Range(2,10) gives 2..9, so levelRand is 5..12; with 8 losses the
        // player wins only on a roll of 2..4.
        if(ShadyDealerStart.shouldWinShadyDealer)
        {
            playerWillWin = true;
            Debug.Log("player should win:" + ShadyDealerStart.shouldWinShadyDealer);
        }
        else if(ShadyDealerStart.lostShadyDealer > 5)
        {
            int levelGap = ShadyDealerStart.lostShadyDealer;
            int levelRand = Application.loadedLevel + UnityEngine.Random.Range(2,7+Application.loadedLevel);
            if(levelRand < levelGap)
            {
                playerWillWin = true;
            }
            Debug.Log("check if we defeated this shady:" + playerWillWin + " travel:" + levelGap + " random:" + levelRand);
        }
        else
        {
            Debug.Log("player should lose:" + playerWillWin + " travel:" + ShadyDealerStart.lostShadyDealer);
        }
	}

    private void Start()
    {
        // The new root is a sibling of this object, so the wheels, lights and other children moved
        // onto it no longer follow this transform. FixedUpdate copies the pose across, and
        // OnDestroy has to destroy the root separately.
        GameObject toMove = new GameObject("MovableVehicle");
        _rootTransform = toMove.transform;
        _rootTransform.parent = transform.parent;
        _rootTransform.localPosition = Vector3.zero;
        _rootTransform.localRotation = Quaternion.identity;

        Wheel[] wheels = transform.GetComponentsInChildren<Wheel>();
        for(int i=wheels.Length-1; i>=0; --i)
        {
            wheels[i].transform.parent = _rootTransform;
        }

        Transform lights = transform.Find("Main/Interior/Lights");
        lights.parent = _rootTransform;
        lights.localPosition = Vector3.zero;

        for(int i=transform.childCount-1; i>=0; --i)
        {
            transform.GetChild(i).parent = _rootTransform;
        }
    }

    private void OnDestroy()
    {
        if(_rootTransform != null)
        {
            Destroy(_rootTransform.gameObject);
        }
    }

    public void Go(Vector3 position)
	{
        if(ShadyDealerStart.shouldWinShadyDealer)
        {
            Debug.Log("ShouldWin Defied");
            playerWillWin = true;
        }

		// Looked up here rather than in Awake because the agent is added to the car after this
		// component.
		_navMeshAgent = transform.parent.GetComponentInChildren<NavMeshAgent>();
        _goToPos = true;
		_navMeshAgent.SetDestination(position);
	}
	
	private void Update() 
	{
        if(!_goToPos)
            return;

        GameObject playerGO = GameObject.FindGameObjectWithTag("Player");
        if(playerGO == null)
            return;

        Transform player = playerGO.transform;

        float distanceToDest = Vector3.Distance( _navMeshAgent.destination, transform.position);
		float playerToDestDist = Vector3.Distance(_navMeshAgent.destination, player.position);
		
        if(!playerWillWin)
        {
            // lag is how far the dealer leads the player beyond a 10-unit margin, plus another 10
            // inside 100 units of the finish; accel is its negation. Example: dealer 30 units
            // ahead and far from the finish gives lag 20 and accel -20, so boost is off and speed
            // falls by 40 units per second until it is clamped at 50.
            float lag = (playerToDestDist-distanceToDest) - 10;
            if(distanceToDest < 100)
                lag -= 10;

            float accel = _minAcceleration - lag;
            _graphics.SetBoost(accel > 0);

            _navMeshAgent.speed += 2.0f*accel*Time.deltaTime;
            _navMeshAgent.acceleration += 2.0f*accel*Time.deltaTime;
            _navMeshAgent.speed = Mathf.Clamp(_navMeshAgent.speed,50,99);
            _navMeshAgent.acceleration = Mathf.Clamp(_navMeshAgent.acceleration,40,99);
        }
        else
        {
            // Fixed low values leave the dealer beatable.
            _navMeshAgent.speed = 50;
            _navMeshAgent.acceleration = 35;
        }
    }

    private void FixedUpdate() 
    {
        if(_goToPos && _rootTransform != null)
        {
            _rootTransform.position = transform.position;
            _rootTransform.eulerAngles = transform.eulerAngles;
        }
    }
}
