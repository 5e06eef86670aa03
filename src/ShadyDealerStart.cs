/*
 * Runs a one-on-one race against a dealer car, with a special car as the prize. Start hides the
 * event and SetupShady spawns a stripped-down copy of the prize car, driven by ShadyDealer.
 * Entering the trigger opens a popup whose button calls StartRace, which picks a random finish,
 * respawns the player and counts down before both cars set off. ShadyDealerEnd reports the result
 * to RaceFinished, which unlocks the car on a win or charges cash and respawns the dealer on a
 * loss. The loss count and the forced-win flag persist per level in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class ShadyDealerStart : MonoBehaviour
{
    public static ShadyDealerStart A;

	public ShadyDealerEnd[] endPos;
	// The finish of the running race, shown to the player and driven to by the dealer.
	private int _finish;
	
	public static bool raceRunning;
	private Transform _dummy;
    public static bool spawningDummy;
    private int _unlockCarID = -1;

    private void Awake()
    {
        A = this;

        // Each of levels 3 to 6 offers its own car ID, 25 to 28; other levels keep -1.
        if(Application.loadedLevel == 3)
        {
            _unlockCarID = 25;
        }
        else if(Application.loadedLevel == 4)
        {
            _unlockCarID = 26;
        }
        else if(Application.loadedLevel == 5)
        {
            _unlockCarID = 27;
        }
        else if(Application.loadedLevel == 6)
        {
            _unlockCarID = 28;
        }
    }

    public void ShadyButtonClicked(bool wantIAP)
    {
        Debug.Log("Shady Button Clicked" + wantIAP);
        if(wantIAP)
        {
            M2HIAP.BuyPack(13);
            StartRace();
            StartCoroutine(ResetTimeScale());
        }
        else
        {
            StartRace();
        }
    }

    /// <summary>
    /// Freezes play for five real seconds. Real time is polled because scaled time and
    /// WaitForSeconds stop while timeScale is 0, which also holds back the countdown.
    /// </summary>
    private IEnumerator ResetTimeScale()
    {
        Time.timeScale = 0;
        float startTime = Time.realtimeSinceStartup;

        while(Time.realtimeSinceStartup < startTime + 5)
            yield return 0;


        Time.timeScale = 1;
    }

    /// <summary>
    /// Returns the event to its idle state: finish markers off, start flag shown, HUD text cleared,
    /// and the renderers under the sibling Shady hidden.
    /// </summary>
    private void CleanupEvent()
    {
        foreach(ShadyDealerEnd end in endPos)
            end.gameObject.SetActive(false);
        raceRunning = false;

        Transform trans = transform.Find("Flag");
        trans.gameObject.SetActive(true);

        EventGUI.A.SetEventText(string.Empty);

        Renderer[] rendererList = transform.parent.Find("Shady").GetComponentsInChildren<Renderer>();
        foreach(Renderer renderer in rendererList)
        {
            renderer.enabled = false;
        }
    }

    private void Start()
    {
        CleanupEvent();
        StartCoroutine(SetupShady());
    }

    private IEnumerator SetupShady()
    {
        // Waits until PlayerManager has loaded the profile before reading unlock info.
        while(!PlayerManager.A.refreshPlayerStats)
            yield return 0;
        
        // The whole event is removed on web, once the prize car has been used, and on desktop
        // players other than macOS or Steam.
        if(GameUtils.IsWeb() || PlayerManager.A.cars[_unlockCarID].hasUsedCar || (!GameUtils.IsMobile() && Application.platform != RuntimePlatform.OSXPlayer && !GameUtils.IsSteam()))
        {
            Destroy(transform.parent.gameObject);
            yield break;
        }

        spawningDummy = true;
        GameObject go = GameUtils.SpawnVehicle(_unlockCarID, transform);
        spawningDummy = false;

        // The tag is cleared before ShadyDealer is added; that component's Awake then tags the car
        // ShadyDealer for the finish trigger.
        go.tag = string.Empty;

        _dummy = go.transform;
        // Player-only components are removed and VehiclePhysics disabled, so the NavMeshAgent
        // added below moves the car.
        Destroy(_dummy.GetComponent<PlayerController>());
        Destroy(_dummy.GetComponent<VehicleSound>());
        Destroy(_dummy.GetComponent<NetworkRigidbody>());
        Destroy(_dummy.GetComponent<VehicleStunting>());
        Destroy(_dummy.GetComponent<VehicleStatsModifier>());
        _dummy.GetComponent<VehiclePhysics>().enabled = false;
        
        go.AddComponent<ShadyDealer>();

        _dummy.parent = transform;

        NavMeshAgent navMeshAgent = go.AddComponent<NavMeshAgent>();
        navMeshAgent.speed = 55;
        navMeshAgent.acceleration = 40;
        navMeshAgent.radius = 1;
        navMeshAgent.angularSpeed = 120;
        navMeshAgent.baseOffset = 0.4f;

        SetInitialPosRot();
    }

    private void SetInitialPosRot()
    {
        // Turns this start object, and the child dummy with it, toward the first finish on the
        // horizontal plane. diff keeps only the height difference, so the look target is the
        // finish at the dummy's height. Example: finish (100,5,50) and dummy (0,2,0) give diff
        // (0,3,0) and target (100,2,50).
        _dummy.localPosition = Vector3.zero;
        Transform endTrans = endPos[0].transform;
        Vector3 diff = endTrans.position - _dummy.position;

        diff.x = diff.z = 0;
        transform.LookAt(endTrans.position - diff);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        if(GetComponent<BoxCollider>())
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireCube(GetComponent<BoxCollider>().center,GetComponent<BoxCollider>().size);
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Trigger entries are ignored during a race, so passing the start again does not reopen
        // the popup.
        if(raceRunning)
            return;

        if(collider.gameObject == GameManager.A.GetPlayer())
        {
            StartCoroutine(DelayOpenShadyPopup());
        }
    }

    private IEnumerator DelayOpenShadyPopup()
    {
        yield return 0;
        GameGUI.A.SetShadyDealerPopup(true);
    }

    public void StartRace()
	{
        EventManager.A.ForceEventStop();

        raceRunning = true;
        SetInitialPosRot();

        // Integer Random.Range excludes the upper bound, so the index is 0 to Length-1; the first
        // finish still sets only the starting heading.
        _finish = Random.Range(0,endPos.Length);
        endPos[_finish].gameObject.SetActive(true);

        Transform trans = transform.Find("Flag");
        trans.gameObject.SetActive(false);

        Renderer[] rendererList = transform.parent.Find("Shady").GetComponentsInChildren<Renderer>();
        foreach(Renderer renderer in rendererList)
        {
            renderer.enabled = true;
        }

        // The Photon session is dropped for the race and reconnected in RaceFinished.
        PhotonNetwork.Disconnect();
        EventGUI.A.SetEventAnnouncement(string.Empty, -1);
        EventGUI.A.SetEventText(Language.Get("ST_WIN_CASH",Language.hudLocal));

        // The player is placed 0.4 units to the local left of the start point, facing the way the
        // dealer faces.
        EventManager.A.RespawnVehicleRace(transform.TransformPoint(new Vector3(-0.4f,0,0)),ShadyDealer.A.transform.rotation);

        StartCoroutine(StartCountdown());
    }

    private IEnumerator StartCountdown()
	{
        for(int i=3; i>0; --i)
		{
			EventGUI.A.SetEventAnnouncement(i + string.Empty, -1);
			yield return new WaitForSeconds(1);
		}

        EventGUI.A.SetEventAnnouncement(string.Empty, -1);
        GameManager.A.GetPlayer().GetComponent<PlayerController>().AllowControl();
        ShadyDealer.A.Go(endPos[_finish].transform.position);
    }

    public void RaceFinished(bool playerWon)
    {
        CleanupEvent();
        GameUtils.PUNConnect();

        if(playerWon)
        {
            AudioManager.A.PlaySound("Bet_Revived");
            GUIUtils.instance.ShowPopup(Language.Get("SHADY_WIN_TITLE",Language.hudLocal),Language.Get("SHADY_WIN_DESC",Language.hudLocal),Language.Get("POP_AWESOME",Language.hudLocal));
            UnlockSpecialCar();
            Destroy(transform.parent.gameObject);
        }
        else
        {
            AudioManager.A.PlaySound("Bet_Lost");
            // More than five recorded losses start giving the dealer a chance to lose in
            // ShadyDealer.Awake.
            lostShadyDealer ++;
            // The 1000 cash fee is taken only when it can be paid in full.
            if(PlayerManager.A.GetCash() >= 1000)
                PlayerManager.A.GiveCash(-1000);
            GUIUtils.instance.ShowPopup(Language.Get("SHADY_LOSS_TITLE",Language.hudLocal),Language.Get("SHADY_LOSS_DESC",Language.hudLocal),Language.Get("POP_AWESOME",Language.hudLocal));
            // A fresh dealer replaces the old one, and its Awake points ShadyDealer.A at the new
            // car.
            Destroy(_dummy.gameObject);
            StartCoroutine(SetupShady());
        }
    }

    /// <summary>
    /// Keys include the loaded level index, so each level keeps its own count, defaulting to 0.
    /// </summary>
    public static int lostShadyDealer
    {
        get
        {
            return PlayerPrefs.GetInt("lostShadyDealer" + Application.loadedLevel ,0);
        }
        set
        {
            PlayerPrefs.SetInt("lostShadyDealer" + Application.loadedLevel, value);
        }
    }

    public static bool shouldWinShadyDealer
    {
        get
        {
            // Steam builds always report a forced win, whatever is stored.
            if (GameUtils.IsSteam())
            {
                return true;
            }
            return PlayerPrefs.GetInt("shouldWinShadyDealer" + Application.loadedLevel ,0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("shouldWinShadyDealer" + Application.loadedLevel, value == false?0:1);
        }
    }

    private void UnlockSpecialCar()
    {
        CarInfo specialInfo = PlayerManager.A.cars[_unlockCarID];
        specialInfo.hasUsedCar = true;
        specialInfo.justUnlocked = true;
        PlayerManager.A.SaveInfo();

        if(specialInfo.specialUnlockType != CarSpecialUnlockType.shadydealer)
        {
            Debug.LogError("Shady Dealer should be set as 'shadydealer' in info. Please fix!");
        }

        string text = Language.Get("NEW_SPECIAL",Language.hudLocal) + ":[-]\n";
        text += "[F5FF67]" + GameUtils.GetVehicleName(_unlockCarID) + ", ";
        // The name was followed by a comma and a space; Remove drops those last two characters
        // again.
        text = text.Remove(text.Length - 2);
        EventGUI.A.ShowFeedback(text,Color.white,5.0f);
        GameGUI.A.ShowGarageButton(1);
    }
}
