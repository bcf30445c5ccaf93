/*
 * An empty native-layout value type; its copy-assignment hook copies nothing from source to
 * target.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	[NativeCppClass]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct SlotHolder
	{
		[SpecialName]
		public unsafe static void CopyAssign(SlotHolder* target, SlotHolder* source)
		{
		}
	}
}
