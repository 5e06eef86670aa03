using UnityEngine;
using System.Collections;

public class Garage : MonoBehaviour 
{
	public static Garage A;
	
	public Transform ark;
	
	GameObject currentVehicle;

	public AudioClip arm, a, B, b;

	public static bool arn = false;
	int savedCarIndex;
	bool isSelecting = false;
	
	void Awake()
	{
		A = this;
		GUIUtils.DisableLoadingWheel();
	}
	
	IEnumerator Start()
	{			
		// Waits until PlayerManager sets bmr, since everything below reads its vehicle indices and
		// arrays.
		while (!PlayerManager.A.bmr)
			yield return 0;
		// Taken before the arn override so that leaving the garage restores the car the player
		// came in with.
		savedCarIndex = PlayerManager.A.G;
		// One-shot flag: it is cleared at once, so only the next garage visit opens on car index
		// 29.
		if (arn) 
		{
			arn = false;
			PlayerManager.A.G = 29;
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
	
	void OnSwipeRight()
	{
		OnPress_PrevCar();
		if (PlayerManager.A.bmz) 
		{
			GetComponent<AudioSource>().PlayOneShot(b);
		}
	}
	
	void OnSwipeLeft()
	{
		OnPress_NextCar();
		if (PlayerManager.A.bmz) 
		{
			GetComponent<AudioSource>().PlayOneShot(b);
		}
	}
	
	void OnPress_NextCar()
	{
		// While a selection is being confirmed, browsing is ignored so the chosen index cannot
		// change.
		if (isSelecting)
			return;
		
		if (GameUtils.IsInTankMode())
		{
			PlayerManager.A.B++;
			// The wrap assumes a step of exactly one. With a length of 30, index 29 goes to 30 and
			// then back to 0.
			if (PlayerManager.A.B == PlayerManager.A.bmk.Length) 
			{
				PlayerManager.A.B -= PlayerManager.A.bmk.Length;
			}
			
			SpawnTank();
		}
		else
		{
			PlayerManager.A.G++;
			if (PlayerManager.A.G == PlayerManager.A.bmg.Length) 
			{
				PlayerManager.A.G -= PlayerManager.A.bmg.Length;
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
			PlayerManager.A.B--;
			// Stepping back from 0 gives -1, and adding the length turns it into the last index.
			if (PlayerManager.A.B < 0) 
			{
				PlayerManager.A.B += PlayerManager.A.bmk.Length;
			}
			
			SpawnTank();
		}
		else
		{
			PlayerManager.A.G--;
			if (PlayerManager.A.G < 0) 
			{
				PlayerManager.A.G += PlayerManager.A.bmg.Length;
			}
			
			SpawnCar();
		}
	}
	
	public void SpawnCar()
	{
		// Only one garage vehicle lives under ark. The old one is removed first, although Unity's
		// Destroy takes effect at the end of the frame.
		if (currentVehicle) 
		{
			Destroy (currentVehicle);
		}
		
		currentVehicle = GameUtils.SpawnVehicle(PlayerManager.A.G, ark);
		
		CarInfo carInfo = PlayerManager.A.GetCarInfo();
		int armor = GameUtils.GetLevelFromCounter(carInfo.acz, PlayerManager.bmf, PlayerManager.a);
		int speed = GameUtils.GetLevelFromCounter(carInfo.a, PlayerManager.bmf, PlayerManager.a);
		int accel = GameUtils.GetLevelFromCounter(carInfo.b, PlayerManager.bmf, PlayerManager.a);
		int cool = GameUtils.GetLevelFromCounter(carInfo.B, PlayerManager.bmf, PlayerManager.a);
		
		float carLevel = GameUtils.GetCarLevel();
		
		GarageGUI.A.SetCarStats(carLevel, armor, speed, accel, cool);
		GarageGUI.A.SetBaseStats(currentVehicle.GetComponent<VehicleStatsModifier>().A);
		
		string vehicleName = GameUtils.GetVehicleName(PlayerManager.A.G);
		// Shown numbers start at 1, so index 0 is labelled "1".
		GarageGUI.A.SetVehicleName((PlayerManager.A.G+1) + LocKeys.LJ() + vehicleName);
		
		GarageGUI.A.SetUnlockInfo(carInfo);
		
		
		// Locked vehicles are drawn black. Renderer.materials returns per-renderer instances, so
		// the shared materials are left alone.
		if (!carInfo.acy) 
		{
			Renderer[] renderers = currentVehicle.GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in renderers) 
			{
				Material[] materials = rend.materials;
				foreach (Material mat in materials) 
				{
					mat.color = Color.black;
					mat.shader = Shader.Find(LocKeys.LA());
				}
			}
		}
	}
	
	public void SpawnTank()
	{
		if (currentVehicle) 
		{
			Destroy (currentVehicle);
		}
		
		currentVehicle = GameUtils.SpawnVehicle(PlayerManager.A.B, ark);

		// Tanks have no stored CarInfo. This one is built only so SetUnlockInfo can show lock
		// state and price.
		CarInfo carInfo = new CarInfo();
		carInfo.adc = true;
		
		carInfo.acy = PlayerManager.A.bml[PlayerManager.A.B];
		carInfo.ada = PlayerManager.A.c;
		
		int bas = currentVehicle.GetComponent<TankStatsModifier>().B;
		int stelf = currentVehicle.GetComponent<TankStatsModifier>().A;
		int dist = currentVehicle.GetComponent<TankStatsModifier>().a;
		
		int armor = currentVehicle.GetComponent<VehicleStatsModifier>().a;
		int speed = currentVehicle.GetComponent<VehicleStatsModifier>().B;
		int accel = currentVehicle.GetComponent<VehicleStatsModifier>().C;
		int cool = currentVehicle.GetComponent<VehicleStatsModifier>().b;
		
		int maxBas = PlayerManager.A.bmo[PlayerManager.A.B];
		int maxStelf = PlayerManager.A.bmp[PlayerManager.A.B];
		
		GarageGUI.A.SetTankStats(bas,stelf,dist,armor,speed,accel,cool, maxBas, maxStelf);
		
		string vehicleName = GameUtils.GetTankName(PlayerManager.A.B);
		GarageGUI.A.SetVehicleName((PlayerManager.A.B+1) + LocKeys.LJ() + vehicleName);
		
		GarageGUI.A.SetUnlockInfo(carInfo);
		
		if (!carInfo.acy) 
		{
			Renderer[] renderers = currentVehicle.GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in renderers) 
			{
				// Wheel renderers keep their materials on locked tanks.
				if (!rend.GetComponent<Wheel>()) 
				{
					Material[] materials = rend.materials;
					foreach (Material mat in materials) 
					{
						mat.color = Color.black;
						mat.shader = Shader.Find(LocKeys.LA());
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only opens the confirmation panel. Leaving happens in BackToMain.
	/// </summary>
	void OnPress_BackToMain()
	{
		GarageGUI.A.arz.gameObject.SetActive(true);
	}
	
	void BackToMain()
	{		
		// Browsed indices are discarded unless a purchase updated savedCarIndex.
		PlayerManager.A.G = savedCarIndex;
		GUIUtils.EnableLoadingWheel();
		if (GameUtils.IsInTankMode())
			Application.LoadLevel(1);	
		else
			Application.LoadLevel(GameUtils.a);
	}
	
	void OnPress_SelectCar()
	{
		if (!GameUtils.IsInTankMode()) 
		{
			// A car can be selected only when it is unlocked and the player level is at least its
			// adb.
			if (PlayerManager.A.GetCarInfo().acy && PlayerManager.A.GetPlayerLevel() >= PlayerManager.A.GetCarInfo().adb) 
			{							
				Tutorial.NextTut();
				// If the first advance lands on GarageBought, that state is stepped over as well.
				if (Tutorial.A == TutorialState.GarageBought) 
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
		Debug.Log(LocKeys.Lj());
		int levelIndex = 8;
		StartCoroutine(DoPlayLevel(levelIndex));
	}
	
	IEnumerator DoPlayLevel(string level)
	{
		MINEVELAnalyticsLayer.TrackEvent(LocKeys.qc(), LocKeys.mv(), level+string.Empty);
		// Polls once per frame until the scene can be loaded.
		while (!Application.CanStreamedLevelBeLoaded(level)) 
		{
			yield return 0;
		}
		
		GUIUtils.EnableLoadingWheel();
		Application.LoadLevel(level);
	}
	
	IEnumerator DoPlayLevel(int l)
	{
		MINEVELAnalyticsLayer.TrackEvent(LocKeys.qc(), LocKeys.mv(), l+string.Empty);
		while (!Application.CanStreamedLevelBeLoaded(l)) 
		{
			yield return 0;
		}
		
		GUIUtils.EnableLoadingWheel();
		Application.LoadLevel(l);
	}
	
	void OnPress_Amazon()
	{
		GameUtils.OpenURL(LocKeys.jA());
	}
	
	void OnPress_Google()
	{
		GameUtils.OpenURL(LocKeys.ja());
	}
	
	void OnPress_iPhone()
	{
		GameUtils.OpenURL(LocKeys.jB());
	}
	
	void OnPress_Color1()
	{
		PlayerManager.A.D ++;
		// The modulo wraps the index. With 8 colours, index 7 becomes 0.
		PlayerManager.A.D %= PlayerManager.A.bmm.Length;
		PlayerManager.A.SaveInfo();
		GarageGUI.A.UpdateColors();
		
		if (currentVehicle && currentVehicle.GetComponent<VehicleColor>()) 
		{
			currentVehicle.GetComponent<VehicleColor>().UpdateColors();
		}
	}
	
	void OnPress_Color2()
	{
		PlayerManager.A.d ++;
		PlayerManager.A.d %= PlayerManager.A.bmm.Length;
		PlayerManager.A.SaveInfo();
		GarageGUI.A.UpdateColors();

		if (currentVehicle && currentVehicle.GetComponent<VehicleColor>()) 
		{
			currentVehicle.GetComponent<VehicleColor>().UpdateColors();
		}
	}
	
	void OnPress_Camo()
	{
		PlayerManager.A.E ++;
		PlayerManager.A.E %= PlayerManager.A.bmn.Length;
		PlayerManager.A.SaveInfo();
		GarageGUI.A.UpdateColors();
		
		if (currentVehicle && currentVehicle.GetComponent<VehicleColor>()) 
		{
			currentVehicle.GetComponent<VehicleColor>().UpdateColors();
		}
	}
	
	void SelectCar()
	{
		PlayerManager.A.SaveInfo();
		GUIUtils.EnableLoadingWheel();
		Application.LoadLevel(GameUtils.a);
	}
	
	void OnPress_Unlock()
	{				
		if (!GameUtils.IsInTankMode()) 
		{
			if (Tutorial.A == TutorialState.Garage) 
			{
				Tutorial.NextTut();
			}
			
			CarInfo carInfo = PlayerManager.A.GetCarInfo();
			
			// Already unlocked cars also fall through to the failure sound and the shop.
			if (!carInfo.acy && carInfo.ada <= PlayerManager.A.GetCash()) 
			{								
				MINEVELAnalyticsLayer.TrackEvent(LocKeys.LK(), LocKeys.Lk(), PlayerManager.A.G + string.Empty);
				
				savedCarIndex = PlayerManager.A.G;
				
				// Cash is checked first, so this deduction never exceeds the balance. It is saved
				// before the respawn so the redraw shows the car unlocked.
				PlayerManager.A.GiveCash(-carInfo.ada);
				carInfo.acy = true;
				PlayerManager.A.SaveInfo();
				SpawnCar();
				GarageGUI.A.UpdateCash();
				Achievements.A.CheckUnlockedCars();
				
				if (PlayerManager.A.bmz) 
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
				if (PlayerManager.A.bmz) 
				{
					GetComponent<AudioSource>().PlayOneShot(B);
				}
				Shop.A.OpenShop();
			}
		}
		else 
		{
			// Every tank costs the same fixed amount.
			int tankPrice = 25000;
			
			bool tankUnlocked = PlayerManager.A.bml[PlayerManager.A.B];

			if (!tankUnlocked && tankPrice <= PlayerManager.A.GetCash()) 
			{								
				MINEVELAnalyticsLayer.TrackEvent(LocKeys.LK(), LocKeys.LL(), PlayerManager.A.B + string.Empty);
				
				savedCarIndex = PlayerManager.A.B;
				
				PlayerManager.A.GiveCash(-tankPrice);
				PlayerManager.A.bml[PlayerManager.A.B] = true;
				PlayerManager.A.SaveInfo();
				SpawnTank();
				GarageGUI.A.UpdateCash();
				
				if (GameUtils.HasJoystick()) 
				{
					UICamera.selectedObject = GarageGUI.A.aso;
				}
				
				if (PlayerManager.A.bmz) 
				{
					GetComponent<AudioSource>().PlayOneShot(arm);
				}
			}
			else 
			{
				if (PlayerManager.A.bmz) 
				{
					GetComponent<AudioSource>().PlayOneShot(B);
				}
				Shop.A.OpenShop();
			}
		}
	}
	
	void OnPress_Shop()
	{
		Debug.Log(Application.levelCount);
		Shop.A.OpenShop();
	}
	
	void OnPress_MaxCar()
	{
		CarInfo carInfo = PlayerManager.A.GetCarInfo();
		
		// A shortfall plays the failure sound, opens the shop and changes nothing.
		if (carInfo.buyMaxLevelCost > PlayerManager.A.GetCash()) 
		{
			if (PlayerManager.A.bmz) 
			{
				GetComponent<AudioSource>().PlayOneShot(B);
			}
			Shop.A.OpenShop();
			return;
		}
		else 
		{
			if (PlayerManager.A.bmz) 
			{
				GetComponent<AudioSource>().PlayOneShot(a);
			}
		}
		
		MINEVELAnalyticsLayer.TrackEvent(LocKeys.Ll(), LocKeys.Lk(), PlayerManager.A.G + string.Empty);
		
		PlayerManager.A.GiveCash(-carInfo.buyMaxLevelCost);
		GarageGUI.A.UpdateCash();
		// All four stat counters are set to the max-level XP, so each stat level is at its cap.
		carInfo.B = GameUtils.GetXPForMaxLevel();
		carInfo.b = GameUtils.GetXPForMaxLevel();
		carInfo.a = GameUtils.GetXPForMaxLevel();
		carInfo.acz = GameUtils.GetXPForMaxLevel();
		Achievements.A.CheckMaxedOutCars();
		PlayerManager.A.SaveInfo();
		SpawnCar();
		
		if (GameUtils.HasJoystick()) 
		{
			UICamera.selectedObject = GarageGUI.A.aso;
		}
	}
	
	void OnPress_ShareFacebook()
	{
		SocialManager.A.DoFacebookShare();
	}
	
	void OnPress_ShareTwitter()
	{
		SocialManager.A.DoTwitterShare();
	}
}
