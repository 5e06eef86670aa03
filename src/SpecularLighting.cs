/*
 * Every frame, in the editor too, writes the spotlight's forward direction into a vector property
 * on the WaterBase shared material. Every object using that material sees the change.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(WaterBase))]
public class SpecularLighting : MonoBehaviour 
{
	public Transform spotLight;
	private WaterBase waterBase;

	
	public void Start () 
	{
		waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));	
	}


	public void Update () 
	{
		// Fetches the component again when the cached reference is missing, then uses it.
		if (!waterBase)
		{
			waterBase = (WaterBase)gameObject.GetComponent(typeof(WaterBase));

		}

		if (spotLight && waterBase.sharedMaterial)
		{			
			waterBase.sharedMaterial.SetVector(rd.bp(), spotLight.transform.forward);
		}
	}
}
