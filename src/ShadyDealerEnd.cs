/*
 * Finish marker for the dealer race. Its Flag child turns blue, and whichever enters the trigger
 * first, the player or the car tagged ShadyDealer, ends the race as a win or a loss.
 */
using UnityEngine;

public class ShadyDealerEnd : MonoBehaviour
{
    private void Awake() 
    {
        Transform trans = transform.Find("Flag");
        trans.renderer.material.color = Color.blue;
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
        if(collider.gameObject == GameManager.A.GetPlayer())
        {
            ShadyDealerStart.A.RaceFinished(true);
        }
        else if(collider.gameObject.tag == "ShadyDealer")
        {
            ShadyDealerStart.A.RaceFinished(false);
        }

    }
}
