using UnityEngine;

/// <summary>
/// Tank battle, the only event in tank mode. Fields as the scoreboards read them: ajs tanks per side
/// at the start and a the player's side's tanks left (GameGUI's bars); g the cash held when the
/// battle started, c D d E e the team lines and G F f the stars, boss and score lines of EventGUI's
/// tank scoreboard.
/// </summary>
public class Event_TankBattle : BaseEvent
{
	public float ajs = 5f;
	public int a = 5;
	public int g;
	public int c;
	public int D;
	public int d;
	public int E;
	public int e;
	public int G;
	public int F;
	public int f;

	public override void EventStart()
	{
		timeLeft = 180f;
		scoreSent = false;
		g = PlayerManager.A.GetCash();
	}

	public override void EventUpdate()
	{
		f = (int)score;
		EventGUI.A.SetEventText(Language.Get("EVENT_TANK_BATTLE_MODE") + " " + Language.Get("EVENT_TIMELEFT", "EventGoal") + "<br>", (int)timeLeft);
	}

	public override int GetPlayerReward()
	{
		return (int)score * 100;
	}
}
