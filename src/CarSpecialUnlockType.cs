/// <summary>
/// How a car that cannot be bought normally is unlocked.
/// </summary>
public enum CarSpecialUnlockType
{
	none,
	socialmedia,
	shadydealer
}
