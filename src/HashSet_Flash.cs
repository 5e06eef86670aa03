using System.Collections.Generic;

/// <summary>
/// HashSet subclass used by the Flash build.
/// </summary>
public class HashSet_Flash<T> : HashSet<T>
{
}
