/*
 * Adds no members; all behavior comes from Displace, with WaterBase required.
 */
using UnityEngine;

[RequireComponent(typeof(WaterBase))]
[ExecuteInEditMode]
public class GerstnerDisplace : Displace
{
}
