/*
 * Keeps a UILabel placed over a target Transform in GUI coordinates, fading and shrinking it as
 * the distance from the main camera grows. SetTarget assigns the target and player and runs the
 * placement at once, and each FixedUpdate repeats it. Once the target is gone, the label's object
 * destroys itself.
 */
using UnityEngine;

public class PlayerNameTextFollow : MonoBehaviour
{
    Camera cam;

    public Transform TargetTransform;

    public Vector3 TextOffset = Vector3.zero;
    public Vector3 PositionOffset = Vector3.zero;

    public float fontSize = 30.0f;

    bool skipFirstUpdate = true;

    UILabel labelComponent;

    PhotonPlayer myPhotonPlayer;

    bool showPlayerNames = false;

    // Use this for initialization
    void Awake()
    {
        cam = Camera.main;
        labelComponent = GetComponent<UILabel>();
    }

    void FixedUpdate()
    {
        if (TargetTransform == null)
        {
            Destroy(gameObject);
            return;
        }


        if (GameUtils.IsMobile())
        {
            if (skipFirstUpdate)
            {
                // On mobile, the first placement is skipped once; the flag then stays false.
                skipFirstUpdate = !skipFirstUpdate;
                return;
            }
        }
        if (myPhotonPlayer != null)
        {

            // The prefixed form is used only while myPhotonPlayer is EventManager.A.eventPlayer.
            // showPlayerNames records which form is shown, so the text is set only when that
            // changes.
            if (showPlayerNames == false && myPhotonPlayer == EventManager.A.eventPlayer)
            {
                labelComponent.text = rd.Ip() + GameManager.A.GetName(myPhotonPlayer);
                showPlayerNames = true;
            }
            else if (showPlayerNames == true && EventManager.A.eventPlayer != myPhotonPlayer)
            {
                labelComponent.text = GameManager.A.GetName(myPhotonPlayer);
                showPlayerNames = false;
            }
        }

        Vector3 w2sPoint = TargetTransform.position + cam.transform.TransformDirection(TextOffset);
        Vector3 viewportPoint = cam.WorldToViewportPoint(w2sPoint);
        // A negative z means the point is behind the camera, so the label is hidden there.
        if (viewportPoint.z < 0)
        {
            labelComponent.enabled = false;
        }
        else
        {
            labelComponent.enabled = true;
        }
        transform.localPosition = new Vector3((viewportPoint.x * GUIUtils.GetGUIWidth()), (viewportPoint.y * GUIUtils.GUI_HEIGHT), 0) + PositionOffset;

        Vector3 diff = cam.transform.position - w2sPoint;
        // The label is fully opaque within 25 units and invisible beyond 750. At 387.5 units,
        // alpha is 0.5 and the scale is fontSize times 0.55, which is 16.5 at the default 30.
        labelComponent.alpha = Mathf.InverseLerp(750.0f, 25.0f, diff.magnitude);
        transform.localScale = Vector3.one * fontSize * Mathf.Lerp(0.1f, 1.0f, Mathf.InverseLerp(750.0f, 25.0f, diff.magnitude));
    }

    public void SetTarget(Transform newtransform, PhotonPlayer player)
    {
        TargetTransform = newtransform;
        myPhotonPlayer = player;
        // Calling FixedUpdate here places the label without waiting for the next physics step.
        FixedUpdate();
    }
}
