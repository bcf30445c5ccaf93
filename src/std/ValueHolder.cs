/*
 * An empty native-layout value type whose CopyAssign does nothing, leaving both the target and the
 * source untouched.
 */
using System.Runtime.CompilerServices;
using Microsoft.VisualC;

namespace std
{
	[MiscellaneousBits(64)]
	[NativeCppClass]
	[DebugInfoInPDB]
	internal struct ValueHolder
	{
		[SpecialName]
		public unsafe static void CopyAssign(ValueHolder* target, ValueHolder* source)
		{
		}
	}
}
