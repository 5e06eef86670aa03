/*
 * Turns held-button state into axis and flag values. OnPress_ and OnRelease_ messages set the
 * simulated buttons. Each frame Update clears every output and rebuilds it from the buttons held
 * at that moment.
 */
using UnityEngine;

public class MobileInput : MonoBehaviour {

	public static MobileInput instance;
	
	// axis
	public int xAxis = 0; 
	public int yAxis = 0;
	
	// buttons
	public bool boostPressed = false;
	public bool drifting = false;
	
	// simulated buttons
	public bool leftPressed = false;
	public bool rightPressed = false;
	public bool gasPressed = false;
	public bool brakePressed = false;
	public bool nitroPressed = false;
	public bool shootPressed = false;
	
	void Awake ()
	{
		instance = this;		
	}
	
	/// <summary>
	/// Later checks win: with gas and brake both held, yAxis ends at 1 while drifting stays true.
	/// With left and right both held, xAxis ends at 1. shootPressed is not read here.
	/// </summary>
	void Update ()
	{
		xAxis = 0;
		yAxis = 0;
		
		boostPressed = drifting = false;
		
		// nitro and drift
		if (nitroPressed)
		{
			boostPressed = true;
			yAxis = 1;
		}
		if (brakePressed)
		{
			drifting = true;
			yAxis = -1;
		}

		if (gasPressed)
			yAxis = 1;

		if (leftPressed)
			xAxis = -1;
		
		if (rightPressed)
			xAxis = 1;
	}
	
	void OnPress_Left()
	{
		leftPressed = true;
	}

	void OnRelease_Left()
	{
		leftPressed = false;
	}

	void OnPress_Right()
	{
		rightPressed = true;
	}

	void OnRelease_Right()
	{
		rightPressed = false;
	}
	
	
	void OnPress_Gass()
	{
		gasPressed = true;
	}
	
	void OnRelease_Gass()
	{
		gasPressed = false;
	}
	
	
	void OnPress_Brake()
	{
		brakePressed = true;
	}
	
	void OnRelease_Brake()
	{
		brakePressed = false;
	}
	

	void OnPress_Nitro()
	{
		nitroPressed = true;
	}
	
	void OnRelease_Nitro()
	{
		nitroPressed = false;
	}
	
	
	void OnPress_Shoot()
	{
		shootPressed = true;
	}

	void OnRelease_Shoot()
	{
		shootPressed = false;
	}
}
