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
	internal struct haq
	{
		private long data;
	}

	// the set: root node, count
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct hbk
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct hbl
	{
	}

	// the vector: first, last, end
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	internal struct hbm
	{
		private long data;
	}

	// an item pointer
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct hbn
	{
		private long data;
	}

	// an item pointer
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct hbo
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct hbp
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct hbq
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct hbs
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
	internal struct hbt
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct hbu
	{
	}

	// a node pointer
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct hbw
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct hbx
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct hby
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	internal struct hcb
	{
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct hcc
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct hla
	{
		private long data;
	}

	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct hlb
	{
		private long data;
	}

	// the node, then whether it was inserted (a byte)
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct hlc
	{
		private long data;
	}
}

internal partial class Module1
{
	internal static unsafe void awng(std.hbq* al, ProcessItem* dest, ProcessItem* src)
	{
		*dest = *src;
	}

	internal static unsafe void bhfg(std.hbq* al, ProcessItem* dest, ProcessItem* src)
	{
		awng(al, dest, src);
	}

	internal static unsafe ProcessItem* awnj(ProcessItem* dest, ProcessItem* src)
	{
		*dest = *src;
		return dest;
	}

	internal static unsafe ProcessItem* awnb(ProcessItem* first, ProcessItem* last, ProcessItem* dest, std._Nonscalar_ptr_iterator_tag tag)
	{
		for (; first != last; first++, dest++)
		{
			awnj(dest, first);
		}
		return dest;
	}

	internal static unsafe ProcessItem* awnn(ProcessItem* first, ProcessItem* last, ProcessItem* dest, std.hbq* al, long unused, std._Nonscalar_ptr_iterator_tag tag)
	{
		for (; first != last; first++, dest++)
		{
			awng(al, dest, first);
		}
		return dest;
	}

	internal static unsafe void awjd(std.hbw* self)
	{
		*(long*)self = 0L;
	}

	internal static unsafe void awxq(std.hbw* self)
	{
		awjd(self);
	}

	internal static unsafe std.hbs._Node* awxr(std.hbt* self, std.hla* val)
	{
		void** node = (void**)@new(32uL);
		node[0] = null;
		node[1] = null;
		node[2] = null;
		ConstructString((CStringT*)(node + 3), (CStringT*)val);
		return (std.hbs._Node*)node;
	}

	internal static unsafe std.hlc* awxi(std.hbk* self, std.hlc* result, std.hbs._Node* node, bool leftish)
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
