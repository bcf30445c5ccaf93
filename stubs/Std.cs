// Stand-in for the parts of the C++ standard library (<vector>, <set>, <xtree>) that the process list uses:
// item copies over ranges, iterator bases, and a set that keeps its CString keys ordered and each once.
// A small working replacement written from its callers in src/; not Microsoft's code. Memory is native.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;
using Microsoft.VisualC;

namespace std
{
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct _Container_base0
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct _Nonscalar_ptr_iterator_tag
	{
	}

	// a node pointer
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringSetConstIterator
	{
		private long data;
	}

	// the set: root node, count
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct StringSet
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct StringSetUncheckedIterator
	{
	}

	// the vector: first, last, end
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct ProcessItemVector
	{
		private long data;
	}

	// an item pointer
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ProcessItemConstIterator
	{
		private long data;
	}

	// an item pointer
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct ProcessItemIterator
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringSetValue
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct ProcessItemAllocator
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct StringTree
	{
		// left, parent, right, then the CString value at 24
		[NativeCppClass]
		[DebugInfoInPDB]
		[MiscellaneousBits(65)]
		[StructLayout(LayoutKind.Sequential, Size = 32)]
		public struct _Node
		{
			private long data;
		}
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct StringTreeBase
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct StringTreeNodeArg
	{
	}

	// a node pointer
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringSetIterator
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct StringTreeNodeAllocator
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct StringAllocator
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct StringTreeNodeHandle
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringBuffer
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringSetKey
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct StringSetState
	{
		private long data;
	}

	// the node, then whether it was inserted (a byte)
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct StringSetInsertResult
	{
		private long data;
	}
}

internal partial class Module1
{
	internal static unsafe void ConstructItem(std.ProcessItemAllocator* al, ProcessItem* dest, ProcessItem* src)
	{
		*dest = *src;
	}

	internal static unsafe ProcessItem* AssignItem(ProcessItem* dest, ProcessItem* src)
	{
		*dest = *src;
		return dest;
	}

	internal static unsafe ProcessItem* AssignItemRange(ProcessItem* first, ProcessItem* last, ProcessItem* dest, std._Nonscalar_ptr_iterator_tag tag)
	{
		for (; first != last; first++, dest++)
		{
			AssignItem(dest, first);
		}
		return dest;
	}

	internal static unsafe ProcessItem* ConstructItemRange(ProcessItem* first, ProcessItem* last, ProcessItem* dest, std.ProcessItemAllocator* al, long unused, std._Nonscalar_ptr_iterator_tag tag)
	{
		for (; first != last; first++, dest++)
		{
			ConstructItem(al, dest, first);
		}
		return dest;
	}

	internal static unsafe void ResetIterator(std.StringSetIterator* self)
	{
		*(long*)self = 0L;
	}

	/// <summary>
	/// Unlike the library's tree node, this one has no colour or nil flag, only the three links and
	/// the string, and there is no head sentinel: an empty set has a null root.
	/// </summary>
	internal static unsafe std.StringTree._Node* NewStringTreeNode(std.StringTreeBase* self, std.StringSetKey* val)
	{
		void** node = (void**)@new(32uL);
		node[0] = null;
		node[1] = null;
		node[2] = null;
		ConstructString((CStringT*)(node + 3), (CStringT*)val);
		return (std.StringTree._Node*)node;
	}

	/// <summary>
	/// Unlike the red-black tree of the C++ library, the node is linked in as a plain binary search
	/// tree with no rebalancing, and leftish is ignored; when the key is already present, the new
	/// node is freed and the existing node comes back with 0 in the inserted byte.
	/// </summary>
	internal static unsafe std.StringSetInsertResult* InsertStringTreeNode(std.StringSet* self, std.StringSetInsertResult* result, std.StringTree._Node* node, bool leftish)
	{
		void** parent = null;
		void*** link = (void***)self;
		char* key = GetString((CSimpleStringT*)((void**)node + 3));
		while (*link != null)
		{
			parent = *link;
			int order = CompareString((CStringT*)(parent + 3), key);
			if (order == 0)
			{
				DestroyString((CStringT*)((void**)node + 3));
				delete(node);
				*(void**)result = parent;
				((byte*)result)[8] = 0;
				return result;
			}
			link = (order > 0) ? (void***)parent : (void***)(parent + 2);
		}
		((void**)node)[1] = parent;
		*link = (void**)node;
		((long*)self)[1]++;
		*(void**)result = node;
		((byte*)result)[8] = 1;
		return result;
	}
}
