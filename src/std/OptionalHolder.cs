/*
 * An empty native-layout value type; assigning through CopyAssign leaves the target unchanged
 * because the body is empty.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	[NativeCppClass]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct OptionalHolder
	{
		[SpecialName]
		public unsafe static void CopyAssign(OptionalHolder* target, OptionalHolder* source)
		{
		}
	}
}
