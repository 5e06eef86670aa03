/// <summary>
/// The axis a FakeHinge swings about.
/// </summary>
public enum HingeAxis
{
	X_Axis,
	Y_Axis,
	Z_Axis
}
