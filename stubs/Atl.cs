// Stand-in for ATL (atlsimpstr.h, atltime.h): the CString (ATL.ManagedString over ATL.StringRefHeader), the
// buffer handles, CTime, CTimeSpan and AtlThrow.
// A CString points at the characters of a native block that holds the length and the capacity in front of
// them and a terminating 0; an empty one points at one shared empty block.
// A small working replacement written from its callers in src/; not Microsoft's code.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;
using Microsoft.VisualC;

namespace ATL
{
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringRefHeader
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ByteBufferHandle
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct CharBufferHandle
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct CTime
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct CTimeSpan
	{
		private long data;
	}
}

internal partial class Module1
{
	private static readonly unsafe char* atlEmptyString = AllocateStringData(0);

	// a block of length 0 and room for capacity characters and the terminator; returns its characters
	private static unsafe char* AllocateStringData(int capacity)
	{
		int* block = (int*)@new((ulong)(8 + (capacity + 1) * 2));
		block[0] = 0;
		block[1] = capacity;
		*(char*)(block + 2) = '\0';
		return (char*)(block + 2);
	}

	private static unsafe void FreeStringData(char* chars)
	{
		if (chars != atlEmptyString)
		{
			delete((int*)chars - 2);
		}
	}

	internal static unsafe void SetStringText(ManagedString* self, char* text, int length)
	{
		char* buffer = bbgb((StringRefHeader*)self, length);
		Buffer.MemoryCopy(text, buffer, length * 2L, length * 2L);
		bbgd((StringRefHeader*)self, length);
	}

	internal static unsafe void SetStringText(ManagedString* self, string text)
	{
		fixed (char* chars = text)
		{
			SetStringText(self, chars, text.Length);
		}
	}

	internal static unsafe void bbff(ManagedString* self)
	{
		*(char**)self = atlEmptyString;
	}

	internal static unsafe void bbff(ManagedString* target, ManagedString* source)
	{
		bbff(target);
		SetStringText(target, bbfd((StringRefHeader*)source), bbfe((StringRefHeader*)source));
	}

	internal static unsafe void bbfg(ManagedString* self)
	{
		FreeStringData(*(char**)self);
	}

	internal static unsafe bool bbgc(StringRefHeader* self)
	{
		return bbfe(self) == 0;
	}

	internal static unsafe int bbfe(StringRefHeader* self)
	{
		return ((int*)*(char**)self)[-2];
	}

	internal static unsafe char* bbfd(StringRefHeader* self)
	{
		return *(char**)self;
	}

	internal static unsafe void bbhz(StringRefHeader* self)
	{
		FreeStringData(*(char**)self);
		bbff((ManagedString*)self);
	}

	internal static unsafe int bbjb(ManagedString* self, char* psz)
	{
		return string.CompareOrdinal(new string(bbfd((StringRefHeader*)self)), new string(psz));
	}

	internal static unsafe char* bbgb(StringRefHeader* self, int n)
	{
		char* chars = *(char**)self;
		int* header = (int*)chars - 2;
		if (n > header[1])
		{
			char* grown = AllocateStringData(n);
			Buffer.MemoryCopy(chars, grown, n * 2L, (header[0] + 1) * 2L);
			((int*)grown)[-2] = header[0];
			FreeStringData(chars);
			*(char**)self = grown;
			chars = grown;
		}
		return chars;
	}

	internal static unsafe void bbgd(StringRefHeader* self, int n)
	{
		char* chars = *(char**)self;
		if (n == -1)
		{
			n = new string(chars).Length;
		}
		((int*)chars)[-2] = n;
		chars[n] = '\0';
	}

	internal static unsafe ManagedString* bbge(ManagedString* self, sbyte* psz)
	{
		SetStringText(self, new string(psz));
		return self;
	}

	internal static void ajqd(int hr)
	{
		if (hr == -2147024882)
		{
			throw new OutOfMemoryException();
		}
		throw new COMException(null, hr);
	}
}
