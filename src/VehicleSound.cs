/*
 * Plays a vehicle's engine, drift, boost, suspension and horn sounds, and handles the horn input.
 * Start attaches the sounds to the main camera for the local player's car and to the vehicle
 * itself for other cars. It then removes child audio objects there and starts the looping engine
 * sources through AudioManager. Each frame, Update reads horn input, switches remote cars' sources
 * off or on by camera distance about every five seconds, and then calls OldFUpdate. OldFUpdate
 * sets engine volume and pitch and creates or destroys the drift, boost and suspension sources.
 * Horn runs locally or as a Photon RPC through DoHorn.
 */
using UnityEngine;

public class VehicleSound : Photon.MonoBehaviour {
	public AudioClip engineIdle;
	public AudioClip engineIdlePitched;
	public AudioClip[] slipSounds;
	public AudioClip airBrakeSound;
	public AudioClip hornSound;
	/// <summary>
	/// Cooldown between non-bike honks; Start overwrites it with the horn clip's length.
	/// </summary>
	private float hornTimer = 0.5f;
	private float engineIdleVolume = 0.25f;
	private float slipVolume = 0.2f;
	private float airBrakeVolume = 0.35f;
	private float hornVolume = 0.4f;
	private float suspensionVolume = 0.4f;
	private float suspensionLoopVolume = 0.35f;
	/// <summary>
	/// Per-second decay and gain of the pitch value when not accelerating; together they settle
	/// pitch at 200 × boost.power, because 100 × power equals 0.5 × pitch there.
	/// </summary>
	private float pitchDecay = 0.5f;
	private float pitchGain = 100f;
	private float minEnginePitch = 0.75f;
	private float maxEnginePitch = 2f;
	public bool isBike = false;
	
	private AudioSource engineIdle_audio;
	private AudioSource engineIdlePit_audio;
	private AudioSource slip_audio;
	private AudioSource airBrake_audio;
	private AudioSource horn_as;
	private AudioSource suspensionHit_as;
	private AudioSource suspension_as;
	private float curHornTimer;
	private float pitch = 0.0F;
	private Transform soundObject;
	private int lastBoostCount = 0;
	
	private VehiclePhysics cPhysics; //Physics Controller;
	private VehicleStunting vStunt;


	/// <summary>
	/// Set when a remote car is beyond hearing range; while true, OldFUpdate returns at once and no
	/// new sources are created.
	/// </summary>
	private bool isFar = false;
	private Transform myCamera;
	/// <summary>
	/// Whole seconds of the last distance check; starting at -1 delays the first check until
	/// Time.time passes 4.
	/// </summary>
	private int updateTimer = -1;
	private bool isMyCar = false;
	private Shooter[] shooters;

	private void Awake(){
		if (GameManager.A != null)
		{
			GameManager.A.CheckMyViewID(this.gameObject);
		}
	}

	private void Start(){
		shooters = GetComponentsInChildren<Shooter>();
		cPhysics = gameObject.GetComponent<VehiclePhysics>();
		vStunt = gameObject.GetComponent<VehicleStunting>();
		myCamera = Camera.main.transform;
		hornTimer = hornSound.length;
		isMyCar = GameUtils.IsLocalPlayer(photonView, false);
		// The local player's sounds follow the camera, so they stay at full loudness wherever the
		// car is.
		if (isMyCar) {
			soundObject = Camera.main.transform;
		} else {
			soundObject = transform;
		}

		// Only audio objects below the sound parent are destroyed, not the parent itself, so
		// sources from an earlier vehicle on the same camera are cleared.
		AudioSource[] audios = soundObject.GetComponentsInChildren<AudioSource>();
		foreach (AudioSource audioO in audios) {
			if (audioO.transform!=soundObject) Destroy(audioO.gameObject);
		}

		engineIdle_audio = AudioManager.A.PlaySound(engineIdle, soundObject, true, engineIdleVolume, false, 1.0f);
		// The second, pitched engine loop is skipped on low-end devices and Android, which is why
		// every later use checks it for null.
		if (!GameUtils.IsLowEndDevice() && Application.platform != RuntimePlatform.Android){
			engineIdlePit_audio = AudioManager.A.PlaySound(engineIdlePitched, soundObject, true, engineIdleVolume, false, 1.0f);
			if (!PlayerManager.A.isSFX){
				engineIdlePit_audio.volume = 0.0f;
			}
		}

		if (!PlayerManager.A.isSFX){
			engineIdle_audio.volume = 0.0f;
		}
	}

	/// <summary>
	/// Only scales volumes applied later: the engine loops fade toward zero in OldFUpdate, and
	/// slip, air brake and suspension take the zero at their next creation; the horn volume is
	/// kept.
	/// </summary>
	public void MuteAllButHorn(){
		engineIdleVolume 	= 0.0f;
		slipVolume			= 0.0f;
		airBrakeVolume		= 0.0f;
		suspensionVolume	= 0.0f;
		suspensionLoopVolume	= 0.0f;
	}

