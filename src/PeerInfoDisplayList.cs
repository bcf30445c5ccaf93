/*
 * A 360-byte opaque native value with a nested 16-byte ColumnSpec. Copying a ColumnSpec is
 * delegated to Module1.ConstructColumnSpec and releasing it to Module1.DestroyColumnSpec, so pair
 * each CopyFrom with a Release.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[StructLayout(LayoutKind.Sequential, Size = 360)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct PeerInfoDisplayList
{
	private long data;

	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[CLSCompliant(false)]
	[NativeCppClass]
	[MiscellaneousBits(65)]
	[DebugInfoInPDB]
	public struct ColumnSpec
	{
		private long data;

		[SpecialName]
		public unsafe static void CopyFrom(ColumnSpec* target, ColumnSpec* source)
		{
			Module1.ConstructColumnSpec(target, source);
		}

		[SpecialName]
		public unsafe static void Release(ColumnSpec* value)
		{
			Module1.DestroyColumnSpec(value);
		}
	}
}
