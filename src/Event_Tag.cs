/*
 * Runs a tag mode over the renderers under the tag root; each one has a claim score and an owned
 * flag. OnObjectHit records hits with their times. When a combo ends, ComboEnded claims each hit
 * object whose stored score the combo meets, stores the combo score and sends the claimed indexes
 * to the others. Receivers apply the same rule and lose objects they owned. The score rises by one
 * for each object claimed and falls by one for each object lost. Hits older than 5 s are dropped
 * only while no scoring combo runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Event_Tag : BaseEvent
{
	int objectCount;
	List<Transform> tagObjects;
	/// <summary>
	/// objectScores and objectOwned are indexed like tagObjects.
	/// </summary>
	float[] objectScores;
	bool[] objectOwned;

	/// <summary>
	/// hitObjects and hitTimes are parallel lists: an object index and its last hit time.
	/// </summary>
	List<int> hitObjects = new List<int>();
	List<float> hitTimes = new List<float>();
	float hitTimeout = 5f;
	VehicleStunting stunting;

	public override void EventStart()
	{
		EventGUI.A.SetScoreTabText(Language.Get("EVENT_TAG_SCORE_TAB", "EventScore"));
		this.timeLeft = 180f;
		stunting = GameManager.A.GetPlayer().GetComponent<VehicleStunting>();
		SetupSingleplayer(6, 2, Language.Get("RACE", "EventGoal"));
		ResetStats();
	}

	void ResetStats()
	{
		// The order of renderers found here gives the indexes that ObjectsClaimed sends and
		// receives.
		Renderer[] allRenderers = EventManager.A.tagObjectsRoot.GetComponentsInChildren<Renderer>();
		objectCount = allRenderers.Length;
		tagObjects = new List<Transform>();
		objectScores = new float[objectCount];
		objectOwned = new bool[objectCount];
		for (int i = 0; i < objectCount; i++) {
			tagObjects.Add(allRenderers[i].transform);
			objectScores[i] = 0;
			objectOwned[i] = false;
		}
	}

	public override void EventUpdate()
	{
		// Expiry pauses while a combo with a nonzero multiplier runs, so hits early in a long
		// combo still count.
		if (stunting.currentCombo == null || stunting.currentCombo.stuntScoreMultiplier == 0) {
			// Iterating backward keeps RemoveAt from skipping entries.
			for (int i = hitObjects.Count - 1; i >= 0; i--) {
				if (Time.time > hitTimes[i] + hitTimeout) {
					hitObjects.RemoveAt(i);
					hitTimes.RemoveAt(i);
				}
			}
		}
		if (IsSingleplayer()) {
			EventGUI.A.SetEventText(Language.Get("EVENT_SCORE", "EventGoal") + " " + singleplayerGoal + "/" + Language.Get("EVENT_TAG_SCORE", "EventGoal") + " " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)this.timeLeft);
		} else {
			EventGUI.A.SetEventText(Language.Get("EVENT_TAG", "EventGoal") + " " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)this.timeLeft);
		}
		Achievements.instance.CheckAchievement(Achievement.TAGGED_25_OBJECTS, (score >= 25f));
	}

	public void ComboEnded(int comboScore)
	{
		if (comboScore == 0 || !enabled) {
			return;
		}

		List<int> claimedObjectIndexList = new List<int>();
		int numObjectsTagged = 0;
		int numObjectsLostByMe = 0;
		int numObjectsIgnoredByMe = 0;
		int avoidedScore = 0;
		foreach (int objectIndex in hitObjects) {
			// Ties claim. For example, an object at 800 is taken by a combo of 800 or 1200, but
			// not by one of 500, which counts as ignored and can set avoidedScore to 800.
			if (comboScore >= objectScores[objectIndex]) {  // Can claim
				claimedObjectIndexList.Add(objectIndex);
				SetColorOfObject(tagObjects[objectIndex], new Color(0.5f, 1f, 0f));
				if (objectOwned[objectIndex] == false) {
					objectOwned[objectIndex] = true;
					numObjectsTagged++;
					// Counts objects that already had a score, so they were taken over rather than
					// fresh.
					if (objectScores[objectIndex] > 0) {
						numObjectsLostByMe++;
					}
				}
				// Re-claiming an owned object only raises its stored score, not the player's
				// score.
				objectScores[objectIndex] = comboScore;
			} else {
				if (objectOwned[objectIndex] == false) {
					numObjectsIgnoredByMe++;
					if (objectScores[objectIndex] > avoidedScore) {
						avoidedScore = (int)objectScores[objectIndex];
					}
				}
			}
		}
		// Every recorded hit is used up by a combo, claimed or not.
		hitObjects.Clear();
		hitTimes.Clear();

		if (numObjectsTagged > 0) {
			score += numObjectsTagged;
			string feedback = Language.Get("EVENT_TAG_FEEDBACK_YOU", "EventFeedback") + " " + numObjectsTagged + " " + Language.Get("EVENT_TAG_FEEDBACK_TAGGED", "EventFeedback");
			if (numObjectsLostByMe > 0) {
				feedback += ", " + numObjectsLostByMe + " " + Language.Get("EVENT_TAG_FEEDBACK_TAKEN", "EventFeedback") + " <color='#FF0000'>!</color>";
			}
			EventGUI.A.ShowFeedback(feedback, new Color(0.5f, 1f, 0f), 3f);
			AudioManager.A.PlaySound("Event_Tag2");

			int[] propsList = claimedObjectIndexList.ToArray();
			if (PhotonNetwork.connected) {
				// Only claimed indexes are sent, with the combo score that receivers compare
				// against.
				photonView.RPC("ObjectsClaimed", PhotonTargets.Others, comboScore, propsList);
			}
		} else {
			if (numObjectsIgnoredByMe > 0) {
				EventGUI.A.ShowFeedback(Language.Get("EVENT_TAG_FEEDBACK_WASTE", "EventFeedback") + " " + avoidedScore.ToString("0") + " " + Language.Get("EVENT_TAG_FEEDBACK_WASTE2", "EventFeedback"), new Color(0.95f, 0.1f, 0.1f), 4.5f);
			}
		}
	}

	[RPC]
	void ObjectsClaimed(int newScore, int[] propsList, PhotonMessageInfo info)
	{
		int objectsLost = 0;
		foreach (int objectIndex in propsList) {
			// Received indexes outside the arrays are skipped.
			if (objectIndex < 0 || objectIndex >= objectScores.Length || objectIndex >= tagObjects.Count) {
				continue;
			}
			if (newScore >= objectScores[objectIndex]) {
				// After the event ends, scores are still tracked but objects aren't recolored.
				if (enabled) {
					SetColorOfObject(tagObjects[objectIndex], new Color(0.95f, 0.1f, 0.1f));
				}
				objectScores[objectIndex] = newScore;
				if (objectOwned[objectIndex]) {
					objectOwned[objectIndex] = false;
					objectsLost++;
				}
			}
		}
		if (objectsLost > 0) {
			// Score drops only by the objects this client owned.
			score -= objectsLost;
			EventGUI.A.ShowFeedback(GameManager.A.GetName(info.sender) + " " + Language.Get("EVENT_TAG_FEEDBACK_OTHER", "EventFeedback") + " " + objectsLost + " " + Language.Get("EVENT_TAG_FEEDBACK_TAKEN2", "EventFeedback"), new Color(0.95f, 0.1f, 0.1f), 3f);
			AudioManager.A.PlaySound("Event_Tag");
		}
	}

	public override void EventEnd(PhotonPlayer winner)
	{
		if (GameUtils.IsMobile()) {
			PlatformQualitySettings.SetMobileShader();
		}
		CheckSPWin((int)score);
		if (stunting != null) {
			stunting.EndCombo();
		} else {
			Debug.LogError("No vs?");
		}
		EventGUI.A.SetEventText(Language.Get("EVENT_VICTORY", "EventGoal"));
		EventGUI.A.SetEventAnnouncement(Language.Get("EVENT_STUNT_VICTORY", "EventAnnouncer") + " " + score, -1f);
		foreach (Transform allObject in tagObjects) {
			SetColorOfObject(allObject, Color.white);
		}
		if (EventManager.A.myRank == 1 && (!IsSingleplayer () || WonSingleplayer ())) {
			AudioManager.A.PlaySound("mpSingleplayerWon");
		} else {
			AudioManager.A.PlaySound("Singleplayer_Failed");
		}
	}

	public void SetColorOfObject(Transform objectToColorize, Color color)
	{
		// The shader is set on the shared material, then the color is set on each of the
		// renderer's materials.
		objectToColorize.renderer.sharedMaterial.shader = Shader.Find (Shaders.DIFFUSE);
		foreach (Material objectMat in objectToColorize.renderer.materials) {
			objectMat.color = color;
		}
	}

	void OnObjectHit(Transform newObjectHit)
	{
		// Terrain hits are ignored.
		if (newObjectHit.GetComponent<TerrainCollider>()) {
			return;  // Ignore
		}
		int index = tagObjects.IndexOf(newObjectHit);
		if (index != -1) {
			int idx = hitObjects.IndexOf(index);
			// A repeated hit refreshes its time instead of adding a second entry.
			if (idx == -1) {
				hitObjects.Add (index);
				hitTimes.Add (Time.time);
			} else {
				hitTimes[idx] = Time.time;
			}
		}
	}

	public override int GetPlayerReward()
	{
		// Pays 1000 for each full 5 objects. For example, 12 gives 2000.
		int MP = ((int)score) / 5;
		return MP * 1000;
	}
}
