/*
 * Holds numLevels, a static level count of 5.
 */
using UnityEngine;

public class GameInfo : MonoBehaviour
{
	public static int numLevels = 5;
}
