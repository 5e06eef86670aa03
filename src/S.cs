/// <summary>
/// The game's hex-encoded hidden strings. DR returns its argument unchanged as an opaque token; nothing is decoded.
/// </summary>
public static class S
{
	public static string DR(string s)
	{
		return s;
	}
}
