/// <summary>
/// Holds a friend's name, online state and room; IsInRoom needs both online and a non-empty room,
/// and ToString reports that state.
/// </summary>
public class FriendInfo
{
	public string Name
	{
		get;
		protected internal set;
	}
	public bool IsOnline
	{
		get;
		protected internal set;
	}
	public string Room
	{
		get;
		protected internal set;
	}
	public bool IsInRoom
	{
		get
		{
			return IsOnline && !string.IsNullOrEmpty(Room);
		}
	}
	public override string ToString()
	{
		return string.Format("{0}\t is {1}", Name, (!IsOnline) ? "offline" : ((!IsInRoom) ? "on master" : "playing"));
	}
}
