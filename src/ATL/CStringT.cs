/*
 * An opaque 8-byte native string value. Copying it goes through Module1.ConstructString and
 * releasing it goes through Module1.DestroyString, so each copy made needs a matching Release.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace ATL
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct CStringT
	{
		private long data;

		[SpecialName]
		public static unsafe void CopyFrom(CStringT* target, CStringT* source)
		{
			Module1.ConstructString(target, source);
		}

		[SpecialName]
		public static unsafe void Release(CStringT* value)
		{
			Module1.DestroyString(value);
		}
	}
}
