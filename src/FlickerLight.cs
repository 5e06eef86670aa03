using UnityEngine;
using System.Collections;

public class FlickerLight : MonoBehaviour {
	
	//this script flickers the colour, intensity and range of the light
	
	//most of these public values can be overwritten via the inspector
	public float minAndMaxOffTime = 0.1f;
	
	public bool isOffTimeEnabled;
	public bool isOnTimeEnabled;
	
	private Color _colorTarget;
	
	private float _intensity;
	private float _intensityTarget;


	
	public float flickerMultiplier = 9f;
	
	public float minIntensity = 0.8f;
	public float maxIntensity = 3.5f;
	
	private float _range;
	private float _rangeTarget;
	
	public float rangeMultiplier = 12f;
	
	public float minRange = 2.8f;
	public float maxRange = 13.5f;
	
	public Color colour = Color.white;

	public float colourMultiplier = 1.5f;
	
	public Color startColour = Color.yellow;
	public Color endColour = Color.red;
	
	private GameObject myObj;

	// Use this for initialization
	void Start () 
	{
		myObj =  gameObject;
		// The light's current values are where the first fade starts from; a Light is required on
		// this object.
		_intensity = myObj.light.intensity;
		_range = myObj.light.range;
		myObj.light.color = colour;			
		
		StartCoroutine(Timer());	
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		// Once a Timer has reached its end, the next Timer starts.
		if (isOnTimeEnabled)
		{
			StartCoroutine(Timer());
		}
		
		// SmoothStep clamps t to 0..1, so when dt*multiplier reaches 1 the value jumps straight to
		// the target.
		_intensity = Mathf.SmoothStep(_intensity,_intensityTarget,Time.deltaTime*flickerMultiplier);
		_range = Mathf.SmoothStep(_range,_rangeTarget,Time.deltaTime*rangeMultiplier);
		 
		myObj.light.intensity = _intensity;
		myObj.light.range = _range;
		
		
		colour = Color.Lerp(colour,_colorTarget,Time.deltaTime*colourMultiplier);
		myObj.light.color = colour;

	}
	
	//our main timer to control flicker duration
	IEnumerator Timer ()
	{
		// Picks three sets of targets, minAndMaxOffTime seconds apart.
		isOffTimeEnabled = isOnTimeEnabled = false; 
		
		//alternate between these two for create a natural alternating flicker
		_intensityTarget = Random.Range(minIntensity,maxIntensity);
		_rangeTarget = Random.Range(minRange,maxRange);
		
		_colorTarget = Color.Lerp(startColour,endColour,Random.value);

	
		//reset time step gap
		yield return new WaitForSeconds (minAndMaxOffTime);
		isOffTimeEnabled = true;
		_intensityTarget = Random.Range(minIntensity,maxIntensity);
		_rangeTarget = Random.Range(minRange,maxRange);
		
		_colorTarget = Color.Lerp(startColour,endColour,Random.value);
		
		//wait to turn on again
		yield return new WaitForSeconds (minAndMaxOffTime);
	
		isOnTimeEnabled = true; 
		_intensityTarget = Random.Range(minIntensity,maxIntensity);
		_rangeTarget = Random.Range(minRange,maxRange);
		
		_colorTarget = Color.Lerp(startColour,endColour,Random.value);
		
		yield return null;
	}
}