	private void Update()
	{
		curHornTimer -= Time.deltaTime;
		
		// Menu mode: clicking or tapping the displayed car honks it locally without an RPC, unless
		// a tutorial, the shop, options or level select is showing.
		if (!GameUtils.AreWeInGame() && PlayerManager.A != null && PlayerManager.A.GetCarInfo().unlocked){
			if (MainMenu.A != null && Tutorial.tutorial_state != TutorialState.None ||
			    ShopGUI.instance != null && ShopGUI.instance.isVisible ||
			    OptionsGUI.s_Instance != null && OptionsGUI.s_Instance.bOpen ||
			    Application.loadedLevel == 1 && MainMenu.A.menuState == MainMenuState.LevelSelect){
			    	// Nothing
			    } else {
						if (!GameUtils.IsMobile()) {
							if(Input.GetKeyDown(KeyCode.Mouse0)){
								Ray cameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
								RaycastHit hit;
								if (Physics.Raycast(cameraRay, out hit)) {
									if (hit.transform == transform){
										Horn();
									}
								}
							}
						} else {
							foreach (Touch touch in Input.touches) {
								if (touch.phase == TouchPhase.Began) {
									Ray cameraRay = Camera.main.ScreenPointToRay(touch.position);
									RaycastHit hit;
									if (Physics.Raycast(cameraRay, out hit)) {
										if (hit.transform == transform){
											Horn();
										}
									}
								}
							}
						}
				}
		}

		// Only the local player's car reacts to the horn keys, the mobile shoot button (when the
		// first shooter is ready) or the button named by rd.pp().
		if (photonView != null) {
			if ( ( photonView.owner != null
				  || PhotonNetwork.room == null
				  || !PhotonNetwork.connected )
				&& GameUtils.IsLocalPlayer(photonView, false))
			{
				//TRICK TO HORN
				if ( Input.GetKeyDown(KeyCode.H)
				  || Input.GetKeyDown(KeyCode.KeypadEnter)
				  || Input.GetKeyDown(KeyCode.Return)
				  || Input.GetKeyDown(KeyCode.Z)
				  || ( CanShoot()
				       && MobileInput.instance!=null
				       && MobileInput.instance.shootPressed)
				  || Input.GetButtonDown(rd.pp())){
					DoHorn();
				}
			}

			// Remote cars are culled with hysteresis: sources are disabled once the car passes 200
			// units (125 on mobile) and enabled again only when it comes back within range.
			if (!isMyCar && updateTimer < (Time.time - 5)) {
					updateTimer = (int)Time.time;
					float dist = Vector3.Distance(myCamera.position, transform.position);
					bool newIsNear = dist < (!GameUtils.IsMobile() ? 200 : 125);
					if (!newIsNear && !isFar){
							isFar = true;
							if (engineIdle_audio){ engineIdle_audio.enabled = false; }
							if (engineIdlePit_audio){ engineIdlePit_audio.enabled = false; }
							if (slip_audio){ slip_audio.enabled = false; }
							if (airBrake_audio){ airBrake_audio.enabled = false; }
							if (horn_as){ horn_as.enabled = false; }
							if (suspension_as){ suspension_as.enabled = false; }
					} else if (newIsNear && isFar) {
							isFar = false;
							if (engineIdle_audio){ engineIdle_audio.enabled = true; }
							if (engineIdlePit_audio){ engineIdlePit_audio.enabled = true; }
							if (slip_audio){ slip_audio.enabled = true; }
							if (airBrake_audio){ airBrake_audio.enabled = true; }
							if (horn_as){ horn_as.enabled = true; }
							if (suspension_as){ suspension_as.enabled = true; }
					}
			}
			OldFUpdate();
		}
	}
	/// <summary>
	/// In tank mode the horn doubles as firing, so it does nothing until the first shooter can
	/// shoot; offline or without an owner it honks directly, otherwise every client, the sender
	/// included, runs Horn by RPC.
	/// </summary>
	public void DoHorn(){
		if (GameUtils.IsInTankMode() && !shooters[0].CanShoot()){
			return;
		}

		if (!photonView || photonView.owner==null || PhotonNetwork.offlineMode || PhotonNetwork.room==null || !PhotonNetwork.connected){
			Horn();
		} else {
			photonView.RPC(rd.pp(), PhotonTargets.All);
		}
	}

