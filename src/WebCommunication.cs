/// <summary>
/// The web build's backend. ApiURL is the address its API calls go to; empty when the build has none.
/// </summary>
public static class WebCommunication
{
	public static string ApiURL = string.Empty;
}
