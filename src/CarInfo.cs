using UnityEngine;

/// <summary>
/// One car of the profile, filled by PlayerManager.LoadPrefs and saved by SavePrefs.
/// </summary>
public class CarInfo
{
	public int index;
	// Bought (owned).
	public bool unlocked;
	public int price;
	// Player level from which the car can be bought.
	public int levelNeeded;
	public CarSpecialUnlockType specialUnlockType = CarSpecialUnlockType.none;
	// Left out of the web player's cars.
	public bool standardCarUnlocked;
	// Not yet seen since it became available; the garage clears it when shown.
	public bool justUnlocked;
	// The special unlock (social media, shady dealer) was done, so the car is available; for other
	// cars, already announced as affordable.
	public bool hasUsedCar;
	// Stat points earned by driving, one counter per stat (top speed, acceleration, boost, handling);
	// GameUtils.GetLevelFromCounter turns each into a level.
	public float topSpeed;
	public float acceleration;
	public float carExperience;
	public float dragMultiplier;

	/// <summary>
	/// Not owned yet and within the player's level, so the menus mark it new.
	/// </summary>
	public bool isNew
	{
		get { return !unlocked && PlayerManager.A.GetPlayerLevel() >= levelNeeded; }
	}

	/// <summary>
	/// The price of the levels still missing: the full price at car level 0.1, nothing at 1.
	/// </summary>
	public int buyMaxLevelCost
	{
		get { return Mathf.CeilToInt(price * (1f - GameUtils.GetCarLevel(this)) / 0.9f); }
	}
}