	/// <summary>
	/// Requires its references and the stats and boost objects; each missing one logs an error and
	/// skips the frame.
	/// </summary>
	void OldFUpdate() {
		if (isFar) return;
		if (PlayerManager.A == null){
			Debug.LogError(rd.pU());
			return;
		}
		if (cPhysics == null){
			Debug.LogError(rd.pu());
			return;
		}
		if (cPhysics.stats == null){
			Debug.LogError(rd.pV());
			return;
		}
		if (cPhysics.boost == null){
			Debug.LogError(rd.pv());
			return;
		}
		if (vStunt == null){
			Debug.LogError(rd.pW());
			return;
		}
		if (PlayerManager.A==null){
			Debug.LogError(rd.pU());
			return;
		}
		// Sources are unmuted every frame so that the low-volume mute below lasts only one frame
		// at a time.
		if (PlayerManager.A.isSFX) {
			if (engineIdle_audio != null){ engineIdle_audio.mute = false; }
			if (engineIdlePit_audio != null){ engineIdlePit_audio.mute = false; }
			if (slip_audio != null){ slip_audio.mute = false; }
			if (airBrake_audio != null){ airBrake_audio.mute = false; }
			if (horn_as != null){ horn_as.mute = false; }
			if (suspension_as != null){ suspension_as.mute = false; }
	
			// When accelerating, pitch chases the speed at five times per second: with pitch 0,
			// speed 20 and a 0.02 s frame, it rises to 2.
			if (cPhysics.stats.isAccelerating) {
				pitch -= (pitch - rigidbody.velocity.magnitude) * Time.deltaTime * 5;
			} else {
				pitch += pitchGain * cPhysics.boost.power * Time.deltaTime;
				pitch -= pitch * pitchDecay * Time.deltaTime;
			}
			
			if (cPhysics.stats.isAccelerating){
				if (engineIdlePit_audio!=null){
					// The pitched loop fades out as pitch goes from 0 to 15 (pitch 7.5 gives 0.5 ×
					// 0.25 = 0.125), while the idle loop reaches full volume once pitch reaches 5.
					engineIdlePit_audio.volume = Mathf.Lerp(1.0F, 0.0F, Mathf.InverseLerp(0.0F,15.0F,Mathf.Abs(pitch))) * engineIdleVolume;
				}
				if (engineIdle_audio!=null){
					engineIdle_audio.volume = Mathf.Lerp(0.0F, 1.0F, Mathf.InverseLerp(0.0F,5.0F,Mathf.Abs(pitch))) * engineIdleVolume;
				}
			} else {
				if (engineIdlePit_audio!=null){
					engineIdlePit_audio.volume -= engineIdlePit_audio.volume * Time.deltaTime * engineIdleVolume;
				}
				if (engineIdle_audio!=null){
					// Off throttle, the idle loop drifts back to engineIdleVolume and the pitched
					// loop decays toward zero.
					engineIdle_audio.volume -= (engineIdle_audio.volume - engineIdleVolume) * Time.deltaTime;
				}
			}
			
			if (engineIdle_audio!=null){
				// Maps |pitch| 0–100 onto 0.75–2; |pitch| 50 gives 1.375.
				engineIdle_audio.pitch =  Mathf.Lerp(minEnginePitch, maxEnginePitch, Mathf.InverseLerp(0.0F,100.0F,Mathf.Abs(pitch)));
			}

			// Because of the else, at most one engine loop is muted per frame, the pitched one
			// first.
			if (engineIdlePit_audio!=null && engineIdlePit_audio.volume <= 0.01F){
				engineIdlePit_audio.mute = true;
			} else if (engineIdle_audio!=null && engineIdle_audio.volume <= 0.02F){
				engineIdle_audio.mute = true;
			}

			//SLIP SOUND
			if (cPhysics.stats.isDrifting) {
				if (slip_audio == null) {
					// A drift starts one randomly chosen slip clip, and it is destroyed as soon as
					// drifting stops.
					slip_audio = AudioManager.A.PlaySound(slipSounds[Random.Range(0,slipSounds.Length)], soundObject, true, slipVolume, false, 1.0F);
				}
			} else {
				if (slip_audio != null) Destroy(slip_audio.gameObject);
			}
			
			//AIR BRAKE SOUND
			if (cPhysics.boost.isBoosting) {
				if (airBrake_audio == null) {
					airBrake_audio = AudioManager.A.PlaySound(airBrakeSound, soundObject, true, airBrakeVolume, false, 1.0F);
					// Starts the boost loop a quarter second into the clip.
					airBrake_audio.time = airBrake_audio.time + 0.25f;
				}
			} else {
				if (airBrake_audio != null) Destroy(airBrake_audio.gameObject);
			}

			//Suspension Sounds
			if (vStunt.enabled) {
				int boostCount = vStunt.stunts.boost;
				int wheelBoostCount = 0;

				if (vStunt.wheelStunts!=null) {
					wheelBoostCount = vStunt.wheelStunts.boost;
				}

				// A rise in the stunt boost count swaps any non-looping suspension sound for the
				// looping one created with a true third argument.
				if (boostCount > lastBoostCount){
					if (suspension_as == null || (suspension_as!=null && !suspension_as.loop)){
						if (suspension_as!=null) Destroy(suspension_as.gameObject);
						suspension_as = AudioManager.A.PlaySound(rd.pw(), soundObject, true, suspensionLoopVolume, false, 1.0F);
					}
				} else {
					if (suspension_as!=null && suspension_as.loop){
						// The loop ends when the spring is no longer stretched or the wheel stunt
						// count is zero, and it is replaced by the clip from rd.pX().
						if (!vStunt.springStretch || wheelBoostCount == 0){
							Destroy(suspension_as.gameObject);
							suspension_as = AudioManager.A.PlaySound(rd.pX(), soundObject, false, suspensionLoopVolume, true, 1.0F);
						} 
					}
				}
				lastBoostCount = vStunt.stunts.boost;
			}
		} else {
			if (engineIdle_audio != null){ engineIdle_audio.mute = true; }
			if (engineIdlePit_audio != null){ engineIdlePit_audio.mute = true; }
			if (slip_audio != null){ slip_audio.mute = true; }
			if (airBrake_audio != null){ airBrake_audio.mute = true; }
			if (horn_as != null){ horn_as.mute = true; }
			if (suspension_as != null){ suspension_as.mute = true; }
		}
	}

