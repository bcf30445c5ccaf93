// Stand-in for the drive-mapping worker, which is not in this code: the manager's map holds each started
// drive under its first field, and a stopped drive's slot is null.
using ATL;

internal partial class Module1
{
	/// <summary>
	/// The slot key is the info's first string. Starting stores the info; stopping writes null but
	/// leaves the key in the map.
	/// </summary>
	internal static unsafe void RunMapDriveStep(MapDriveMgr* self, MapDriveInfo* info, int bStart, uint step)
	{
		*StringMapGetSlot((CMapStringToPtr*)self, GetString((CSimpleStringT*)info)) = (bStart != 0) ? info : null;
	}
}
