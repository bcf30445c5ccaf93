using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace ATL
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct ManagedString
	{
		private long data;

		[SpecialName]
		public static unsafe void CopyFrom(ManagedString* target, ManagedString* source)
		{
			Module1.bbff(target, source);
		}

		[SpecialName]
		public static unsafe void Release(ManagedString* value)
		{
			Module1.bbfg(value);
		}
	}
}
