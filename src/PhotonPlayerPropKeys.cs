/// <summary>
/// Keys of the Photon player properties the events publish. One key per meaning: a player's event
/// score, events won, readiness for the next event, skip request, team, and a late joiner's request
/// for the running event's state.
/// </summary>
public static class PhotonPlayerPropKeys
{
	public const string EVENT_SCORE = "kill";
	public const string EVENT_WIN = "dmg";
	public const string EVENT_READY_TO_START = "er";
	public const string SKIP_EVENT = "sk";
	public const string TEAM = "skin";
	public const string START_REQUEST = "sr";
}
