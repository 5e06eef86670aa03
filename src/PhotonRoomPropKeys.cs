/// <summary>
/// Keys of the Photon room properties. EVENT_RASTER_CHANGED is the room's level area, the "h" that
/// GameManager writes in GetNewLevelArea and reads in GetSpawnPoint.
/// </summary>
public static class PhotonRoomPropKeys
{
	public const string EVENT_RASTER_CHANGED = "h";
}
