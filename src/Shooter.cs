/*
 * Fires a missile along the vehicle's forward direction on a reload timer. Shoot spawns a launcher
 * effect and a missile, raycasts for a hit, triggers the explosion and resets the timer, while
 * FixedUpdate flies the missile toward the hit or up to 550 units. Update counts both timers down
 * and halves the cooldown while cardReloadOrg is still positive.
 */
using UnityEngine;

public class Shooter : MonoBehaviour
{
    private float _lastShot;

    [HideInInspector]
    public float reload = 2.0f;
    public float cooldown;
    [HideInInspector]
    public float cardReloadOrg;

    private float _shotDamage = 20;
    [HideInInspector]
    public float cardShotDmg = 600;
    private Vector3 _missileDir = Vector3.zero;

    private GameObject _missile;
    private float _missileMaxDist;

    public PhotonView view;
    private bool _localGame;

    private void Start()
    {
        cooldown = reload;
        // The cooldown bar is driven only for the local player in the DefenceCoop scene.
        _localGame = Application.loadedLevelName == "DefenceCoop" && view != null && GameUtils.IsLocalPlayer(view, false);
    }

    private void Update()
    {
        _lastShot -= Time.deltaTime;
        cardReloadOrg -= Time.deltaTime;

        bool cardReloading = cardReloadOrg >= 0;
        if (cardReloading)
        {
            // Example: with reload 2, a running cardReloadOrg makes the next shot wait 1 second.
            cooldown = reload * 0.5f;
        }
        else
        {
            cooldown = reload;
        }

        if(_localGame)
            GameGUI.A.SetFirecooldown(_lastShot/cooldown, cardReloading);
    }
    
    private void FixedUpdate()
    {
        if(_missile && _missileMaxDist >= 0)
        {
            // The missile moves at most 25 units per physics step, so the full 550 units take 22
            // steps; a shorter final step lands it exactly on the remaining distance.
            float allowedMove = 25;
            if(_missileMaxDist < allowedMove)
            {
                allowedMove = _missileMaxDist;
            }
            _missile.transform.position += _missileDir * allowedMove;
            _missileMaxDist -= allowedMove;
        }
    }

    public bool CanShoot()
	{
        return _lastShot <= 0;
	}

	public bool Shoot()
	{
        if(!CanShoot())
            return false;

        GameObject go = EffectsManager.A.SpawnEffect("MissileLauncher", transform.position);
        go.transform.parent = transform;
        go.transform.localRotation = Quaternion.Euler(0,90,0);

		Vector3 rayPos = transform.root.position+transform.root.up*1;
		Vector3 rayDirection = transform.root.forward;
        PhotonView ownView = transform.root.GetComponent<PhotonView>();

        // The missile spawns further ahead at speed so it starts in front of the moving car: at 20
        // units per second it appears 9 units ahead.
        float missileSpawnOffset = 3 + transform.root.rigidbody.velocity.magnitude*0.3f;
        Vector3 missileSpawnPos = transform.position + rayDirection * missileSpawnOffset;

        _missile = EffectsManager.A.SpawnEffect("BossMissile",missileSpawnPos);
        _missileDir = rayDirection;
        _missileMaxDist = 550;

        RaycastHit hit;
        
		if(Physics.Raycast(rayPos,rayDirection, out hit))
		{
            // The travel limit shrinks to the distance from the spawn point to the hit, and the
            // explosion sits 2 units back from the hit point.
            Vector3 explodePos = hit.point - (transform.forward*2);

            float dist = Vector3.Magnitude(hit.point-missileSpawnPos);
            if(dist < _missileMaxDist)
            {
                _missileMaxDist = dist;
            }

            // The explosion is triggered only when IsLocalPlayer passes with true, while the
            // tank-mode counters check it with false.
            if (ownView && GameUtils.IsLocalPlayer(ownView, true))
            {
                transform.root.GetComponent<VehicleGraphics>().TriggerExplosion(explodePos, _shotDamage, cardShotDmg, transform.root.gameObject);
			}

            if (GameUtils.IsLocalPlayer(ownView, false))
            {
                if(GameUtils.IsInTankMode())
                    PlayerManager.A.tankModeHits ++;
            }
		}

        if (GameUtils.IsLocalPlayer(ownView, false) && GameUtils.IsInTankMode())
            PlayerManager.A.tankShots ++;

        _lastShot = cooldown;
        return true;
    }
}
