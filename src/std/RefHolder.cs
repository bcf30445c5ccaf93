/*
 * An empty native-layout value type whose CopyAssign has an empty body, so no bytes move between
 * target and source.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	[DebugInfoInPDB]
	[NativeCppClass]
	[MiscellaneousBits(64)]
	internal struct RefHolder
	{
		[SpecialName]
		public unsafe static void CopyAssign(RefHolder* target, RefHolder* source)
		{
		}
	}
}
