// Stand-in for MFC (afxcoll.h, afx.h, afxwin.h): the pointer list, the string-to-pointer map, the arrays,
// CObject and its runtime classes, CArchive, the message map types, and windows and threads with the state a
// window system would keep (there is none here).
// A small working replacement written from its callers in src/; not Microsoft's code. Memory is native.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;
using Microsoft.VisualC;

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct __POSITION
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CDataExchange
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CDC
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CEvent
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CSyncObject
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CException
{
}

// the CRuntimeClass* at 0, then the running flag (int) at 8
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CWinThread
{
	private long data;
}

// the show command (int) at 0, the count of messages passed on (int) at 4, the background brush at 8
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CWnd
{
	private long data;
}

// its CRuntimeClass* at 0
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CObject
{
	private long data;
}

// the class name (sbyte*) at 0, the object size (int) at 8, the base class at 16
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct CRuntimeClass
{
	private long data;
}

// head, tail, count; a node (a __POSITION) is next, prev, data
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct CPtrList
{
	private long data;
}

// first entry, count; an entry is next, CString key, value
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CMapStringToPtr
{
	private long data;
}

// data, size, capacity
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct CByteArray
{
	private long data;
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct CWordArray
{
	private long data;
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct CDWordArray
{
	private long data;
}

// the bytes written: data, length, capacity
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct CArchive
{
	private long data;
}

// the base map function at 0, the entries at 8
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct AFX_MSGMAP
{
	private long data;
}

// nMessage, nCode, nID, nLastID (uint), nSig (long) at 16, pfn at 24
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct AFX_MSGMAP_ENTRY
{
	private long data;
}

internal partial class Module1
{
	private static readonly unsafe CRuntimeClass* objectClass = NewRuntimeClass("CObject", sizeof(CObject), null);

	private static readonly unsafe CRuntimeClass* cmdTargetClass = NewRuntimeClass("CCmdTarget", sizeof(CObject), objectClass);

	private static readonly unsafe CRuntimeClass* winThreadClass = NewRuntimeClass("CWinThread", sizeof(CWinThread), cmdTargetClass);

	private static readonly unsafe CRuntimeClass* dialogClass = NewRuntimeClass("CDialog", sizeof(CWnd), cmdTargetClass);

	internal static unsafe CRuntimeClass* NewRuntimeClass(string name, int size, CRuntimeClass* baseClass)
	{
		void** runtimeClass = (void**)@new(24uL);
		runtimeClass[0] = Marshal.StringToHGlobalAnsi(name).ToPointer();
		runtimeClass[1] = (void*)size;
		runtimeClass[2] = baseClass;
		return (CRuntimeClass*)runtimeClass;
	}

	internal static unsafe CRuntimeClass* GetObjectRuntimeClass()
	{
		return objectClass;
	}

	internal static unsafe CRuntimeClass* GetCmdTargetRuntimeClass()
	{
		return cmdTargetClass;
	}

	internal static unsafe CRuntimeClass* GetWinThreadRuntimeClass()
	{
		return winThreadClass;
	}

	internal static unsafe CRuntimeClass* GetDialogRuntimeClass()
	{
		return dialogClass;
	}

	// links a new node holding data in front of before, or at the tail when before is null
	private static unsafe __POSITION* InsertListNode(CPtrList* self, void** before, void* data)
	{
		void** list = (void**)self;
		void** node = (void**)@new(24uL);
		node[0] = before;
		node[1] = (before != null) ? before[1] : list[1];
		node[2] = data;
		if (node[1] != null)
		{
			((void**)node[1])[0] = node;
		}
		else
		{
			list[0] = node;
		}
		if (before != null)
		{
			before[1] = node;
		}
		else
		{
			list[1] = node;
		}
		((long*)self)[2]++;
		return (__POSITION*)node;
	}

	internal static unsafe __POSITION* PtrListAddTail(CPtrList* self, void* data)
	{
		return InsertListNode(self, null, data);
	}

	internal static unsafe __POSITION* PtrListInsertBefore(CPtrList* self, __POSITION* position, void* data)
	{
		return InsertListNode(self, (position != null) ? (void**)position : *(void***)self, data);
	}

	internal static unsafe void* PtrListRemoveHead(CPtrList* self)
	{
		void** list = (void**)self;
		void** node = (void**)list[0];
		void* data = node[2];
		list[0] = node[0];
		if (list[0] != null)
		{
			((void**)list[0])[1] = null;
		}
		else
		{
			list[1] = null;
		}
		((long*)self)[2]--;
		delete(node);
		return data;
	}

	internal static unsafe void PtrListRemoveAll(CPtrList* self)
	{
		while (((long*)self)[2] != 0)
		{
			PtrListRemoveHead(self);
		}
	}

	// the value slot of key, or null when it is missing and add is false
	private static unsafe void** FindMapSlot(CMapStringToPtr* self, char* key, bool add)
	{
		void*** link = (void***)self;
		for (; *link != null; link = (void***)*link)
		{
			if (CompareString((CStringT*)(*link + 1), key) == 0)
			{
				return *link + 2;
			}
		}
		if (!add)
		{
			return null;
		}
		// new keys go to the end of one chain, so GetNextAssoc walks them in insertion order;
		// MFC's map is a hash table and walks them in bucket order
		void** entry = (void**)@new(24uL);
		entry[0] = null;
		ConstructString((CStringT*)(entry + 1));
		SetStringText((CStringT*)(entry + 1), new string(key));
		entry[2] = null;
		*link = entry;
		((long*)self)[1]++;
		return entry + 2;
	}

	internal static unsafe int StringMapLookup(CMapStringToPtr* self, char* key, void** value)
	{
		void** slot = FindMapSlot(self, key, false);
		if (slot == null)
		{
			return 0;
		}
		*value = *slot;
		return 1;
	}

	internal static unsafe void** StringMapGetSlot(CMapStringToPtr* self, char* key)
	{
		return FindMapSlot(self, key, true);
	}

	internal static unsafe void StringMapRemoveAll(CMapStringToPtr* self)
	{
		void** entry = *(void***)self;
		while (entry != null)
		{
			void** next = (void**)entry[0];
			DestroyString((CStringT*)(entry + 1));
			delete(entry);
			entry = next;
		}
		((long*)self)[0] = 0L;
		((long*)self)[1] = 0L;
	}

	internal static unsafe void StringMapGetNextAssoc(CMapStringToPtr* self, __POSITION** pos, CStringT* key, void** value)
	{
		void** entry = (*pos == (__POSITION*)(-1)) ? *(void***)self : (void**)*pos;
		CStringT* entryKey = (CStringT*)(entry + 1);
		SetStringText(key, GetString((CSimpleStringT*)entryKey), GetStringLength((CSimpleStringT*)entryKey));
		*value = entry[2];
		*pos = (__POSITION*)entry[0];
	}

	// MFC's SetSize for the three arrays (data, size, capacity): new elements are zero; size 0 frees the data
	private static unsafe void SetArraySize(long* array, long size, int elementSize)
	{
		if (size == 0)
		{
			free((void*)array[0]);
			array[0] = 0L;
			array[2] = 0L;
		}
		else if (size > array[2])
		{
			void* grown = @new((ulong)(size * elementSize));
			Buffer.MemoryCopy((void*)array[0], grown, size * elementSize, array[1] * elementSize);
			free((void*)array[0]);
			array[0] = (long)grown;
			array[2] = size;
		}
		if (size > array[1])
		{
			ClearMemory((byte*)array[0] + array[1] * elementSize, (size - array[1]) * elementSize);
		}
		array[1] = size;
	}

	internal static unsafe void ByteArrayRemoveAll(CByteArray* self)
	{
		SetArraySize((long*)self, 0L, 1);
	}

	internal static unsafe void ByteArrayCopy(CByteArray* self, CByteArray* source)
	{
		long size = ((long*)source)[1];
		SetArraySize((long*)self, size, 1);
		Buffer.MemoryCopy(*(void**)source, *(void**)self, size, size);
	}

	internal static unsafe void WordArraySetSize(CWordArray* self, long size, long grow)
	{
		// grow is ignored and the capacity becomes exactly size; MFC uses nGrowBy to grow the
		// capacity ahead
		SetArraySize((long*)self, size, 2);
	}

	internal static unsafe void DWordArraySetSize(CDWordArray* self, long size, long grow)
	{
		SetArraySize((long*)self, size, 4);
	}

	internal static unsafe void ArchiveWrite(CArchive* self, void* p, uint n)
	{
		long* archive = (long*)self;
		if (archive[1] + n > archive[2])
		{
			long capacity = Math.Max(archive[2] * 2, archive[1] + n);
			void* grown = @new((ulong)capacity);
			Buffer.MemoryCopy((void*)archive[0], grown, capacity, archive[1]);
			free((void*)archive[0]);
			archive[0] = (long)grown;
			archive[2] = capacity;
		}
		Buffer.MemoryCopy(p, (byte*)archive[0] + archive[1], n, n);
		archive[1] += n;
	}

	// a Unicode mark FF FE FF when bUnicode; then the length in one byte, or FF and eight bytes
	internal static unsafe void AfxWriteStringLength(CArchive* self, ulong n, uint bUnicode)
	{
		byte* mark = stackalloc byte[3] { 0xFF, 0xFE, 0xFF };
		if (bUnicode != 0)
		{
			ArchiveWrite(self, mark, 3u);
		}
		if (n < 0xFF)
		{
			ArchiveWrite(self, &n, 1u);
			return;
		}
		// any length from 255 up takes FF and eight bytes here; MFC writes FF and then a 16-bit
		// length, moving to 32 and 64 bits behind all-ones markers only for longer strings
		ArchiveWrite(self, mark, 1u);
		ArchiveWrite(self, &n, 8u);
	}

	// a 16-bit 0 for null, else the 16-bit length and the ANSI name of the object's class
	internal static unsafe CArchive* ArchiveWriteObject(CArchive* self, CObject* obj)
	{
		ushort length = 0;
		if (obj == null)
		{
			ArchiveWrite(self, &length, 2u);
			return self;
		}
		// only the class name follows here; MFC's WriteObject writes a class tag and the schema
		// and then has the object serialize itself
		sbyte* name = **(sbyte***)obj;
		while (name[length] != 0)
		{
			length++;
		}
		ArchiveWrite(self, &length, 2u);
		ArchiveWrite(self, name, length);
		return self;
	}

	internal static unsafe int ShowWindow(CWnd* self, int cmd)
	{
		int wasVisible = (*(int*)self != 0) ? 1 : 0;
		*(int*)self = cmd;
		return wasVisible;
	}

	internal static unsafe HBRUSH__* DefaultOnCtlColor(CWnd* self, CDC* pDC, CWnd* pWnd, uint type)
	{
		return ((HBRUSH__**)self)[1];
	}

	internal static unsafe void DefaultWindowProc(CWnd* self)
	{
		((int*)self)[1]++;
	}

	internal static unsafe void ExitThreadInstance(CWinThread* self)
	{
		((int*)self)[2] = 0;
	}

	internal static void AfxThrowInvalidArgException()
	{
		throw new ArgumentException();
	}

	internal static unsafe void FileRemove(char* file, long pTM)
	{
		string path = new string(file);
		if (!File.Exists(path))
		{
			throw new FileNotFoundException(null, path);
		}
		File.Delete(path);
	}
}
