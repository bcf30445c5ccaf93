/*
 * Supplies small helpers for a native dialog and networking program: tree and vector iterator
 * arithmetic over raw pointers, string and list cleanup wrappers, registration of exit-time
 * cleanup routines, and wireless conversions between chanspec words, channel numbers, frequencies
 * and signal percentages. Iterators are plain 64-bit pointers stored at offset zero of the
 * iterator object, so advancing, comparing and dereferencing are done by reading and writing that
 * slot directly. The chanspec routines share one bit layout: the channel in the low byte, a
 * sideband field under 0x700, a bandwidth field under 0x3800 and a band field under 0xC000, and
 * the legacy converters check validity through wf_chspec_malformed before or after translating.
 * Adapter enumeration is cached behind a one-time flag.
 */
using ATL;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// The size argument is ignored; the node is released with a single delete regardless of how
	/// many were requested.
	/// </summary>
	internal static unsafe void FreeNode(std.StringTreeNodeAllocator* self, std.StringTree._Node* _Ptr, ulong size)
	{
		delete(_Ptr);
	}

	internal static unsafe void FreeItem(std.ProcessItemAllocator* self, ProcessItem* _Ptr, ulong size)
	{
		delete(_Ptr);
	}

	/// <summary>
	/// Only the node pointer is stored, in the first 8 bytes of the iterator; the tree argument is
	/// not recorded, so the iterator carries no link back to its container.
	/// </summary>
	internal static unsafe std.StringSetConstIterator* SetNodePointer(std.StringSetConstIterator* self, std.StringTree._Node* _Pnode, std.StringTreeBase* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	internal static unsafe std.StringSetValue* GetValuePointer(std.StringSetConstIterator* self)
	{
		// A string tree node keeps its stored value 24 bytes past the node start, so the value
		// address is the node pointer read from the iterator plus 24.
		return (std.StringSetValue*)(*(long*)self + 24L);
	}

	internal static unsafe std.StringSetConstIterator* ResetConstIterator(std.StringSetConstIterator* self)
	{
		// The const iterator shares its layout with the mutable iterator, so it is reset through
		// the same routine and the original pointer is returned for chaining.
		ResetIterator((std.StringSetIterator*)self);
		return self;
	}

	/// <summary>
	/// As with the tree iterators, only the element pointer is kept in the first 8 bytes; the
	/// vector argument is not stored.
	/// </summary>
	internal static unsafe std.ProcessItemIterator* SetItemIterator(std.ProcessItemIterator* self, ProcessItem* _Parg, std._Container_base0* _Pvector)
	{
		*(long*)self = (long)_Parg;
		return self;
	}

	internal static unsafe std.StringSetIterator* SetTreeNodeIterator(std.StringSetIterator* self, std.StringTree._Node* _Pnode, std.StringTreeBase* _Plist)
	{
		*(long*)self = (long)_Pnode;
		return self;
	}

	internal static unsafe std.StringSetValue* PassThroughPointer(std.StringSetValue* _Val)
	{
		return _Val;
	}

	internal static unsafe void DestroyAt(std.StringAllocator* _Alval, std.StringSetValue* _Pdest)
	{
		DestroyString((CStringT*)_Pdest);
	}

	internal static unsafe CStringT* CastToString(std.StringSetValue* _Val)
	{
		return (CStringT*)_Val;
	}

	internal static unsafe void SwapBytes(sbyte* _Left, sbyte* _Right)
	{
		sbyte temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}

	internal static unsafe void DestroyPointer(std.StringAllocator* self, std.StringSetValue* _Ptr)
	{
		DestroyString((CStringT*)_Ptr);
	}

	internal static unsafe std._Nonscalar_ptr_iterator_tag MakeIteratorTag(ProcessItem* first, ProcessItem* last)
	{
		return default(std._Nonscalar_ptr_iterator_tag);
	}

	internal static unsafe sbyte* PassThroughSbytePointer(sbyte* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void DestroyElement(std.StringSetValue* _Ptr)
	{
		DestroyString((CStringT*)_Ptr);
	}

	/// <summary>
	/// Bit 0 of flags decides whether the storage is freed after the string contents are destroyed;
	/// with flags 0 only the contents are torn down, and self is returned in either case.
	/// </summary>
	internal static unsafe void* DestroyAndFree(std.StringSetValue* self, uint flags)
	{
		DestroyString((CStringT*)self);
		if ((flags & 1) != 0)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe void DestroyValue(std.StringSetValue* self)
	{
		DestroyString((CStringT*)self);
	}

	internal static unsafe void DestroyBuffer(std.StringBuffer* self)
	{
		DestroyString((CStringT*)self);
	}

	/// <summary>
	/// Registers the configure page's cleanup routine to run at module exit; calling this more than
	/// once registers it again.
	/// </summary>
	internal static unsafe void RegisterConfigurePageExitHandler()
	{
		_atexit_m(&ConfigurePageExitHandler);
	}

	internal static unsafe CRuntimeClass* GetConfigurePageRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	/// <summary>
	/// No controls are exchanged, so UpdateData-style transfers for this page do nothing.
	/// </summary>
	internal static unsafe void DoConfigurePageDataExchange(NBMConfigurePageDlg* self, CDataExchange* pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* GetConfigurePageMessageMap(NBMConfigurePageDlg* self)
	{
		return GetConfigurePageThisMessageMap();
	}

	/// <summary>
	/// Timer events are not handled here; every tick goes straight to the default window procedure.
	/// </summary>
	internal static unsafe void OnConfigurePageTimer(NBMConfigurePageDlg* self, ulong nIDEvent)
	{
		DefaultWindowProc((CWnd*)self);
	}

	internal static unsafe ProcessItem* GetElementAt(std.ProcessItemVector* self, ulong _Pos)
	{
		// Elements are 24 bytes wide and the vector's first 8 bytes hold the base pointer, so
		// position 2 resolves to base + 48; no bounds check is made against the vector's size.
		return (ProcessItem*)((long)(_Pos * 24) + *(long*)self);
	}

	internal static unsafe void DestroyElementRange(std.ProcessItemVector* self, ProcessItem* first, ProcessItem* last)
	{
	}

	/// <summary>
	/// The offset is scaled by the 24-byte element size, so an offset of -1 steps back one element
	/// and 3 steps forward 72 bytes.
	/// </summary>
	internal static unsafe std.ProcessItemConstIterator* AdvanceIterator(std.ProcessItemConstIterator* self, long _Off)
	{
		*(long*)self = *(long*)self + _Off * 24;
		return self;
	}

	internal static unsafe ulong GetMaxElementCount(std.ProcessItemVector* self)
	{
		// Returns a fixed upper bound that does not depend on the vector's current contents.
		return 768614336404564650;
	}

	internal static unsafe std.ProcessItemIterator* AdvanceItemIterator(std.ProcessItemIterator* self, long _Off)
	{
		*(long*)self = *(long*)self + _Off * 24;
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsIteratorNotEqual(std.ProcessItemIterator* self, std.ProcessItemIterator* _Right)
	{
		// Two iterators are equal only when their stored element pointers match exactly; iterators
		// from different vectors compare by address alone.
		return *(long*)self != *(long*)_Right;
	}

	internal static unsafe ulong GetMaxAllocCount(std.ProcessItemAllocator* self)
	{
		return 768614336404564650;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsIteratorEqual(std.ProcessItemIterator* self, std.ProcessItemIterator* _Right)
	{
		return *(long*)self == *(long*)_Right;
	}

	internal static unsafe ProcessItem* PassThroughItemPointer(ProcessItem* _Val)
	{
		return _Val;
	}

	internal static unsafe void ConstructItemAt(std.ProcessItemAllocator* _Alval, ProcessItem* _Pdest, ProcessItem* _Src)
	{
		// Constructs a copy in uninitialized storage, unlike CopyItemAt, which assigns onto an
		// element that already exists.
		ConstructItem(_Alval, _Pdest, _Src);
	}

	internal static unsafe void CopyItemAt(std.ProcessItemAllocator* _Alval, ProcessItem* _Pdest, ProcessItem* _Src)
	{
		AssignItem(_Pdest, _Src);
	}

	internal static unsafe ProcessItem* CopyRangeToDest(ProcessItem* _First, ProcessItem* _Last, ProcessItem* _Dest)
	{
		// Copies element by element through assignment into already constructed destination
		// storage, returning the position just past the last item written.
		return AssignItemRange(_First, _Last, _Dest, default(std._Nonscalar_ptr_iterator_tag));
	}

	internal static unsafe void AssignItemAt(std.ProcessItemAllocator* self, ProcessItem* _Ptr, ProcessItem* _Val)
	{
		AssignItem(_Ptr, _Val);
	}

	internal static unsafe ProcessItem* ForwardItemPointerA(ProcessItem* _Arg)
	{
		return _Arg;
	}

	internal static unsafe ProcessItem* ForwardItemPointerB(ProcessItem* _Arg)
	{
		return _Arg;
	}

	internal static unsafe ProcessItem* CopyRangeWithAllocator(ProcessItem* _First, ProcessItem* _Last, ProcessItem* _Dest, std.ProcessItemAllocator* _Al)
	{
		// Builds new elements in raw destination storage using the allocator, as opposed to
		// CopyRangeToDest, which needs live destination objects.
		return ConstructItemRange(_First, _Last, _Dest, _Al, 0L, default(std._Nonscalar_ptr_iterator_tag));
	}

	internal static unsafe ProcessItem* ForwardItemPointerC(ProcessItem* _Arg)
	{
		return _Arg;
	}

	internal static unsafe ProcessItem* GetNullItem(ProcessItem* self)
	{
		// Returns null regardless of self.
		return null;
	}

	internal static unsafe void MoveItemAt(std.ProcessItemAllocator* _Alval, ProcessItem* _Pdest, ProcessItem* _Src)
	{
		// Moving is done by constructing a copy, so the source item keeps its contents afterwards.
		ConstructItem(_Alval, _Pdest, _Src);
	}

	internal static unsafe ProcessItem* ForwardItemPointerD(ProcessItem* _Arg)
	{
		return _Arg;
	}

	internal static unsafe void RegisterHelpPageExitHandler()
	{
		_atexit_m(&HelpPageExitHandler);
	}

	internal static unsafe CRuntimeClass* GetHelpPageRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	internal static unsafe void DoHelpPageDataExchange(NBMHelpPageDlg* self, CDataExchange* pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* GetHelpPageMessageMap(NBMHelpPageDlg* self)
	{
		return GetHelpPageThisMessageMap();
	}

	/// <summary>
	/// Defers entirely to the default control-colour handling, so the help page uses the standard
	/// brush for every control.
	/// </summary>
	internal static unsafe HBRUSH__* OnHelpPageCtlColor(NBMHelpPageDlg* self, CDC* pDC, CWnd* pWnd, uint nCtlColor)
	{
		return DefaultOnCtlColor((CWnd*)self, pDC, pWnd, nCtlColor);
	}

	internal static unsafe void RegisterMainDlgExitHandler()
	{
		_atexit_m(&MainDlgExitHandler);
	}

	internal static unsafe AFX_MSGMAP* GetMainDlgMessageMap(NBMMainDlg* self)
	{
		return GetMainDlgThisMessageMap();
	}

	/// <summary>
	/// Marks the notification as handled with a zero result and takes no other action.
	/// </summary>
	internal static unsafe void OnMainNotifyDefault(NBMMainDlg* self, tagNMHDR* pNMHDR, long* pResult)
	{
		*pResult = 0L;
	}

	internal static unsafe HBRUSH__* OnMainDlgCtlColor(NBMMainDlg* self, CDC* pDC, CWnd* pWnd, uint nCtlColor)
	{
		return DefaultOnCtlColor((CWnd*)self, pDC, pWnd, nCtlColor);
	}

	internal static unsafe void ApplyMainDlgState(NBMMainDlg* self)
	{
		// Applies a fixed show command to the main dialog window; no saved window state is
		// consulted.
		ShowWindow((CWnd*)self, 6);
	}

	internal static unsafe void OnMainDlgDestroyHook(NBMMainDlg* self)
	{
	}

	internal static unsafe void OnMainDlgIdleHook(NBMMainDlg* self)
	{
	}

	internal static unsafe void RegisterProcessDlgExitHandler()
	{
		_atexit_m(&ProcessDlgExitHandler);
	}

	internal static unsafe CRuntimeClass* GetProcessDlgRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	internal static unsafe void DoProcessDlgDataExchange(NBMProcessDlg* self, CDataExchange* pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* GetProcessDlgMessageMap(NBMProcessDlg* self)
	{
		return GetProcessDlgThisMessageMap();
	}

	internal static unsafe std.StringSetValue* GetIteratorValuePointer(std.StringSetIterator* self)
	{
		// Same node-plus-24 arithmetic as GetValuePointer, applied to the mutable iterator.
		return (std.StringSetValue*)(*(long*)self + 24L);
	}

	internal static unsafe std.StringSetValue* GetIteratorValuePointerAlt(std.StringSetIterator* self)
	{
		return (std.StringSetValue*)(*(long*)self + 24L);
	}

	internal static unsafe void RegisterStaticCleanup1()
	{
		_atexit_m(&StaticCleanup1);
	}

	internal static ushort SwapUInt16Bytes(ushort val)
	{
		// Swaps the two bytes of a 16-bit value, for example 0x1234 becomes 0x3412; the mask
		// discards bits shifted past 16.
		return (ushort)(((ushort)(val << 8) & 65280) | (val >> 8));
	}

	internal static unsafe void DestroyKeyObject(std.StringSetKey* self)
	{
		DestroyString((CStringT*)self);
	}

	internal static unsafe void DestroyStateObject(std.StringSetState* self)
	{
		DestroyString((CStringT*)self);
	}

	internal static unsafe std.StringAllocator* PassThroughAllocator(std.StringAllocator* self)
	{
		return self;
	}

	[SpecialName]
	internal static unsafe std.StringAllocator* AssignAllocator(std.StringAllocator* self, std.StringAllocator* other)
	{
		// The other allocator is ignored; assignment leaves self unchanged and returns it for
		// chaining.
		return self;
	}

	internal static unsafe std.StringTree* InitNodeFromValue(std.StringTree* self, std.StringTreeNodeArg* _Parg, std.StringAllocator* _Al)
	{
		return self;
	}

	internal static unsafe std.StringTreeNodeHandle* PassThroughHandleWrapper(std.StringTreeNodeHandle* self, std.StringTreeNodeArg _Parg)
	{
		return self;
	}

	internal static unsafe std.StringTreeNodeAllocator* PassThroughNodeAllocator(std.StringTreeNodeAllocator* self, std.StringAllocator* allocator)
	{
		return self;
	}

	internal static unsafe CStringT* PassThroughString(CStringT* _Arg)
	{
		return _Arg;
	}

	internal static unsafe ProcessInfo** PassThroughProcessInfoPointer(ProcessInfo** _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.StringSetKey* PassThroughKeyPointer(std.StringSetKey* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.StringSetInsertResult* InsertKeyAt(std.StringSet* self, std.StringSetInsertResult* result, std.StringSetKey* _Val)
	{
		// Always allocates a new node for the key before insertion and passes false for the last
		// argument; the outcome is written into the caller's result object, which is also
		// returned.
		InsertStringTreeNode(self, result, NewStringTreeNode((std.StringTreeBase*)self, _Val), false);
		return result;
	}

	internal static unsafe std.StringSetUncheckedIterator* ResetUncheckedIterator(std.StringSetUncheckedIterator* self)
	{
		ResetIterator((std.StringSetIterator*)self);
		return self;
	}

	internal static unsafe ulong GetMaxKeyCount(std.StringSet* self)
	{
		// A fixed ceiling on the number of keys, independent of how many the set holds.
		return 1152921504606846975;
	}

	internal static unsafe std.StringSetConstIterator* ResetTreeConstIterator(std.StringSetConstIterator* self)
	{
		ResetIterator((std.StringSetIterator*)self);
		return self;
	}

	internal static unsafe ulong GetMaxAllocatorSize(std.StringAllocator* self)
	{
		return 1152921504606846975;
	}

	internal static unsafe std.StringSetUncheckedIterator* PassThroughIteratorPointer(std.StringSetUncheckedIterator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe bool* PassThroughBoolPointer(bool* _Arg)
	{
		return _Arg;
	}

	internal static unsafe std.StringSetUncheckedIterator* PassThroughIteratorPointerAlt(std.StringSetUncheckedIterator* _Arg)
	{
		return _Arg;
	}

	internal static unsafe bool* PassThroughBoolPointerAlt(bool* _Arg)
	{
		return _Arg;
	}

	internal static unsafe ProcessInfo** PassThroughProcessInfoPointerAlt(ProcessInfo** _Arg)
	{
		return _Arg;
	}

	internal static unsafe int UnlockResource(void* hResData)
	{
		// Does not touch the resource handle and always reports 0.
		return 0;
	}

	internal static unsafe void RegisterStaticCleanup2()
	{
		_atexit_m(&StaticCleanup2);
	}

	internal static unsafe void RegisterStaticCleanup3()
	{
		_atexit_m(&StaticCleanup3);
	}

	internal static unsafe void RegisterStaticCleanup4()
	{
		_atexit_m(&StaticCleanup4);
	}

	/// <summary>
	/// Logging setup is a no-op; the file name, mode and prefix are ignored.
	/// </summary>
	internal static unsafe void InitializeDebugLog(char* lpszLogFile, int bEnhanced, char* lpszPrefix)
	{
	}

	internal static unsafe void LogDbgC(char* inStr)
	{
		LogDbg(inStr);
	}

	internal static unsafe __POSITION* AddTailElement(StringList* self, CStringT* newElement)
	{
		// The string list is stored as a pointer list, so only the string's address is appended,
		// not a copy; the caller must keep the string alive while it is listed.
		return PtrListAddTail((CPtrList*)self, newElement);
	}

	internal static unsafe CStringT* RemoveHeadElement(StringQueue* self)
	{
		// Removes and returns the head pointer as a string; the queue releases ownership, so the
		// caller decides how the string is freed.
		return (CStringT*)PtrListRemoveHead((CPtrList*)self);
	}

	internal static unsafe void ClearList(StringQueue* self)
	{
		// Removes the pointers only; strings they point to are not destroyed here.
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe void ClearList(StringList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe long GetTime64(long* _Time)
	{
		return _time64(_Time);
	}

	internal static unsafe void RegisterStaticCleanup5()
	{
		_atexit_m(&StaticCleanup5);
	}

	internal static unsafe uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments)
	{
		return FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
	}

	internal static unsafe void RegisterStaticCleanup6()
	{
		_atexit_m(&StaticCleanup6);
	}

	/// <summary>
	/// Yields 512 only when neither IsVista nor Is2K reports a match; on either of those systems
	/// the flag is 0.
	/// </summary>
	internal static uint GetLegacyAdapterFlag512()
	{
		return (IsVista() == 0 && Is2K() == 0) ? 512u : 0u;
	}

	/// <summary>
	/// Same system test as GetLegacyAdapterFlag512, but yielding 256.
	/// </summary>
	internal static uint GetLegacyAdapterFlag256()
	{
		return (IsVista() == 0 && Is2K() == 0) ? 256u : 0u;
	}

	/// <summary>
	/// qsort-style comparator over 32-bit values read as unsigned, so 5 against 9 gives -1, and
	/// 0xFFFFFFFF sorts after 1 instead of before it.
	/// </summary>
	internal static unsafe int CompareIntegerElements(void* elem1, void* elem2)
	{
		uint left = *(uint*)elem1;
		uint right = *(uint*)elem2;
		if (left == right)
		{
			return 0;
		}
		return (left < right) ? -1 : 1;
	}

	internal static unsafe void DeleteWideCharString(char* lpsz)
	{
		if (lpsz != null)
		{
			delete(lpsz);
		}
	}

	internal static unsafe sbyte* GetMultiByteString(char* lpsz)
	{
		// A length of -1 tells WideCharToMultiByte the input is null terminated; this first call
		// passes no buffer and returns the byte count needed, terminator included.
		int length = WideCharToMultiByte(0u, 0u, lpsz, -1, null, 0, null, null);
		// The buffer is sized exactly to the first call's count, and the caller owns it and should
		// release it with DeleteMultiByteString.
		sbyte* ptr = (sbyte*)NewArray((ulong)length);
		// The second call converts into the new buffer using the same active code page (0) as the
		// sizing call, so the result fits.
		WideCharToMultiByte(0u, 0u, lpsz, -1, ptr, length, null, null);
		return ptr;
	}

	internal static unsafe void DeleteMultiByteString(sbyte* lpsz)
	{
		if (lpsz != null)
		{
			delete(lpsz);
		}
	}

	internal static unsafe void SetThreadName(sbyte* lpstrThreadName, uint dwThreadID)
	{
	}

	internal static unsafe void RegisterStaticCleanup7()
	{
		_atexit_m(&StaticCleanup7);
	}

	internal static unsafe void RegisterStaticCleanup8()
	{
		_atexit_m(&StaticCleanup8);
	}

	internal static unsafe void SetRegistryStringValue(Registry* self, CStringT* path, CStringT* value)
	{
		// The length is in UTF-16 units and excludes the terminator.
		int length = GetStringLength((CSimpleStringT*)value);
		// The raw buffer is fetched so the characters can be written as bytes; it must be released
		// with the same length after the write.
		char* lpsz = GetStringBuffer((CSimpleStringT*)value, length);
		// Writes (length + 1) * 2 bytes so the terminating null goes to the registry too; for
		// example "abc" writes 8 bytes.
		WriteRegistryBinaryValue(self, path, (byte*)lpsz, (uint)((length + 1) * 2L));
		ReleaseStringBuffer((CSimpleStringT*)value, length);
	}

	internal static unsafe void RegisterStaticCleanup9()
	{
		_atexit_m(&StaticCleanup9);
	}

	internal static unsafe void RegisterStaticCleanup10()
	{
		_atexit_m(&StaticCleanup10);
	}

	internal static int IsAdapterWireless(int iType)
	{
		// The adapter type tests return C-style 1 or 0 rather than bool; each matches exactly one
		// type code.
		return (iType == 4) ? 1 : 0;
	}

	internal static int IsAdapterEthernet(int iType)
	{
		return (iType == 2) ? 1 : 0;
	}

	internal static int IsAdapterWWan(int iType)
	{
		return (iType == 5) ? 1 : 0;
	}

	internal static int IsAdapterVirtualWireless(int iType)
	{
		return (iType == 8) ? 1 : 0;
	}

	internal static unsafe void RegisterStaticCleanup11()
	{
		_atexit_m(&StaticCleanup11);
	}

	internal static unsafe char* __insecure__wcsupr(char* _String)
	{
		return _wcsupr(_String);
	}

	internal static unsafe char* UpperCaseWideString(char** _String)
	{
		// Uppercases in place the string the argument points to and returns that same buffer.
		return _wcsupr(*_String);
	}

	internal static unsafe void RegisterStaticCleanup12()
	{
		_atexit_m(&StaticCleanup12);
	}

	internal static unsafe int PingHost(CBasePing* self, char* pstrHost)
	{
		// No ping is sent; the host is ignored and 0 is returned.
		return 0;
	}

	internal static unsafe void RegisterStaticCleanup13()
	{
		_atexit_m(&StaticCleanup13);
	}

	internal static unsafe void ReportException(CException* self)
	{
	}

	internal static unsafe void RegisterStaticCleanup14()
	{
		_atexit_m(&StaticCleanup14);
	}

	internal static void EnsureAdapterInfoInitialized()
	{
		// The flag is set before enumeration starts, so a nested call made during
		// EnumerateAdapters sees it set and does not enumerate again; adapterInfoResult holds the
		// outcome of the first call only.
		if (adapterInfoInitialized == 0)
		{
			adapterInfoInitialized = 1;
			adapterInfoResult = EnumerateAdapters();
		}
	}

	internal static unsafe int QueryRegistryValueSized(byte* buffer, uint* size, uint maxSize, char* pszKey)
	{
		// Mode 1 passes an explicit maximum size separate from the size output.
		return ReadRegistryValue(1, buffer, size, maxSize, pszKey);
	}

	internal static unsafe int QueryRegistryValue(byte* buffer, uint* size, char* pszKey)
	{
		// Mode 0 uses the caller's current *size as the maximum, so *size must hold the buffer
		// capacity on entry.
		return ReadRegistryValue(0, buffer, size, *size, pszKey);
	}

	internal static unsafe void RegisterStaticCleanup15()
	{
		_atexit_m(&StaticCleanup15);
	}

	internal static unsafe void RegisterStaticCleanup16()
	{
		_atexit_m(&StaticCleanup16);
	}

	internal static unsafe AdapterInfo* AssignAdapterInfo(AdapterInfo* self, AdapterInfo* info)
	{
		// Self-assignment is skipped so CopyAdapterInfo never copies an object onto itself.
		if (self == info)
		{
			return self;
		}
		CopyAdapterInfo(self, info);
		return self;
	}

	internal static unsafe int __insecure__vswprintf(char* _Dest, char* _Format, sbyte* _ArgList)
	{
		return _vswprintf(_Dest, _Format, _ArgList);
	}

	internal static unsafe void RegisterStaticCleanup17()
	{
		_atexit_m(&StaticCleanup17);
	}

	internal static unsafe HttpInfo* AssignHttpInfo(HttpInfo* self, HttpInfo* Info)
	{
		if (self == Info)
		{
			return self;
		}
		CopyHttpInfo(self, Info);
		return self;
	}

	internal static unsafe int AreHttpInfosEqual(HttpInfo* self, HttpInfo* Info)
	{
		// Converts a three-way comparison to a 1/0 equality flag: equal only when CompareHttpInfo
		// returns 0.
		return (CompareHttpInfo(self, Info) == 0) ? 1 : 0;
	}

	internal static unsafe void RegisterStaticCleanup18()
	{
		_atexit_m(&StaticCleanup18);
	}

	internal static float ceil(float _X)
	{
		return ceilf(_X);
	}

	internal static unsafe void RegisterStaticCleanup19()
	{
		_atexit_m(&StaticCleanup19);
	}

	internal static int GetCachedAdapterCount()
	{
		// Reads the cached count as it stands; nothing here refreshes it, so it reflects the last
		// enumeration.
		return cachedAdapterCount;
	}

	internal static uint SwapUInt32Bytes(uint val)
	{
		// Reverses the four bytes: 0x11223344 gives 0x44330000 from the left half and 0x2211 from
		// the right half, combined as 0x44332211.
		return (((val & 0xFF00u) | (val << 16)) << 8) | (((val & 0xFF0000u) | (val >> 16)) >> 8);
	}

	internal static unsafe void ClearByteArray(IEEnumerator* self)
	{
		ByteArrayRemoveAll((CByteArray*)self);
	}

	internal static unsafe int GetNetAuthAndCrypt(CAvailNet* self, E_AUTH* auth, E_CRYPT* crypt)
	{
		// The RSN-derived auth and crypt values are kept unless the lookup returns 0 and the
		// privacy flag is set.
		int result = GetRsnAuthAndCrypt(self, auth, crypt);
		if (result == 0 && GetPrivacyFlag(self) != 0)
		{
			*(int*)auth = 0;
			*(int*)crypt = 1;
		}
		return result;
	}

	internal static unsafe void RegisterStaticCleanup20()
	{
		_atexit_m(&StaticCleanup20);
	}

	internal static byte chspec_ctlchan(ushort chspec)
	{
		// Bandwidth 4096 means the chanspec already names its control channel in the low byte.
		ushort bandwidth = (ushort)(chspec & 0x3800);
		if (bandwidth == 4096)
		{
			return (byte)chspec;
		}
		byte lowestChannel = 0;
		if (bandwidth == 6144)
		{
			// For bandwidth 6144 the low byte is the centre, and the lowest sub-channel is 2
			// below; for 8192 it is 6 below.
			lowestChannel = (byte)((uint)(byte)chspec - 2u);
		}
		else if (bandwidth == 8192)
		{
			lowestChannel = (byte)((uint)(byte)chspec - 6u);
		}
		// The sideband field divided by 64 gives the step from the lowest sub-channel; for example
		// bandwidth 6144, centre 38 and sideband 0x100 give 256 / 64 = 4 added to 36, which is
		// control channel 40.
		return (byte)((uint)((chspec & 0x700) / 64) + (uint)lowestChannel);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool wf_chspec_malformed(ushort chanspec)
	{
		uint bandwidth = (uint)(chanspec & 0x3800);
		uint channel = (byte)chanspec;
		uint sideband = (uint)(chanspec & 0x700);
		// The band field selects which channel and bandwidth rules apply; any value other than 0
		// or 0xC000 is malformed.
		switch ((ushort)(chanspec & 0xC000))
		{
		case 0:
			if (bandwidth == 4096)
			{
				// In band 0 with bandwidth 4096, only channels 1 to 14 are accepted.
				if (channel < 1 || channel > 14)
				{
					return true;
				}
			}
			else if (bandwidth == 6144)
			{
				// Unsigned subtraction makes this one test cover both ends: channels 3 to 11 pass,
				// while channel 2 wraps to a huge value and 12 gives 9, so both are rejected.
				if (channel - 3 > 8)
				{
					return true;
				}
			}
			else
			{
				return true;
			}
			break;
		case 49152:
			if (bandwidth == 12288)
			{
				// Bandwidth 12288 carries two 4-bit segment indexes instead of a channel; each
				// must be below 6 and the second must exceed the first, e.g. 0x12 passes but 0x21
				// fails. This returns early, skipping the sideband checks below.
				uint firstSegment = (uint)(chanspec & 0xF);
				uint secondSegment = (uint)((chanspec & 0xF0) >> 4);
				return firstSegment >= 6 || secondSegment >= 6 || secondSegment <= firstSegment;
			}
			switch (bandwidth)
			{
			case 4096:
			case 6144:
			case 8192:
			case 10240:
				// The other accepted bandwidths in this band allow channels up to 224.
				if (channel > 224)
				{
					return true;
				}
				break;
			default:
				return true;
			}
			break;
		default:
			return true;
		}
		// Sideband limits per bandwidth: 4096 needs sideband 0, 6144 allows up to 0x100, 8192 up
		// to 0x300; bandwidth 10240 has no sideband check and is accepted.
		if (bandwidth == 4096)
		{
			return sideband != 0;
		}
		if (bandwidth == 6144)
		{
			return sideband > 256;
		}
		if (bandwidth == 8192)
		{
			return sideband > 768;
		}
		return false;
	}

	internal static ushort chspec_from_legacy(ushort legacy_chspec)
	{
		// The legacy low byte is the channel number and is kept as is.
		ushort chanspec = (byte)legacy_chspec;
		// Legacy band bits other than 0x2000 map to the 0xC000 band; 0x2000 leaves the band field
		// at 0.
		if ((ushort)(legacy_chspec & 0xF000) != 8192)
		{
			chanspec = (ushort)(chanspec | 0xC000u);
		}
		// Legacy width bits 0x800 select bandwidth 4096; anything else becomes 6144, where the
		// sideband is set to 0x100 unless the legacy sideband bits are 0x100. For example legacy
		// 0x2B06 converts to 0x1006.
		if ((ushort)(legacy_chspec & 0xC00) == 2048)
		{
			chanspec = (ushort)(chanspec | 0x1000u);
		}
		else
		{
			chanspec = (ushort)(chanspec | 0x1800u);
			if ((ushort)(legacy_chspec & 0x300) != 256)
			{
				chanspec = (ushort)(chanspec | 0x100u);
			}
		}
		// Returns 255 when the converted chanspec fails validation, so callers get a fixed marker
		// rather than a bad chanspec.
		return wf_chspec_malformed(chanspec) ? (ushort)255 : chanspec;
	}

	internal static ushort chspec_to_legacy(ushort chspec)
	{
		// Malformed input yields 0 instead of a partial legacy value.
		if (wf_chspec_malformed(chspec))
		{
			return 0;
		}
		ushort legacy = (byte)chspec;
		// Band field 0 maps to legacy band 0x2000, and any other valid band maps to 0x1000.
		legacy = (ushort)((((ushort)(chspec & 0xC000) == 0) ? 8192u : 4096u) | legacy);
		if ((ushort)(chspec & 0x3800) == 4096)
		{
			// Bandwidth 4096 gets legacy width 0xB00; for example 0x1006 becomes 0x2B06, the
			// reverse of chspec_from_legacy's example.
			legacy = (ushort)(legacy | 0xB00u);
		}
		else
		{
			legacy = (ushort)(legacy | 0xC00u);
			// A zero sideband maps to legacy 0x100 and any nonzero sideband maps to 0x200.
			if ((ushort)(chspec & 0x700) == 0)
			{
				legacy = (ushort)(legacy | 0x100u);
			}
			else
			{
				legacy = (ushort)(legacy | 0x200u);
			}
		}
		return legacy;
	}

	internal static ushort chspec_to_current(ushort channelSpec, int ver)
	{
		// Only version 1 needs translation; every other version already uses the current layout
		// and passes through unchanged.
		if (ver == 1)
		{
			channelSpec = chspec_from_legacy(channelSpec);
		}
		return channelSpec;
	}

	internal static ushort chspec_to_driver(ushort channelSpec, int ver)
	{
		// Mirror of chspec_to_current: version 1 drivers receive the legacy layout, and a
		// malformed chanspec reaches them as 0.
		if (ver == 1)
		{
			channelSpec = chspec_to_legacy(channelSpec);
		}
		return channelSpec;
	}

	internal static unsafe void RegisterStaticCleanup21()
	{
		_atexit_m(&StaticCleanup21);
	}

	internal static unsafe CRuntimeClass* GetBaseRuntimeClass()
	{
		return GetCmdTargetRuntimeClass();
	}

	internal static unsafe void RegisterStaticCleanup22()
	{
		_atexit_m(&StaticCleanup22);
	}

	internal static unsafe void RegisterStaticCleanup23()
	{
		_atexit_m(&StaticCleanup23);
	}

	internal static unsafe void RemoveFile(char* lpszFile)
	{
		uint attributes = GetFileAttributesW(lpszFile);
		// FILE_ATTRIBUTE_READONLY is cleared first so the removal is not blocked by that
		// attribute; all other attributes are kept.
		if ((attributes & 1) != 0)
		{
			SetFileAttributesW(lpszFile, attributes & 0xFFFFFFFEu);
		}
		FileRemove(lpszFile, 0L);
	}

	internal static unsafe void RegisterStaticCleanup24()
	{
		_atexit_m(&StaticCleanup24);
	}

	internal static unsafe tagADAPTER_PARAM_VAL* InitAdapterParamValue(tagADAPTER_PARAM_VAL* self)
	{
		ConstructString((CStringT*)self);
		return self;
	}

	internal static unsafe void GetNextAdapterParam(AdapterParamMap* self, __POSITION** rPosition, CStringT* rKey, tagADAPTER_PARAM_VAL** rValue)
	{
		StringMapGetNextAssoc((CMapStringToPtr*)self, rPosition, rKey, (void**)rValue);
	}

	internal static unsafe void RemoveAllWords(CWordArray* self)
	{
		// Setting the size to 0 empties the array; -1 keeps the existing grow-by setting.
		WordArraySetSize(self, 0L, -1L);
	}

	internal static unsafe void RegisterStaticCleanup25()
	{
		_atexit_m(&StaticCleanup25);
	}

	internal static uint ChannelToFrequency(uint channel)
	{
		// Channel 0 and values above 255 map to frequency 0.
		if (channel != 0 && channel <= 255)
		{
			if (channel < 14)
			{
				// 2.4 GHz channels 1 to 13 are 5 MHz apart, so channel 6 gives 6 * 5 + 2407 =
				// 2437.
				return channel * 5 + 2407;
			}
			if (channel == 14)
			{
				return 2484u;
			}
			if (channel < 200)
			{
				// Channels 14 to 199 map to 5000 + 5 * channel, so channel 36 gives 5180.
				return (channel + 1000) * 5;
			}
			// Channels 200 to 255 count back from 6280, for example channel 200 gives (1256 - 200)
			// * 5 = 5280.
			return (1256 - channel) * 5;
		}
		return 0u;
	}

	internal static uint FrequencyToChannel(uint freq)
	{
		int channel;
		if (freq <= 2484)
		{
			if (freq == 2484)
			{
				channel = 14;
			}
			else
			{
				// Inverse of the 2.4 GHz rule: 2437 gives (2437 - 2407) / 5 = 6; integer division
				// drops any remainder.
				channel = (int)((freq - 2407) / 5u);
			}
		}
		else
		{
			// Frequencies above 2484 use the 5000-based rule: 5180 gives 36.
			channel = (int)((freq - 5000) / 5u);
			if (channel < 0)
			{
				channel += 256;
			}
		}
		return (uint)channel;
	}

	internal static int NoiseLevelToPercent(int noise)
	{
		int level;
		// The input is clamped to the range -95 to -40 before scaling, so anything at or below -95
		// reads 0 and anything at or above -40 reads 100.
		if (noise <= -95)
		{
			level = -95;
		}
		else if (noise < -40)
		{
			level = noise;
		}
		else
		{
			level = -40;
		}
		// Maps the clamped value linearly onto 0 to 100 and truncates; for example -67 gives 28 /
		// 55 * 100 = 50.9, returned as 50.
		return (int)((float)(level + 95) / 55.0 * 100.0);
	}

	internal static int SignalLevelToPercent(int signal)
	{
		int level;
		if (signal <= -95)
		{
			level = -95;
		}
		else if (signal < -40)
		{
			level = signal;
		}
		else
		{
			level = -40;
		}
		// Same scale as NoiseLevelToPercent: -95 gives 0, -40 gives 100, and -60 gives 63.
		return (int)((float)(level + 95) / 55.0 * 100.0);
	}

	internal static unsafe uint GetWlAdapterCapabilities(WlAdapterBase* self)
	{
		// Reports no capabilities regardless of the adapter.
		return 0u;
	}

	internal static unsafe void ClearDWordArray(CDWordArray* self)
	{
		DWordArraySetSize(self, 0L, -1L);
	}

	internal static unsafe void RegisterStaticCleanup26()
	{
		_atexit_m(&StaticCleanup26);
	}

	internal static unsafe int AreWlNetsEqual(CWlNet* self, CWlNet* rhs)
	{
		// Two networks match only when both SSID and BSSID match.
		return (AreSsidsEqual(self, rhs) != 0 && AreBssidsEqual(self, rhs) != 0) ? 1 : 0;
	}

	internal static unsafe void RegisterStaticCleanup27()
	{
		_atexit_m(&StaticCleanup27);
	}

	internal static uint SwapUInt32BytesAlt(uint val)
	{
		return (((val & 0xFF00u) | (val << 16)) << 8) | (((val & 0xFF0000u) | (val >> 16)) >> 8);
	}

	internal static unsafe uint ReadIeUint32(IEEnumerator* self, byte* ie, int len)
	{
		// The first four bytes are read as a 32-bit value only when len is at least 4; shorter
		// elements yield 0.
		return ((uint)len >= 4u) ? *(uint*)ie : 0u;
	}

	internal static unsafe int CopySsidFromIe(IEEnumerator* self, CStringT* ssid)
	{
		sbyte* ptr = GetSsidString(self);
		// A null SSID empties the output and returns 0, so callers can tell "no SSID" apart from
		// an empty one that was present.
		if (ptr == null)
		{
			EmptyString((CSimpleStringT*)ssid);
			return 0;
		}
		AssignAnsiString(ssid, ptr);
		// GetSsidString's buffer is owned here and freed once its contents have been copied into
		// ssid.
		DeleteArray(ptr);
		return 1;
	}

	internal static unsafe void CopyByteArrayFromIe(IEEnumerator* self, CByteArray* cb)
	{
		ByteArrayCopy(cb, (CByteArray*)self);
	}

	internal static unsafe void RegisterStaticCleanup28()
	{
		_atexit_m(&StaticCleanup28);
	}

	internal static unsafe void RegisterStaticCleanup29()
	{
		_atexit_m(&StaticCleanup29);
	}

	internal static unsafe int CompareDptNodes(DPTNode* self, DPTNode* rhs)
	{
		return CompareDptNodeNames(self, rhs);
	}

	internal static unsafe void ConvertNameToTString(DPTNode* self, int nBytes, byte* pName, CStringT* strName)
	{
		// The output is emptied first so that a zero or negative byte count leaves an empty
		// string.
		EmptyString((CSimpleStringT*)strName);
		if (nBytes > 0)
		{
			// IsTextUnicode guesses whether the bytes are UTF-16; if so, the byte count is halved
			// into a character count, so 10 bytes become 5 characters.
			if (IsTextUnicode(pName, nBytes, null) != 0)
			{
				ConvertWideToTString((char*)pName, (int)((uint)nBytes >> 1), strName);
			}
			else
			{
				ConvertByteToTString(pName, nBytes, strName);
			}
		}
	}

	internal static unsafe void RegisterStaticCleanup30()
	{
		_atexit_m(&StaticCleanup30);
	}

	internal static unsafe void ClearParentAttributeList(ParentAttributeList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe void ClearActionPtrList(ActionPtrList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe void InitializeActionData(ActionData* self)
	{
		// The first argument gives how many action ids follow it (3, then 4, then four groups of
		// 1), so it must match the number of ids passed.
		AppendActionIds(self, 3, 0, 2, 1);
		AppendActionIds(self, 4, 3, 11, 4, 5);
		AppendActionIds(self, 1, 6);
		AppendActionIds(self, 1, 7);
		AppendActionIds(self, 1, 8);
		AppendActionIds(self, 1, 10);
	}

	internal static unsafe void* DestroyActionAttribute(tagACTION_ATTRIBUTE_ST* self, uint flags)
	{
		DestroyAttributeStrings(self);
		if ((flags & 1) != 0)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe void* DestroyParentAttribute(tagPARENT_ATTRIBUTE_ST* self, uint flags)
	{
		// The parent attribute is treated as an action attribute for string cleanup, which relies
		// on their string members sharing a layout.
		DestroyAttributeStrings((tagACTION_ATTRIBUTE_ST*)self);
		if ((flags & 1) != 0)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe void ResetParentAttribute(tagPARENT_ATTRIBUTE_ST* self)
	{
		DestroyAttributeStrings((tagACTION_ATTRIBUTE_ST*)self);
	}

	internal static unsafe int AreActDBInfosEqual(ActDBInfo* self, ActDBInfo* Info)
	{
		return (CompareActDBInfo(self, Info) == 0) ? 1 : 0;
	}

	internal static unsafe ContDBInfo* AssignContDBInfo(ContDBInfo* self, ContDBInfo* Info)
	{
		if (self == Info)
		{
			return self;
		}
		CopyContDBInfo(self, Info);
		return self;
	}

	internal static unsafe int AreContDBInfosEqual(ContDBInfo* self, ContDBInfo* Info)
	{
		return (CompareContDBInfo(self, Info) == 0) ? 1 : 0;
	}

	internal static unsafe __POSITION* AddTailParentAttribute(ParentAttributeList* self, tagPARENT_ATTRIBUTE_ST* newElement)
	{
		return PtrListAddTail((CPtrList*)self, newElement);
	}

	internal static unsafe __POSITION* AddTailActionAttribute(ActionAttributeList* self, tagACTION_ATTRIBUTE_ST* newElement)
	{
		return PtrListAddTail((CPtrList*)self, newElement);
	}

	internal static unsafe void ClearAttributePtrList(AttributePtrList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe void ClearActionAttributeList(ActionAttributeList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe void RegisterStaticCleanup31()
	{
		_atexit_m(&StaticCleanup31);
	}

	internal static unsafe int TryLockSyncObject(CSyncObject* self, int timeout, int* result)
	{
		// Always reports success; the timeout is ignored and *result is not written.
		return 1;
	}

	internal static unsafe void CloseActDBRecordSet(ActDBRsImpl* self)
	{
		CloseActDBRecords((ActDBRecordSet*)self);
	}

	internal static unsafe void CloseContDBRecordSet(ContDBRsImpl* self)
	{
		CloseContDBRecords((ContDBRecordSet*)self);
	}

	internal static unsafe void RegisterStaticCleanup32()
	{
		_atexit_m(&StaticCleanup32);
	}

	internal static unsafe void AddStrEncEntry(CStrEncList* self, CStringT* strEnc)
	{
		AddStringCopy(self, strEnc);
	}

	internal static unsafe void RegisterStaticCleanup33()
	{
		_atexit_m(&StaticCleanup33);
	}

	internal static unsafe void ClearConnRuleList(ConnRuleList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe void ClearOrderedConnRuleList(OrderedConnRuleList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe ConnRuleInfo* AssignConnRuleInfo(ConnRuleInfo* self, ConnRuleInfo* info)
	{
		if (self == info)
		{
			return self;
		}
		CopyConnRuleInfo(self, info);
		return self;
	}

	internal static unsafe int AreConnRuleInfosEqual(ConnRuleInfo* self, ConnRuleInfo* info)
	{
		return (CompareConnRuleInfo(self, info) == 0) ? 1 : 0;
	}

	internal static unsafe __POSITION* AddTailConnRule(ConnRuleList* self, ConnRuleInfo* newElement)
	{
		return PtrListAddTail((CPtrList*)self, newElement);
	}

	internal static unsafe __POSITION* InsertConnRuleAt(OrderedConnRuleList* self, __POSITION* position, ConnRuleInfo* newElement)
	{
		// The rule is inserted before the given position, so passing the head position makes it
		// the first entry.
		return PtrListInsertBefore((CPtrList*)self, position, newElement);
	}

	internal static unsafe ATL.CTimeSpan* ResetTimeSpan(ATL.CTimeSpan* self)
	{
		*(long*)self = 0L;
		return self;
	}

	internal static unsafe ATL.CTimeSpan* SetTimeSpan(ATL.CTimeSpan* self, long time)
	{
		*(long*)self = time;
		return self;
	}

	internal static unsafe long GetTimeSpanTicks(ATL.CTimeSpan* self)
	{
		// Returns the raw stored count with no unit conversion.
		return *(long*)self;
	}
}
