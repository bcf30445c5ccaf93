/*
 * An opaque 40-byte native value. Copying is delegated to Module1.ConstructMapDriveData and
 * releasing to Module1.DestroyMapDriveData, so pair each CopyFrom with a later Release.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct MapDriveData
{
	private long data;

	[SpecialName]
	public unsafe static void CopyFrom(MapDriveData* target, MapDriveData* source)
	{
		Module1.ConstructMapDriveData(target, source);
	}

	[SpecialName]
	public unsafe static void Release(MapDriveData* value)
	{
		Module1.DestroyMapDriveData(value);
	}
}
