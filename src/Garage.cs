/*
 * Runs the garage scene, where the player browses, buys, maxes, recolors and picks vehicles. Start
 * waits for PlayerManager and then spawns the selected car or tank at ark. Arrow keys, swipes and
 * buttons step the selection index kept in PlayerManager, wrapping at both ends, and respawn the
 * model; each spawn also pushes stats, name and unlock info to GarageGUI. Purchases deduct cash,
 * change the vehicle's unlock or stat data, save and respawn. Leaving either restores the car
 * index held in savedCarIndex or keeps the chosen one, then loads another level.
 */
using UnityEngine;
using System.Collections;

public class Garage : MonoBehaviour 
{
	/// <summary>
	/// Static handle to this instance, assigned in Awake.
	/// </summary>
	public static Garage A;
	
	/// <summary>
	/// Passed to GameUtils.SpawnVehicle on every car and tank spawn.
	/// </summary>
	public Transform ark;
	
	/// <summary>
	/// The single displayed model; each spawn destroys the previous one before creating the next.
	/// </summary>
	GameObject currentVehicle;

	/// <summary>
	/// arm plays on a successful unlock, a on buying max level, B when cash is short and b on
	/// swipes, each only while PlayerManager.A.isSFX is set.
	/// </summary>
	public AudioClip arm, a, B, b;

	/// <summary>
	/// When set before the scene starts, Start forces selectedCar to 29 once and clears the flag.
	/// </summary>
	public static bool openOnNewsVan = false;
	/// <summary>
	/// Car index that BackToMain restores; taken in Start and replaced after a car purchase.
	/// </summary>
	int savedCarIndex;
	/// <summary>
	/// Set by a successful car selection, after which next and previous browsing returns early.
	/// </summary>
	bool isSelecting = false;
	
	void Awake()
	{
		A = this;
		GUIUtils.DisableLoadingWheel();
	}
	
