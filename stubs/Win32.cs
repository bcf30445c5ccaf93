// Stand-in for the Windows API calls of the module (user32, kernel32, advapi32): the quit message, system
// messages, code-page conversion, file attributes and the text test, done with .NET on this machine.
// A small working replacement written from its callers in src/; not Microsoft's code.
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.VisualC;

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct HBRUSH__
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct tagNMHDR
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct tagRASENTRYNAMEW
{
}

internal partial class Module1
{
	// the quit message posted to this thread's queue, which a message loop would read
	[ThreadStatic]
	internal static int? postedQuitCode;

	internal static void PostQuitMessage(int code)
	{
		postedQuitCode = code;
	}

	internal static unsafe uint FormatMessageW(uint flags, void* source, uint id, uint lang, char* buf, uint size, sbyte** args)
	{
		// only FORMAT_MESSAGE_FROM_SYSTEM is served, and lang and args are ignored; Windows also
		// formats from a string or a module
		if ((flags & 0x1000) == 0)
		{
			return 0u;
		}
		string text = new Win32Exception((int)id).Message;
		if (text.Length >= size)
		{
			return 0u;
		}
		return (uint)CopyText(text, buf);
	}

	internal static unsafe int WideCharToMultiByte(uint cp, uint flags, char* src, int srcLen, sbyte* dst, int dstLen, sbyte* defChar, int* usedDef)
	{
		if (srcLen == -1)
		{
			srcLen = new string(src).Length + 1;
		}
		if (dstLen == 0)
		{
			return Encoding.Default.GetByteCount(src, srcLen);
		}
		return Encoding.Default.GetBytes(src, srcLen, (byte*)dst, dstLen);
	}

	internal static unsafe uint GetFileAttributesW(char* fileName)
	{
		string path = new string(fileName);
		if (!File.Exists(path) && !Directory.Exists(path))
		{
			return uint.MaxValue;
		}
		return (uint)File.GetAttributes(path);
	}

	internal static unsafe int SetFileAttributesW(char* fileName, uint attributes)
	{
		if (GetFileAttributesW(fileName) == uint.MaxValue)
		{
			return 0;
		}
		File.SetAttributes(new string(fileName), (FileAttributes)attributes);
		return 1;
	}

	internal static unsafe int IsTextUnicode(void* buf, int len, int* result)
	{
		byte* bytes = (byte*)buf;
		if (len >= 2 && bytes[0] == 0xFF && bytes[1] == 0xFE)
		{
			return 1;
		}
		if (len < 2 || len % 2 != 0)
		{
			return 0;
		}
		int zeros = 0;
		for (int i = 1; i < len; i += 2)
		{
			if (bytes[i] == 0)
			{
				zeros++;
			}
		}
		return (zeros * 4 > len) ? 1 : 0;
	}
}
