// Stand-in for ATL (atlsimpstr.h, atltime.h): the CString (ATL.CStringT over ATL.CSimpleStringT), the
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
	internal struct CSimpleStringT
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

	internal static unsafe void SetStringText(CStringT* self, char* text, int length)
	{
		char* buffer = GetStringBuffer((CSimpleStringT*)self, length);
		Buffer.MemoryCopy(text, buffer, length * 2L, length * 2L);
		ReleaseStringBuffer((CSimpleStringT*)self, length);
	}

	internal static unsafe void SetStringText(CStringT* self, string text)
	{
		fixed (char* chars = text)
		{
			SetStringText(self, chars, text.Length);
		}
	}

	internal static unsafe void ConstructString(CStringT* self)
	{
		*(char**)self = atlEmptyString;
	}

	/// <summary>
	/// The characters are copied into a new block of the target's own; ATL's copy constructor
	/// instead shares the source's block and raises its reference count.
	/// </summary>
	internal static unsafe void ConstructString(CStringT* target, CStringT* source)
	{
		ConstructString(target);
		SetStringText(target, GetString((CSimpleStringT*)source), GetStringLength((CSimpleStringT*)source));
	}

	internal static unsafe void DestroyString(CStringT* self)
	{
		FreeStringData(*(char**)self);
	}

	internal static unsafe bool IsStringEmpty(CSimpleStringT* self)
	{
		return GetStringLength(self) == 0;
	}

	internal static unsafe int GetStringLength(CSimpleStringT* self)
	{
		return ((int*)*(char**)self)[-2];
	}

	internal static unsafe char* GetString(CSimpleStringT* self)
	{
		return *(char**)self;
	}

	internal static unsafe void EmptyString(CSimpleStringT* self)
	{
		FreeStringData(*(char**)self);
		ConstructString((CStringT*)self);
	}

	internal static unsafe int CompareString(CStringT* self, char* psz)
	{
		return string.CompareOrdinal(new string(GetString((CSimpleStringT*)self)), new string(psz));
	}

	internal static unsafe char* GetStringBuffer(CSimpleStringT* self, int n)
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

	internal static unsafe void ReleaseStringBuffer(CSimpleStringT* self, int n)
	{
		char* chars = *(char**)self;
		if (n == -1)
		{
			n = new string(chars).Length;
		}
		((int*)chars)[-2] = n;
		chars[n] = '\0';
	}

	internal static unsafe CStringT* AssignAnsiString(CStringT* self, sbyte* psz)
	{
		SetStringText(self, new string(psz));
		return self;
	}

	/// <summary>
	/// ATL throws a CAtlException carrying hr here, and MFC builds throw MFC exceptions. This stub
	/// throws a .NET OutOfMemoryException for the one code it checks and a COMException with hr for
	/// the rest.
	/// </summary>
	internal static void AtlThrow(int hr)
	{
		if (hr == -2147024882)
		{
			throw new OutOfMemoryException();
		}
		throw new COMException(null, hr);
	}
}