	IEnumerator Start()
	{			
		// Waits until PlayerManager sets refreshPlayerStats, since everything below reads its vehicle indices and
		// arrays.
		while (!PlayerManager.A.refreshPlayerStats)
			yield return 0;
		// Taken before the openOnNewsVan override so that leaving the garage restores the car the player
		// came in with.
		savedCarIndex = PlayerManager.A.selectedCar;
		// Cleared here so the override applies only to this one entry into the garage.
		if (openOnNewsVan) 
		{
			openOnNewsVan = false;
			PlayerManager.A.selectedCar = 29;
		}
		if (GameUtils.IsInTankMode())
			SpawnTank();
		else 
		{
			SpawnCar();
		}
		
		M2HSPIL.A.CheckShowInterstitialAd(5);
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.RightArrow))
			OnPress_NextCar();
		if (Input.GetKeyDown(KeyCode.LeftArrow))
			OnPress_PrevCar();
	}
	
	/// <summary>
	/// The swipe sound plays even when isSelecting makes the step return early, since the sound
	/// comes after the call.
	/// </summary>
	void OnSwipeRight()
	{
		OnPress_PrevCar();
		if (PlayerManager.A.isSFX) 
		{
			GetComponent<AudioSource>().PlayOneShot(b);
		}
	}
	
	void OnSwipeLeft()
	{
		OnPress_NextCar();
		if (PlayerManager.A.isSFX) 
		{
			GetComponent<AudioSource>().PlayOneShot(b);
		}
	}
	
	void OnPress_NextCar()
	{
		if (isSelecting)
			return;
		
		if (GameUtils.IsInTankMode())
		{
			PlayerManager.A.selectedTank++;
			// Forward wrap: with 5 tanks, index 4 becomes 5, equals Length and drops to 0. Only
			// the exact Length is tested, so the index must already be in range.
			if (PlayerManager.A.selectedTank == PlayerManager.A.tankResources.Length) 
			{
				PlayerManager.A.selectedTank -= PlayerManager.A.tankResources.Length;
			}
			
			SpawnTank();
		}
		else
		{
			PlayerManager.A.selectedCar++;
			if (PlayerManager.A.selectedCar == PlayerManager.A.carResources.Length) 
			{
				PlayerManager.A.selectedCar -= PlayerManager.A.carResources.Length;
			}
			
			SpawnCar();
		}
	}

	void OnPress_PrevCar()
	{
		if (isSelecting)
			return;

		if (GameUtils.IsInTankMode())
		{
			PlayerManager.A.selectedTank--;
			// Backward wrap: with 5 tanks, index 0 becomes -1 and is lifted to 4.
			if (PlayerManager.A.selectedTank < 0) 
			{
				PlayerManager.A.selectedTank += PlayerManager.A.tankResources.Length;
			}
			
			SpawnTank();
		}
		else
		{
			PlayerManager.A.selectedCar--;
			if (PlayerManager.A.selectedCar < 0) 
			{
				PlayerManager.A.selectedCar += PlayerManager.A.carResources.Length;
			}
			
			SpawnCar();
		}
	}
	
	/// <summary>
	/// Rebuilds the displayed car from selectedCar. Four CarInfo counters go through
	/// GetLevelFromCounter with the same base and scaling constants, and the model's
	/// VehicleStatsModifier.baseLevel goes in as base stats, so every car model needs that
	/// component. The name label is the one-based index, then rd.LJ(), then the name, so index 0
	/// shows as 1.
	/// </summary>
	public void SpawnCar()
	{
		if (currentVehicle) 
		{
			Destroy (currentVehicle);
		}
		
		currentVehicle = GameUtils.SpawnVehicle(PlayerManager.A.selectedCar, ark);
		
		CarInfo carInfo = PlayerManager.A.GetCarInfo();
		int armor = GameUtils.GetLevelFromCounter(carInfo.topSpeed, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);
		int speed = GameUtils.GetLevelFromCounter(carInfo.acceleration, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);
		int accel = GameUtils.GetLevelFromCounter(carInfo.carExperience, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);
		int cool = GameUtils.GetLevelFromCounter(carInfo.dragMultiplier, PlayerManager.BASE_LEVEL_POINTS, PlayerManager.LEVEL_POINTS_SCALING);
		
		float carLevel = GameUtils.GetCarLevel();
		
		GarageGUI.A.SetCarStats(carLevel, armor, speed, accel, cool);
		GarageGUI.A.SetBaseStats(currentVehicle.GetComponent<VehicleStatsModifier>().baseLevel);
		
		string vehicleName = GameUtils.GetVehicleName(PlayerManager.A.selectedCar);
		GarageGUI.A.SetVehicleName((PlayerManager.A.selectedCar+1) + rd.LJ() + vehicleName);
		
		GarageGUI.A.SetUnlockInfo(carInfo);
		
		
		// Reading rend.materials gives per-renderer material instances, so blackening a locked car
		// leaves the shared material assets untouched.
		if (!carInfo.unlocked) 
		{
			Renderer[] renderers = currentVehicle.GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in renderers) 
			{
				Material[] materials = rend.materials;
				foreach (Material mat in materials) 
				{
					mat.color = Color.black;
					mat.shader = Shader.Find(rd.LA());
				}
			}
		}
	}
	
	/// <summary>
	/// A fresh CarInfo is built here only to feed SetUnlockInfo, with unlocked taken from
	/// tanksUnlocked and price set to cashLimitMax. Stats come straight from the model's
	/// TankStatsModifier and VehicleStatsModifier, plus total and remaining time from
	/// tanksTimeTotal and tanksTimeLeft at the same index.
	/// </summary>
	public void SpawnTank()
	{
		if (currentVehicle) 
		{
			Destroy (currentVehicle);
		}
		
		currentVehicle = GameUtils.SpawnVehicle(PlayerManager.A.selectedTank, ark);

		CarInfo carInfo = new CarInfo();
		carInfo.hasUsedCar = true;
		
		carInfo.unlocked = PlayerManager.A.tanksUnlocked[PlayerManager.A.selectedTank];
		carInfo.price = PlayerManager.A.cashLimitMax;
		
		int weight = currentVehicle.GetComponent<TankStatsModifier>().weight;
		int fireRate = currentVehicle.GetComponent<TankStatsModifier>().fireRate;
		int firePower = currentVehicle.GetComponent<TankStatsModifier>().firePower;
		
		int topSpeed = currentVehicle.GetComponent<VehicleStatsModifier>().topSpeedLevel;
		int acceleration = currentVehicle.GetComponent<VehicleStatsModifier>().accelerationLevel;
		int boost = currentVehicle.GetComponent<VehicleStatsModifier>().boostLevel;
		int handling = currentVehicle.GetComponent<VehicleStatsModifier>().handlingLevel;
		
		int maxBas = PlayerManager.A.tanksTimeTotal[PlayerManager.A.selectedTank];
		int maxStelf = PlayerManager.A.tanksTimeLeft[PlayerManager.A.selectedTank];
		
		GarageGUI.A.SetTankStats(weight,fireRate,firePower,topSpeed,acceleration,boost,handling, maxBas, maxStelf);
		
		string vehicleName = GameUtils.GetTankName(PlayerManager.A.selectedTank);
		GarageGUI.A.SetVehicleName((PlayerManager.A.selectedTank+1) + rd.LJ() + vehicleName);
		
		GarageGUI.A.SetUnlockInfo(carInfo);
		
		if (!carInfo.unlocked) 
		{
			Renderer[] renderers = currentVehicle.GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in renderers) 
			{
				// Renderers that carry a Wheel component keep their materials; only the rest of a
				// locked tank is blackened.
				if (!rend.GetComponent<Wheel>()) 
				{
					Material[] materials = rend.materials;
					foreach (Material mat in materials) 
					{
						mat.color = Color.black;
						mat.shader = Shader.Find(rd.LA());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only activates GarageGUI.A.arz; no scene is loaded here.
	/// </summary>
	void OnPress_BackToMain()
	{
		GarageGUI.A.arz.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Restoring savedCarIndex first means a car that was only browsed does not stay selected. Tank
	/// mode loads level 1, car mode GameUtils.garageReturnLevel.
	/// </summary>
	void BackToMain()
	{		
		PlayerManager.A.selectedCar = savedCarIndex;
		GUIUtils.EnableLoadingWheel();
		if (GameUtils.IsInTankMode())
			Application.LoadLevel(1);	
		else
			Application.LoadLevel(GameUtils.garageReturnLevel);
	}
	
	/// <summary>
	/// In car mode a success advances the tutorial once, or twice when the first step lands on
	/// GarageBought, then sets isSelecting and shows GarageGUI.A.ary. A locked or under-level car
	/// does nothing. Tank mode only shows GarageGUI.A.asw.
	/// </summary>
	void OnPress_SelectCar()
	{
		if (!GameUtils.IsInTankMode()) 
		{
			// A car can be selected only when it is unlocked and the player level is at least its
			// levelNeeded.
			if (PlayerManager.A.GetCarInfo().unlocked && PlayerManager.A.GetPlayerLevel() >= PlayerManager.A.GetCarInfo().levelNeeded) 
			{							
				Tutorial.NextTut();
				if (Tutorial.tutorial_state == TutorialState.GarageBought) 
				{
					Tutorial.NextTut();
				}
				
				isSelecting = true;
				GarageGUI.A.ary.gameObject.SetActive(true);
			}
		}
		else 
		{
			GarageGUI.A.asw.gameObject.SetActive(true);
		}
	}
	
	void PlayLevel()
	{		
		Debug.Log(rd.Lj());
		// An int argument picks the int overload of DoPlayLevel.
		int levelIndex = 8;
		StartCoroutine(DoPlayLevel(levelIndex));
	}
	
	IEnumerator DoPlayLevel(string level)
	{
		MINEVELAnalyticsLayer.TrackEvent(rd.qc(), rd.mv(), level+string.Empty);
		while (!Application.CanStreamedLevelBeLoaded(level)) 
		{
			yield return 0;
		}
		
		GUIUtils.EnableLoadingWheel();
		Application.LoadLevel(level);
	}
	
	/// <summary>
	/// Logs the analytics event, then polls once per frame until the level can be loaded, and only
	/// then shows the loading wheel and loads it.
	/// </summary>
	IEnumerator DoPlayLevel(int l)
	{
		MINEVELAnalyticsLayer.TrackEvent(rd.qc(), rd.mv(), l+string.Empty);
		while (!Application.CanStreamedLevelBeLoaded(l)) 
		{
			yield return 0;
		}
		
		GUIUtils.EnableLoadingWheel();
		Application.LoadLevel(l);
	}
	
	void OnPress_Amazon()
	{
		GameUtils.OpenURL(rd.jA());
	}
	
	void OnPress_Google()
	{
		GameUtils.OpenURL(rd.ja());
	}
	
	void OnPress_iPhone()
	{
		GameUtils.OpenURL(rd.jB());
	}
	
	/// <summary>
	/// Cycles selectedTankColor with a modulo wrap: with 3 colors, 2 goes to 0. Saves, refreshes
	/// GarageGUI, and recolors the live model only if it has a VehicleColor.
	/// </summary>
	void OnPress_Color1()
	{
		PlayerManager.A.selectedTankColor ++;
		PlayerManager.A.selectedTankColor %= PlayerManager.A.colors.Length;
		PlayerManager.A.SaveInfo();
		GarageGUI.A.UpdateColors();
		
		if (currentVehicle && currentVehicle.GetComponent<VehicleColor>()) 
		{
			currentVehicle.GetComponent<VehicleColor>().UpdateColors();
		}
	}
	
	void OnPress_Color2()
	{
		// Same cycle for selectedColor over the same colors array.
		PlayerManager.A.selectedColor ++;
		PlayerManager.A.selectedColor %= PlayerManager.A.colors.Length;
		PlayerManager.A.SaveInfo();
		GarageGUI.A.UpdateColors();

		if (currentVehicle && currentVehicle.GetComponent<VehicleColor>()) 
		{
			currentVehicle.GetComponent<VehicleColor>().UpdateColors();
		}
	}
	
	void OnPress_Camo()
	{
		// Cycles lastSelectedSkin over colorTextures rather than colors.
		PlayerManager.A.lastSelectedSkin ++;
		PlayerManager.A.lastSelectedSkin %= PlayerManager.A.colorTextures.Length;
		PlayerManager.A.SaveInfo();
		GarageGUI.A.UpdateColors();
		
		if (currentVehicle && currentVehicle.GetComponent<VehicleColor>()) 
		{
			currentVehicle.GetComponent<VehicleColor>().UpdateColors();
		}
	}
	
	void SelectCar()
	{
		// Saves with the current selectedCar, unlike BackToMain, which restores savedCarIndex
		// first.
		PlayerManager.A.SaveInfo();
		GUIUtils.EnableLoadingWheel();
		Application.LoadLevel(GameUtils.garageReturnLevel);
	}
	
	/// <summary>
	/// A car is bought only when it is locked and its price does not exceed cash, so a price equal
	/// to cash is enough. Every other case, including an already unlocked car, plays B and opens
	/// the shop.
	/// </summary>
	void OnPress_Unlock()
	{				
		if (!GameUtils.IsInTankMode()) 
		{
			// The tutorial advances on any unlock press in the Garage state, before affordability
			// is checked.
			if (Tutorial.tutorial_state == TutorialState.Garage) 
			{
				Tutorial.NextTut();
			}
			
			CarInfo carInfo = PlayerManager.A.GetCarInfo();
			
			if (!carInfo.unlocked && carInfo.price <= PlayerManager.A.GetCash()) 
			{								
				MINEVELAnalyticsLayer.TrackEvent(rd.LK(), rd.Lk(), PlayerManager.A.selectedCar + string.Empty);
				
				// Recording the bought car makes BackToMain keep it instead of the car held on
				// entry.
				savedCarIndex = PlayerManager.A.selectedCar;
				
				PlayerManager.A.GiveCash(-carInfo.price);
				carInfo.unlocked = true;
				PlayerManager.A.SaveInfo();
				// Respawning re-reads the CarInfo, so the display reflects the new unlock state.
				SpawnCar();
				GarageGUI.A.UpdateCash();
				Achievements.instance.CheckUnlockedCars();
				
				if (PlayerManager.A.isSFX) 
				{
					GetComponent<AudioSource>().PlayOneShot(arm);
				}
				
				if (GameUtils.HasJoystick()) 
				{
					UICamera.selectedObject = GarageGUI.A.aso;
				}
			}
			else 
			{
				if (PlayerManager.A.isSFX) 
				{
					GetComponent<AudioSource>().PlayOneShot(B);
				}
				Shop.instance.OpenShop();
			}
		}
		else 
		{
			// Tank mode uses a fixed price of 25000 and tracks ownership in the tanksUnlocked
			// array, not CarInfo.
			int tankPrice = 25000;
			
			bool tankUnlocked = PlayerManager.A.tanksUnlocked[PlayerManager.A.selectedTank];

			if (!tankUnlocked && tankPrice <= PlayerManager.A.GetCash()) 
			{								
				MINEVELAnalyticsLayer.TrackEvent(rd.LK(), rd.LL(), PlayerManager.A.selectedTank + string.Empty);
				
				PlayerManager.A.GiveCash(-tankPrice);
				PlayerManager.A.tanksUnlocked[PlayerManager.A.selectedTank] = true;
				PlayerManager.A.SaveInfo();
				SpawnTank();
				GarageGUI.A.UpdateCash();
				
				if (GameUtils.HasJoystick()) 
				{
					UICamera.selectedObject = GarageGUI.A.aso;
				}
				
				if (PlayerManager.A.isSFX) 
				{
					GetComponent<AudioSource>().PlayOneShot(arm);
				}
			}
			else 
			{
				if (PlayerManager.A.isSFX) 
				{
					GetComponent<AudioSource>().PlayOneShot(B);
				}
				Shop.instance.OpenShop();
			}
		}
	}
	
	void OnPress_Shop()
	{
		Debug.Log(Application.levelCount);
		Shop.instance.OpenShop();
	}
	
	/// <summary>
	/// When cash falls short of buyMaxLevelCost, B plays, the shop opens and nothing is changed.
	/// Otherwise all four counters are set to GetXPForMaxLevel, and SpawnCar then converts them
	/// back to levels for display.
	/// </summary>
	void OnPress_MaxCar()
	{
		CarInfo carInfo = PlayerManager.A.GetCarInfo();
		
		if (carInfo.buyMaxLevelCost > PlayerManager.A.GetCash()) 
		{
			if (PlayerManager.A.isSFX) 
			{
				GetComponent<AudioSource>().PlayOneShot(B);
			}
			Shop.instance.OpenShop();
			return;
		}
		else 
		{
			if (PlayerManager.A.isSFX) 
			{
				GetComponent<AudioSource>().PlayOneShot(a);
			}
		}
		
		MINEVELAnalyticsLayer.TrackEvent(rd.Ll(), rd.Lk(), PlayerManager.A.selectedCar + string.Empty);
		
		PlayerManager.A.GiveCash(-carInfo.buyMaxLevelCost);
		GarageGUI.A.UpdateCash();
		carInfo.dragMultiplier = GameUtils.GetXPForMaxLevel();
		carInfo.carExperience = GameUtils.GetXPForMaxLevel();
		carInfo.acceleration = GameUtils.GetXPForMaxLevel();
		carInfo.topSpeed = GameUtils.GetXPForMaxLevel();
		Achievements.instance.CheckMaxedOutCars();
		PlayerManager.A.SaveInfo();
		SpawnCar();
		
		// With a joystick, UI focus moves to GarageGUI.A.aso after the purchase.
		if (GameUtils.HasJoystick()) 
		{
			UICamera.selectedObject = GarageGUI.A.aso;
		}
	}
	
	void OnPress_ShareFacebook()
	{
		SocialManager.instance.DoFacebookShare();
	}
	
	void OnPress_ShareTwitter()
	{
		SocialManager.instance.DoTwitterShare();
	}
}