	/// <summary>
	/// Plays one of the numbered clips from rd.px() in game, and only while no earlier hit sound is
	/// still referenced.
	/// </summary>
	public void PlaySuspensionSound() {
		if (suspensionHit_as == null && AudioManager.A != null && GameUtils.AreWeInGame() ){
			suspensionHit_as = AudioManager.A.PlaySound(rd.px()+Random.Range(1,3), soundObject, false, suspensionVolume, true, 1.0F);
		}
	}

	private bool CanShoot(){
		return shooters.Length > 0 && shooters[0].CanShoot();
	}

	[RPC]
	private void Horn(){
		// Honks in the first two seconds after a level load are ignored.
		if (Time.timeSinceLevelLoad < 2.0f) {
			return;
		}

		bool didWeHonk = false;

		// With shooters the honk depends on the Shoot results; a car without shooters always
		// honks.
		if (shooters != null && shooters.Length > 0) {
				foreach (Shooter gun in shooters){
						didWeHonk = gun.Shoot();
				}
		} else {
				didWeHonk = true;
		}

		if (!didWeHonk) {
			return;
		}

		// Non-bikes trigger the effects only when the cooldown has run out; bikes trigger them on
		// every call.
		if (!isBike && curHornTimer <= 0) {
			TriggerOtherHornEffects();
		} else if (isBike) {
			TriggerOtherHornEffects();
		}

		// Bikes take this branch only until their horn source exists, which is created with the
		// bike flag passed as the third argument; after that each call toggles the horn between
		// playing and stopped.
		if (!isBike || horn_as == null) {
			if (curHornTimer <= 0) {
				if (PlayerManager.A.isSFX){
					if (horn_as == null){
						horn_as = AudioManager.A.PlaySound(hornSound, soundObject, isBike, hornVolume, false, 1.0F);
					} else {
						horn_as.PlayOneShot(horn_as.clip);
					}
				}
				curHornTimer = hornTimer;
				AddHornCount();
			}
		} else {
			if (!horn_as.isPlaying) {
					if (horn_as.enabled) horn_as.Play();
					AddHornCount();
			} else {
					horn_as.Stop();
			}
		}
	}

	private void AddHornCount() {
		// Only the GameManager's player car counts honks, and the count feeds the 100-honk
		// achievement.
		if (GameManager.A && gameObject == GameManager.A.GetPlayer()) {
			PlayerManager.A.horns++;
			Achievements.instance.CheckAchievement(Achievement.HONK_100_TIMES, PlayerManager.A.horns >= 100);
		}
	}

	private void TriggerOtherHornEffects() {	
		// On vehicles whose name contains rd.iE(), each spinning wheel toggles its wheel-pitch
		// effect between off and start 10 / pitch 0.5; every honk also flips the jump ramp
		// display.
		if (gameObject.name.Contains(rd.iE())) {
			Wheel[] w = GetComponentsInChildren<Wheel>();
			foreach (Wheel wheel in w) {
				if (wheel.rpm!=0.0f) {
					if (wheel.pitchWheel == 0.0f) {
						wheel.pitchWheelStart = 10.0f;
						wheel.pitchWheel = 0.5f;
					} else {
						wheel.pitchWheel = 0.0f;
						wheel.pitchWheelStart = 0.0f;
					}
				}
			}
		}
		VehicleGraphics vehicle = GetComponent<VehicleGraphics>();
		vehicle.showJumpRamp = !vehicle.showJumpRamp;
	}
}
