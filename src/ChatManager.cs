/// <summary>
/// Chat names. AI players carry AIName in front of their names; GameManager strips it again when it
/// caches names on standalone builds.
/// </summary>
public class ChatManager
{
	public const string AIName = "ai),:";
}
