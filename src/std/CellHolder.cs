/*
 * An empty native-layout value type whose copy-assignment hook does nothing, so assignment copies
 * no data.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct CellHolder
	{
		[SpecialName]
		public unsafe static void CopyAssign(CellHolder* target, CellHolder* source)
		{
		}
	}
}
