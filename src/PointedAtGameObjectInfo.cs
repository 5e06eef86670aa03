/*
 * On each GUI pass, if InputToEvent.goPointedAt has a PhotonView, this draws the view's IDs and an
 * ownership label beside the mouse. The GUI y is flipped from Input.mousePosition using
 * Screen.height.
 */
using UnityEngine;

[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour 
{
	void OnGUI()
	{
	    if (InputToEvent.goPointedAt != null)
	    {
	        PhotonView view = InputToEvent.goPointedAt.GetPhotonView();
	        if (view != null)
	        {
				Vector3 mousePos = Input.mousePosition;

				GUI.Label(new Rect(mousePos.x+5f,Screen.height - Input.mousePosition.y - 15f, 300f, 30f), string.Format(rd.fW(), new object[] {view.viewID, view.instantiationId,view.prefix, view.isSceneView ? rd.fw() : ( view.isMine ? rd.fX() : rd.fx())})); 
	        }
	    }
	}
}
