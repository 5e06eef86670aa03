/*
 * Tracks which on-screen HUD buttons are touched and sends each button object an "Active" message
 * to show it pressed or released. Start turns each button collider's world bounds into a screen
 * rectangle once, so later camera or button moves leave the rectangles stale. Update raises a
 * per-frame flag for every button under any touch, sends Active true on the first frame of contact
 * and Active false on the first frame without one.
 */
using UnityEngine;

public class MobileGUI : MonoBehaviour {
	
	public static MobileGUI instance;
	
	public Camera cam;
	public GameObject hornButton;
	
	// hide hud buttons
	public GameObject hideHUDButton;
	
	// camera buttons
	public GameObject changeCamButton;
	public GameObject resetCamButton;
	public GameObject lookBackButton;
	
	public GameObject extraButton;
		
	/// <summary>
	/// Static, so every instance shares them; zero-size until Start fills them, so no touch matches
	/// before then.
	/// </summary>
	static Rect rectHorn = new Rect(0,0,0,0);
	static Rect rectHide = new Rect(0,0,0,0);
	static Rect rectChangeCam = new Rect(0,0,0,0);
	static Rect rectResetCam = new Rect(0,0,0,0);
	static Rect rectLookBack = new Rect(0,0,0,0);
	static Rect rectExtra = new Rect(0,0,0,0);
	
	void Awake ()
	{
		instance = this;
	}

	void Start () 
	{
		rectHide = BoundsToScreenRect(cam, hideHUDButton.collider.bounds);
		rectChangeCam = BoundsToScreenRect(cam, changeCamButton.collider.bounds);
		rectResetCam = BoundsToScreenRect(cam, resetCamButton.collider.bounds);
		rectLookBack = BoundsToScreenRect(cam, lookBackButton.collider.bounds);
		
		rectExtra = BoundsToScreenRect(cam, extraButton.collider.bounds);
		rectHorn = BoundsToScreenRect(cam, hornButton.collider.bounds);
		
		// Disabling here also runs OnDisable, whose reset is skipped off mobile.
		if (!GameUtils.IsMobile())
		{
			enabled = false;
		}
	}
	public void OnDisable()
	{
		if( GameUtils.IsMobile() )
		{
			hideState = false;
			changeCamState = false;
			resetCamState = false;
			lookBackState = false;
			extraState = false;
			hornState = false;
			
			hideHUDButton.SendMessage("Active",false);
			changeCamButton.SendMessage("Active",false);
			resetCamButton.SendMessage("Active",false);
			lookBackButton.SendMessage("Active",false);
			extraButton.SendMessage("Active",false);
	
			hornButton.SendMessage("Active",false);
		}
	}
	
	/// <summary>
	/// Pressed state as of the previous Update; compared with the per-frame Force flags to detect
	/// press and release edges.
	/// </summary>
	bool hideState = false;
	bool changeCamState = false;
	bool resetCamState = false;
	bool lookBackState = false;
	bool extraState = false;
	bool hornState = false;
	void Update ()
	{
		// Any touch inside a button sets its flag, so several fingers on one button count once.
		bool hideStateForce = false;
		bool changeCamStateForce = false;
		bool resetCamStateForce = false;
		bool lookBackStateForce = false;
		bool extraStateForce = false;
		bool hornStateForce = false;
		
		for (int i = 0; i < Input.touches.Length; i++)
		{
			Touch touch = Input.touches[i];
			
			if (PositionInsideRect(touch.position,rectHide))
			{
				hideStateForce = true;
				
				if (!hideState)
				{
					// hide was pressed
					hideState = true;
					hideHUDButton.SendMessage("Active",true);
				}
			}
			if (PositionInsideRect(touch.position,rectChangeCam))
			{
				changeCamStateForce = true;
				
				if (!changeCamState)
				{
					// change was pressed
					changeCamState = true;
					changeCamButton.SendMessage("Active",true);
				}
			}
			if (PositionInsideRect(touch.position,rectResetCam))
			{
				resetCamStateForce = true;
				
				if (!resetCamState)
				{
					// reset was pressed
					resetCamState = true;
					resetCamButton.SendMessage("Active",true);
				}
			}
			if (PositionInsideRect(touch.position,rectLookBack))
			{
				lookBackStateForce = true;
				
				if (!lookBackState)
				{
					// lookBack was pressed
					lookBackState = true;
					lookBackButton.SendMessage("Active",true);
				}
			}
			if (PositionInsideRect(touch.position,rectExtra))
			{
				extraStateForce = true;
				
				if (!extraState)
				{
					extraState = true;
					extraButton.SendMessage("Active",true);
				}
			}
			if (PositionInsideRect(touch.position,rectHorn))
			{
				hornStateForce = true;
				
				if (!hornState)
				{
					// horn was pressed
					hornState = true;
					hornButton.SendMessage("Active",true);
				}
			}
		}
		
		// Releases run only after every touch is checked, so a button stays pressed while any
		// finger remains on it.
		if (hideState && !hideStateForce)
		{
			hideState = false;
			hideHUDButton.SendMessage("Active",false);
		}
		if (changeCamState && !changeCamStateForce)
		{
			changeCamState = false;
			changeCamButton.SendMessage("Active",false);
		}
		if (resetCamState && !resetCamStateForce)
		{
			resetCamState = false;
			resetCamButton.SendMessage("Active",false);
		}
		if (lookBackState && !lookBackStateForce)
		{
			lookBackState = false;
			lookBackButton.SendMessage("Active",false);
		}
		if (extraState && !extraStateForce)
		{
			extraState = false;
			extraButton.SendMessage("Active",false);
		}
		if (hornState && !hornStateForce)
		{
			hornState = false;
			hornButton.SendMessage("Active",false);
		}
	}

	/// <summary>
	/// Projects two opposite corners of the bounds box to screen points and spans a rectangle
	/// between them. Example: corners landing at (100,50) and (180,90) give Rect(100,50,80,40). If
	/// the projection swaps the corners, width or height turns negative and PositionInsideRect
	/// never matches.
	/// </summary>
	static Rect  BoundsToScreenRect ( Camera cam, Bounds bounds)
	{
		// Get mesh origin and farthest extent (this works best with simple convex meshes)
		Vector3 vertex1 = bounds.center + bounds.extents;
		Vector3 vertex2 = bounds.center - bounds.extents;
 
		// Convert world position to screen
		vertex1 = cam.WorldToScreenPoint (vertex1);
		vertex2 = cam.WorldToScreenPoint (vertex2);
		return new Rect(vertex2.x , vertex2.y, vertex1.x - vertex2.x, vertex1.y - vertex2.y);
	}
	
	/// <summary>
	/// Strict comparisons: a touch exactly on an edge counts as outside. The z component is
	/// ignored.
	/// </summary>
	bool PositionInsideRect(Vector3 pos,Rect rec)
	{
		return pos.x > rec.xMin && pos.x < rec.xMax && pos.y > rec.yMin && pos.y < rec.yMax;
	}
	
	/// <summary>
	/// Needs GameManager.A and its player to exist, and the player to carry a VehicleSound.
	/// </summary>
	void OnPress_HornButton()
	{
		if (GameManager.A && GameManager.A.GetPlayer())
		{
			GameManager.A.GetPlayer().GetComponent<VehicleSound>().DoHorn();
		}
	}
}
