using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>
/// Tank battle, the only event in tank mode: the players' tanks against the AI tanks, tanksPerSide tanks a side.
/// A shot's explosion (VehicleGraphics.TriggerExplosion) damages the tanks it reaches; a tank whose hit
/// points run out is lost to its side and respawns, its shooter gets the kill and the others who damaged
/// it an assist. The counts are the player properties the scoreboards read: "kill" and "dmg" (float),
/// "asistkill" and "death" (int), and rd.IG() the AI side's tanks left (float). The battle ends when a
/// side has no tanks left or the time is up; the tank scoreboard then shows the battle level rising with
/// the reward. Fields: playerTanksLeft the players' side's tanks left (GameGUI's bars); cashAtStart the cash
/// held when the battle started; each ...Line field the value on that line of the tank scoreboard.
/// </summary>
public class Event_TankBattle : BaseEvent
{
	public float tanksPerSide = 5f;
	public int playerTanksLeft = 5;
	public int cashAtStart;
	public int thorLine;
	public int lokiLine;
	public int bossLine;
	public int frostviteLine;
	public int boss2Line;
	public int starsLine;
	public int bossKilledLine;
	public int scoreLine;
	public float hitPoints = 100f;

	int aiTanksLeft;
	Dictionary<GameObject, float> damageTaken = new Dictionary<GameObject, float>();
	Dictionary<GameObject, List<PhotonPlayer>> attackers = new Dictionary<GameObject, List<PhotonPlayer>>();

	// The scoreboards read the counts in the same frame the event is added, before Start. The AI tanks
	// publish their own score every frame, so theirs start at zero too.
	void Awake()
	{
		playerTanksLeft = aiTanksLeft = (int)tanksPerSide;
		foreach (GameObject tank in GameManager.A.GetAllPlayers())
		{
			Hashtable props = new Hashtable();
			props["kill"] = 0f;
			props["dmg"] = 0f;
			props["asistkill"] = 0;
			props["death"] = 0;
			props[rd.IG()] = tanksPerSide;
			PlayerOf(tank).SetCustomProperties(props);
			AIPlayer ai = tank.GetComponent<AIPlayer>();
			if (ai)
				ai.score = ai.kills = ai.deaths = 0;
		}
	}

	public override void EventStart()
	{
		timeLeft = 180f;
		scoreSent = false;
		cashAtStart = PlayerManager.A.GetCash();
		EventGUI.A.battleLevel = PlayerManager.A.GetPlayerBattleLevelFloat();
		EventGUI.A.EnableTankBattleScoreboard(false);
	}

	public override void EventUpdate()
	{
		scoreLine = (int)score;
		EventGUI.A.SetEventText(Language.Get("EVENT_TANK_BATTLE_MODE") + " " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)timeLeft);
	}

	/// <summary>
	/// A shot of shooter's tank hit victim's tank.
	/// </summary>
	public void TankHit(GameObject shooter, GameObject victim, float damage)
	{
		if (!enabled)
			return;
		PhotonPlayer by = PlayerOf(shooter);
		Count(by, "dmg", damage);
		if (!attackers.ContainsKey(victim))
		{
			attackers[victim] = new List<PhotonPlayer>();
			damageTaken[victim] = 0f;
		}
		if (!attackers[victim].Contains(by))
			attackers[victim].Add(by);
		damageTaken[victim] += damage;
		if (damageTaken[victim] < hitPoints)
			return;

		foreach (PhotonPlayer helper in attackers[victim])
		{
			if (helper != by)
				Count(helper, "asistkill", 1);
			if (helper == PhotonNetwork.player && helper != by)
				PlayerManager.A.tankAssists++;
		}
		attackers.Remove(victim);
		Count(by, "kill", 1f);
		Count(PlayerOf(victim), "death", 1);

		AIPlayer ai = shooter.GetComponent<AIPlayer>();
		if (ai)
		{
			ai.kills++;
			ai.score++;
		}
		else if (by == PhotonNetwork.player)
		{
			score++;
			PlayerManager.A.tankKills++;
		}
		ai = victim.GetComponent<AIPlayer>();
		if (ai)
		{
			ai.deaths++;
			aiTanksLeft--;
			foreach (GameObject tank in GameManager.A.GetAllPlayers())
			{
				Hashtable props = new Hashtable();
				props[rd.IG()] = (float)aiTanksLeft;
				PlayerOf(tank).SetCustomProperties(props);
			}
		}
		else
		{
			playerTanksLeft--;
			if (PlayerOf(victim) == PhotonNetwork.player)
				PlayerManager.A.tankDeaths++;
		}
		GameManager.A.Rerespawnvehicle(victim);

		if (playerTanksLeft <= 0 || aiTanksLeft <= 0)
			timeLeft = 0f;
	}

	public override void EventEnd(PhotonPlayer winner)
	{
		PlayerManager.A.experience += GetPlayerReward();
		EventGUI.A.newBattleLevel = PlayerManager.A.GetPlayerBattleLevelFloat();
		EventGUI.A.EnableTankBattleScoreboard(true);
	}

	public override int GetPlayerReward()
	{
		return (int)score * 100;
	}

	static PhotonPlayer PlayerOf(GameObject tank)
	{
		AIPlayer ai = tank.GetComponent<AIPlayer>();
		if (ai)
			return ai.AIPlayerRef;
		PhotonView view = tank.GetComponent<PhotonView>();
		return view.isMine || view.owner == null ? PhotonNetwork.player : view.owner;
	}

	static void Count(PhotonPlayer player, string key, int add)
	{
		Hashtable props = new Hashtable();
		props[key] = (int)(player.customProperties[key] ?? 0) + add;
		player.SetCustomProperties(props);
	}

	static void Count(PhotonPlayer player, string key, float add)
	{
		Hashtable props = new Hashtable();
		props[key] = (float)(player.customProperties[key] ?? 0f) + add;
		player.SetCustomProperties(props);
	}
}
