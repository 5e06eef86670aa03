/*
 * An IGALogger whose every method does nothing, discarding all log calls.
 */
using System.Runtime.CompilerServices;

public class GAEmptyLogger : IGALogger
{
	public void log(string data)
	{
	}
	public void logStartRequest(string url)
	{
	}
	public void logSuccessfulRequest(string url)
	{
	}
	public void logFailedRequest(string url, string error)
	{
	}
}
