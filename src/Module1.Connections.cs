/*
 * Links managed callers to native runtime helpers. Most members cast a typed pointer to its base
 * string, map, list or archive type and forward the call, while the Register methods add one
 * callback each to the module exit list through _atexit_m. Module load and unload share
 * domainCount, moduleEntered and moduleUninitialized. A GC handle in the LanguageSupport block
 * carries the current phase's error text, so a failed load reports the phase where it stopped. A
 * counted lock scope creates the lock object on first use; the exit-list initializers check it,
 * and the last ReleaseLockScope frees it.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
	/// <summary>
	/// Each Register...Exit method in this file queues exactly one named callback on the module
	/// exit list.
	/// </summary>
	internal static unsafe void RegisterRuleCounterExit()
	{
		_atexit_m(&RuleCounterExit);
	}

	/// <summary>
	/// The mark's string sits at offset 0 of CRuleCounterMark, so "set" means that string is
	/// non-empty. The result is 1 or 0 rather than bool.
	/// </summary>
	internal static unsafe int IsRuleMarkSet(CRuleCounterMark* self)
	{
		return !IsStringEmpty((ATL.CSimpleStringT*)self) ? 1 : 0;
	}

	/// <summary>
	/// Returns 1 only when the mark is non-empty and CompareString reports 0 against strRuleUid. An
	/// empty mark never matches, not even an empty uid.
	/// </summary>
	internal static unsafe int IsRuleMarkMatching(CRuleCounterMark* self, ATL.CStringT* strRuleUid)
	{
		return (IsStringEmpty((ATL.CSimpleStringT*)self) || CompareString((ATL.CStringT*)self, GetString((ATL.CSimpleStringT*)strRuleUid)) != 0) ? 0 : 1;
	}

	internal static unsafe void ResetRuleMark(CRuleCounterMark* self)
	{
		EmptyString((ATL.CSimpleStringT*)self);
	}

	/// <summary>
	/// The returned pointer aliases the mark itself, so it is valid only while the mark lives.
	/// </summary>
	internal static unsafe ATL.CStringT* ToRuleUidPointer(CRuleCounterMark* self)
	{
		return (ATL.CStringT*)self;
	}

	/// <summary>
	/// Flags live only in the first byte of counterData_t, which is ANDed with the mask, so mask
	/// bits above 0xFF never test as set. Example: with byte 0x05, mask 0x04 gives 1 and mask 0x02
	/// gives 0.
	/// </summary>
	internal static unsafe int IsCounterFlagSet(CRuleCounter* self, CRuleCounter.counterData_t* cd, uint nMask)
	{
		return ((*(byte*)cd & nMask) == 0) ? 0 : 1;
	}

	/// <summary>
	/// ORs the mask into the flag byte and truncates the result to one byte, so mask bits above bit
	/// 7 are dropped. Example: byte 0x01 with mask 0x04 stores 0x05.
	/// </summary>
	internal static unsafe void SetCounterFlag(CRuleCounter* self, CRuleCounter.counterData_t* cd, uint nMask)
	{
		*(byte*)cd = (byte)(*(byte*)cd | nMask);
	}

	/// <summary>
	/// Clears only the mask bits in the flag byte. Example: 0x05 with mask 0x04 becomes 0x01. The
	/// other bytes of counterData_t are untouched.
	/// </summary>
	internal static unsafe void ClearCounterFlag(CRuleCounter* self, CRuleCounter.counterData_t* cd, uint nMask)
	{
		*(byte*)cd = (byte)(*(byte*)cd & ~nMask);
	}

	internal static unsafe void ClearPointerMap(StringPtrMap* self)
	{
		StringMapRemoveAll((CMapStringToPtr*)self);
	}

	internal static unsafe void ReleaseRuleMark(CRuleCounterMark* self)
	{
		DestroyString((ATL.CStringT*)self);
	}

	/// <summary>
	/// The enabled state is counter flag bit 1, read through TestCounterFlag.
	/// </summary>
	internal static unsafe int IsCounterEnabled(CRuleCounter* self)
	{
		return TestCounterFlag(self, 1);
	}

	internal static unsafe int GetCounterValue(CRuleCounter* self)
	{
		return GetCounterCount(self);
	}

	/// <summary>
	/// On a hit, the stored mark pointer is written through rValue. The int result is passed
	/// straight through from StringMapLookup.
	/// </summary>
	internal static unsafe int TryLookupRuleMark(StringPtrMap* self, char* key, CRuleCounterMark** rValue)
	{
		return StringMapLookup((CMapStringToPtr*)self, key, (void**)rValue);
	}

	internal static unsafe void RegisterRuleCounterShutdown()
	{
		_atexit_m(&RuleCounterShutdown);
	}

	/// <summary>
	/// CompareShareData returns 0 for equal values; this method maps 0 to 1 and any other result to
	/// 0. The ShareInfo, VPNInfo, HotSpotInfo, MapDriveData and MapDriveInfo equality methods use
	/// the same mapping.
	/// </summary>
	internal static unsafe int ShareDataEquals(ShareData* self, ShareData* Info)
	{
		return (CompareShareData(self, Info) == 0) ? 1 : 0;
	}

	/// <summary>
	/// Self-assignment returns at once, so CopyShareInfo never copies an object onto itself.
	/// Returning self lets assignments chain. AssignVpnInfo and AssignMapDriveInfo follow the same
	/// rule.
	/// </summary>
	internal static unsafe ShareInfo* AssignShareInfo(ShareInfo* self, ShareInfo* Info)
	{
		if (self == Info)
		{
			return self;
		}
		CopyShareInfo(self, Info);
		return self;
	}

	internal static unsafe int ShareInfoEquals(ShareInfo* self, ShareInfo* Info)
	{
		return (CompareShareInfo(self, Info) == 0) ? 1 : 0;
	}

	internal static unsafe void RegisterVpnExit()
	{
		_atexit_m(&VpnExit);
	}

	internal static unsafe VPNInfo* AssignVpnInfo(VPNInfo* self, VPNInfo* Info)
	{
		if (self == Info)
		{
			return self;
		}
		CopyVpnInfo(self, Info);
		return self;
	}

	internal static unsafe int VpnInfoEquals(VPNInfo* self, VPNInfo* Info)
	{
		return (CompareVpnInfo(self, Info) == 0) ? 1 : 0;
	}

	internal static unsafe void RegisterHotSpotExit()
	{
		_atexit_m(&HotSpotExit);
	}

	internal static unsafe int HotSpotInfoEquals(HotSpotInfo* self, HotSpotInfo* Info)
	{
		return (CompareHotSpotInfo(self, Info) == 0) ? 1 : 0;
	}

	internal static unsafe void RegisterMapDriveDataExit()
	{
		_atexit_m(&MapDriveDataExit);
	}

	internal static unsafe void RegisterShareInfoExit()
	{
		_atexit_m(&ShareInfoExit);
	}

	internal static unsafe void RegisterMapDriveInfoExit()
	{
		_atexit_m(&MapDriveInfoExit);
	}

	internal static unsafe int MapDriveDataEquals(MapDriveData* self, MapDriveData* Info)
	{
		return (CompareMapDriveData(self, Info) == 0) ? 1 : 0;
	}

	internal static unsafe MapDriveInfo* AssignMapDriveInfo(MapDriveInfo* self, MapDriveInfo* Info)
	{
		if (self == Info)
		{
			return self;
		}
		CopyMapDriveInfo(self, Info);
		return self;
	}

	internal static unsafe int MapDriveInfoEquals(MapDriveInfo* self, MapDriveInfo* Info)
	{
		return (CompareMapDriveInfo(self, Info) == 0) ? 1 : 0;
	}

	/// <summary>
	/// CTime keeps its time value in its first 8 bytes, which are read directly here.
	/// </summary>
	internal static unsafe long GetTimeValue(ATL.CTime* self)
	{
		return *(long*)self;
	}

	/// <summary>
	/// Returns the archive after writing, so several writes can be chained.
	/// </summary>
	internal static unsafe CArchive* SerializeObject(CArchive* ar, CObject* pOb)
	{
		ArchiveWriteObject(ar, pOb);
		return ar;
	}

	internal static unsafe void RegisterActionExit()
	{
		_atexit_m(&ActionExit);
	}

	internal static unsafe CObject* CreateActionRecord()
	{
		void* data = @new(200uL);
		bool constructed = false;
		try
		{
			CObject* result = (data != null) ? (CObject*)ConstructActionRecord((ActionRecord*)data) : null;
			// Set only after construction returns, so the finally block frees the memory only when
			// construction throws.
			constructed = true;
			return result;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor(&OperatorDelete, data);
			}
		}
	}

	/// <summary>
	/// ActionRecord reports the base object runtime class returned by GetObjectRuntimeClass.
	/// </summary>
	internal static unsafe CRuntimeClass* GetActionRuntimeClass()
	{
		return GetObjectRuntimeClass();
	}

	internal static unsafe ActionRecord* FindActionRecord(ushort* hash)
	{
		return LookupActionRecord(hash);
	}

	/// <summary>
	/// Writes the character count as a length prefix, then the raw UTF-16 data at 2 bytes per char.
	/// Example: a 5-character string writes 10 bytes after the prefix.
	/// </summary>
	internal static unsafe CArchive* WriteUnicodeString(CArchive* self, ATL.CStringT* str)
	{
		AfxWriteStringLength(self, (ulong)GetStringLength((ATL.CSimpleStringT*)str), 1u);
		ArchiveWrite(self, GetString((ATL.CSimpleStringT*)str), (uint)(GetStringLength((ATL.CSimpleStringT*)str) * 2L));
		return self;
	}

	/// <summary>
	/// The handle's first field is the buffer pointer, and reading it here does not transfer
	/// ownership.
	/// </summary>
	internal static unsafe sbyte* GetByteBuffer(ATL.ByteBufferHandle* self)
	{
		return *(sbyte**)self;
	}

	internal static unsafe char* GetCharBuffer(ATL.CharBufferHandle* self)
	{
		return *(char**)self;
	}

	/// <summary>
	/// Frees the stored pointer but leaves it in the handle, so the handle must not be used or
	/// freed again afterward. FreeCharBuffer has the same rule.
	/// </summary>
	internal static unsafe void FreeByteBuffer(ATL.ByteBufferHandle* self)
	{
		free(*(void**)self);
	}

	internal static unsafe void FreeCharBuffer(ATL.CharBufferHandle* self)
	{
		free(*(void**)self);
	}

	/// <summary>
	/// Stores a malloc'd block of nBytes in the handle. When malloc returns null, AtlThrow is
	/// raised with a fixed code before the handle is written, so the handle keeps its old value.
	/// </summary>
	internal static unsafe void AllocateByteBuffer(ATL.ByteBufferHandle* self, ulong nBytes)
	{
		void* ptr = malloc(nBytes);
		if (ptr == null)
		{
			AtlThrow(-2147024882);
		}
		*(sbyte**)self = (sbyte*)ptr;
	}

	/// <summary>
	/// nBytes is a byte count even for a char buffer, so n chars need 2n bytes.
	/// </summary>
	internal static unsafe void AllocateCharBuffer(ATL.CharBufferHandle* self, ulong nBytes)
	{
		void* ptr = malloc(nBytes);
		if (ptr == null)
		{
			AtlThrow(-2147024882);
		}
		*(char**)self = (char*)ptr;
	}

	/// <summary>
	/// A null argument raises AfxThrowInvalidArgException before any dereference. Otherwise the
	/// result is 1 when the two values match and 0 when they differ. UIntPointersEqual applies the
	/// same rule to uint.
	/// </summary>
	internal static unsafe int ElementsEqualUShort(ushort* pElement1, ushort* pElement2)
	{
		if (pElement1 == null || pElement2 == null)
		{
			AfxThrowInvalidArgException();
		}
		return ((*pElement1 != *pElement2) ? 0 : 1);
	}

	internal static unsafe CEvent* AsEventBase(CEvGState* self)
	{
		return (CEvent*)self;
	}

	internal static unsafe int IsEventThreadBase(CEvGThBase* self)
	{
		return 1;
	}

	internal static unsafe void ShutdownEventThread(CEvGTh* self)
	{
		ExitThreadInstance((CWinThread*)self);
	}

	/// <summary>
	/// Ends the thread's message loop by posting a quit message with exit code 0. wParam and lParam
	/// are ignored, as they are in OnConnMgrThreadQuit.
	/// </summary>
	internal static unsafe void OnEventThreadQuit(CEvGTh* self, ulong wParam, long lParam)
	{
		PostQuitMessage(0);
	}

	/// <summary>
	/// Follows the same allocate-then-construct pattern as CreateActionRecord with a 232-byte
	/// block: a throwing constructor frees the block, and a null allocation yields null.
	/// </summary>
	internal static unsafe CObject* CreateConnMgrThread()
	{
		void* data = @new(232uL);
		bool constructed = false;
		try
		{
			CObject* result = (data != null) ? (CObject*)ConstructConnMgrThread((ConnMgrThread*)data) : null;
			constructed = true;
			return result;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor(&OperatorDelete, data);
			}
		}
	}

	/// <summary>
	/// ConnMgrThread reports the base window-thread runtime class returned by
	/// GetWinThreadRuntimeClass.
	/// </summary>
	internal static unsafe CRuntimeClass* GetConnMgrRuntimeClass()
	{
		return GetWinThreadRuntimeClass();
	}

	internal static unsafe void OnConnMgrThreadQuit(ConnMgrThread* self, ulong wParam, long lParam)
	{
		PostQuitMessage(0);
	}

	internal static unsafe void SetHotSpotLoggedIn(HotSpot* self, int bLoggedIn)
	{
	}

	internal static unsafe int IsHotSpotManagerReady(HotSpotMgr* self)
	{
		return 1;
	}

	internal static unsafe void SetVpnRunning(Vpn* self, int bRunning)
	{
	}

	internal static unsafe void SetVpnThreadState(Vpn* self, int bThread)
	{
	}

	internal static unsafe int IsVpnStopped(Vpn* self)
	{
		return 0;
	}

	internal static unsafe int ValidateRasEntryName(tagRASENTRYNAMEW* lpTempRasEntryName)
	{
		return 1;
	}

	internal static unsafe int IsCiscoVpnActive(CiscoVpn* self)
	{
		return 0;
	}

	internal static unsafe int CanCiscoVpnConnect(CiscoVpn* self)
	{
		return 0;
	}

	internal static int IsFeatureDisabled()
	{
		return 0;
	}

	internal static unsafe void ClearShareInfoMap(ShareInfoMap* self)
	{
		StringMapRemoveAll((CMapStringToPtr*)self);
	}

	internal static unsafe int IsShareManagerReady(ShareMgr* self)
	{
		return 1;
	}

	internal static unsafe ShareMgr.tagLAUNCH_SHARE_THREAD_INFO* CleanupShareThread(ShareMgr.tagLAUNCH_SHARE_THREAD_INFO* self)
	{
		DestroyShareInfo((ShareInfo*)self);
		return self;
	}

	/// <summary>
	/// Destructor hook. It always destroys the ShareInfo at the start of the thread info, but frees
	/// the storage only when bit 0 of flags is set: flags 1 frees it, flags 0 leaves it to its
	/// owner. The original address is returned either way. DestroyScriptThreadInfo follows the same
	/// flag rule.
	/// </summary>
	internal static unsafe void* DestroyShareThreadInfo(ShareMgr.tagLAUNCH_SHARE_THREAD_INFO* self, uint flags)
	{
		CleanupShareThread(self);
		if ((flags & 1) != 0)
		{
			delete(self);
		}
		return self;
	}

	/// <summary>
	/// Steps an iteration over the map. It writes the current key and ShareInfo pointer and updates
	/// rPosition for the next call.
	/// </summary>
	internal static unsafe void GetShareInfoEntry(ShareInfoMap* self, __POSITION** rPosition, ATL.CStringT* rKey, ShareInfo** rValue)
	{
		StringMapGetNextAssoc((CMapStringToPtr*)self, rPosition, rKey, (void**)rValue);
	}

	internal static unsafe int IsPrintManagerReady(PrintMgr* self)
	{
		return 1;
	}

	internal static unsafe int IsScriptManagerReady(ScriptMgr* self)
	{
		return 1;
	}

	/// <summary>
	/// The thread info begins with a string, which is constructed here in place;
	/// ReleaseScriptThreadInfo or DestroyScriptThreadInfo must destroy it later.
	/// </summary>
	internal static unsafe ScriptMgr.tagLAUNCH_SCRIPTS_THREAD_INFO* InitScriptThreadInfo(ScriptMgr.tagLAUNCH_SCRIPTS_THREAD_INFO* self)
	{
		ConstructString((ATL.CStringT*)self);
		return self;
	}

	internal static unsafe void* DestroyScriptThreadInfo(ScriptMgr.tagLAUNCH_SCRIPTS_THREAD_INFO* self, uint flags)
	{
		DestroyString((ATL.CStringT*)self);
		if ((flags & 1) != 0)
		{
			delete(self);
		}
		return self;
	}

	internal static unsafe void ReleaseScriptThreadInfo(ScriptMgr.tagLAUNCH_SCRIPTS_THREAD_INFO* self)
	{
		DestroyString((ATL.CStringT*)self);
	}

	internal static unsafe void ClearMapDriveInfoMap(MapDriveInfoMap* self)
	{
		StringMapRemoveAll((CMapStringToPtr*)self);
	}

	internal static unsafe int IsMapDriveManagerReady(MapDriveMgr* self)
	{
		return 1;
	}

	internal static unsafe MapDriveMgr.tagLAUNCH_MAP_THREAD_INFO* CleanupMapDriveThread(MapDriveMgr.tagLAUNCH_MAP_THREAD_INFO* self)
	{
		DestroyMapDriveInfo((MapDriveInfo*)self);
		return self;
	}

	internal static unsafe void RequestMapDriveState(MapDriveMgr* self, MapDriveInfo* pInfo, int bStart)
	{
		RunMapDriveStep(self, pInfo, bStart, 1u);
		RunMapDriveStep(self, pInfo, bStart, 3u);
	}

	internal static unsafe void GetMapDriveEntry(MapDriveInfoMap* self, __POSITION** rPosition, ATL.CStringT* rKey, MapDriveInfo** rValue)
	{
		StringMapGetNextAssoc((CMapStringToPtr*)self, rPosition, rKey, (void**)rValue);
	}

	internal static unsafe void RegisterPolicyExit()
	{
		_atexit_m(&PolicyExit);
	}

	/// <summary>
	/// Returns the policy manager's own message map no matter which instance is passed.
	/// </summary>
	internal static unsafe AFX_MSGMAP* GetPolicyMessageMap(PolicyMgr* self)
	{
		return GetPolicyThisMessageMap();
	}

	internal static unsafe void ClearPolicyEventList(PolicyEventList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe void ClearAdapterTimeoutMap(AdapterTimeoutMap* self)
	{
		StringMapRemoveAll((CMapStringToPtr*)self);
	}

	internal static unsafe void ClearPolicyPtrList(PolicyPtrList* self)
	{
		PtrListRemoveAll((CPtrList*)self);
	}

	internal static unsafe int IsAdapterAllowed(PolicyMgr* self, AdapterInfo* info)
	{
		return IsAdapterTimeoutClear(self, info);
	}

	/// <summary>
	/// Returns 1 only when IsAdapterTimeoutClear and IsPolicyEventQueueEmpty both return nonzero
	/// for the adapter. Evaluation stops at the first zero.
	/// </summary>
	internal static unsafe int IsAdapterFullyAllowed(PolicyMgr* self, AdapterInfo* info)
	{
		return (IsAdapterTimeoutClear(self, info) != 0 && IsAdapterTimeoutClear(self, info) != 0 && IsPolicyEventQueueEmpty(self, info) != 0) ? 1 : 0;
	}

	/// <summary>
	/// Takes the pending policy events when the message arrives, and always returns 1.
	/// </summary>
	internal static unsafe long OnPolicyMessage(PolicyMgr* self, ulong wParam, long lParam)
	{
		TakePendingPolicyEvents(self);
		return 1L;
	}

	internal static unsafe void RegisterPolicyMapExit()
	{
		_atexit_m(&PolicyMapExit);
	}

	internal static unsafe void RegisterPolicyDataExit()
	{
		_atexit_m(&PolicyDataExit);
	}

	/// <summary>
	/// Appends the event pointer at the tail of the list. The list holds only the pointer, so the
	/// event must outlive its entry.
	/// </summary>
	internal static unsafe __POSITION* AddEventToList(PolicyEventList* self, CEvG* newElement)
	{
		return PtrListAddTail((CPtrList*)self, newElement);
	}

	internal static unsafe int TryGetAdapterTimeout(AdapterTimeoutMap* self, char* key, PolicyMgr.ADAPTER_IP_TIMEOUT_TAG** rValue)
	{
		return StringMapLookup((CMapStringToPtr*)self, key, (void**)rValue);
	}

	/// <summary>
	/// Returns the address of the key's value slot, so the caller can write the stored timeout
	/// pointer directly.
	/// </summary>
	internal static unsafe PolicyMgr.ADAPTER_IP_TIMEOUT_TAG** GetAdapterTimeoutSlot(AdapterTimeoutMap* self, char* key)
	{
		return (PolicyMgr.ADAPTER_IP_TIMEOUT_TAG**)StringMapGetSlot((CMapStringToPtr*)self, key);
	}

	internal static unsafe void GetAdapterTimeoutEntry(AdapterTimeoutMap* self, __POSITION** rPosition, ATL.CStringT* rKey, PolicyMgr.ADAPTER_IP_TIMEOUT_TAG** rValue)
	{
		StringMapGetNextAssoc((CMapStringToPtr*)self, rPosition, rKey, (void**)rValue);
	}

	internal static unsafe int UIntPointersEqual(uint* pElement1, uint* pElement2)
	{
		if (pElement1 == null || pElement2 == null)
		{
			AfxThrowInvalidArgException();
		}
		return ((*pElement1 != *pElement2) ? 0 : 1);
	}

	internal static unsafe void RegisterEventExit()
	{
		_atexit_m(&EventExit);
	}

	internal static unsafe int IsAddrChangeReady(CEvG_Impl_AddrCh* self)
	{
		return 1;
	}

	internal static unsafe void ResetAddrChange(CEvG_Impl_AddrCh* self)
	{
	}

	internal static unsafe void RegisterRuntimeExit()
	{
		_atexit_m(&RuntimeExit);
	}

	/// <summary>
	/// __native_dllmain_reason uses uint.MaxValue as "not set". This check and the two after it
	/// compare the field against that value, against 1 and against 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllMainReasonSet()
	{
		return __native_dllmain_reason != uint.MaxValue;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllProcessAttach()
	{
		return __native_dllmain_reason == 1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllProcessDetach()
	{
		return __native_dllmain_reason == 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsVcclritReasonSet()
	{
		return __native_vcclrit_reason != uint.MaxValue;
	}

	/// <summary>
	/// Returns true when the DllMain reason is unset, when the vcclrit reason is set, or when the
	/// DllMain reason is neither 1 nor 0. Only reason 1 or 0 with no vcclrit reason set yields
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeModuleUnloading()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
	}

	/// <summary>
	/// Carries both the failure that stopped loading and the one raised later during cleanup, so
	/// neither is lost.
	/// </summary>
	internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
	{
		throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadFailure(string errorMessage)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadFailure(string errorMessage, Exception innerException)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterUninitializer(EventHandler handler)
	{
		CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[SecuritySafeCritical]
	internal static unsafe int KeepAliveCookie(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	[SecuritySafeCritical]
	internal static bool IsStartupPending()
	{
		// True when per-process initializers exist but have not run. It is also true when native
		// initializers exist, have not run, and native startup is still uninitialized.
		return (HasPerProcessInitializers() && !perProcessInitialized) || (HasNativeInitializers() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsNativeFlagSet()
	{
		return nativeFlag;
	}

	/// <summary>
	/// These reset methods return the shared load and unload state to its starting values; they do
	/// no cleanup themselves.
	/// </summary>
	internal static void ResetPendingLoads()
	{
		moduleEntered = 0;
	}

	internal static void ResetUnloadLatch()
	{
		moduleUninitialized = 0;
	}

	internal static void ClearStartupFlag()
	{
		startupFlag = false;
	}

	internal static void ResetLoadProgress()
	{
		loadProgress = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetUnloadProgress()
	{
		unloadProgress = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetRegistrationProgress()
	{
		registrationProgress = CrtImplementationDetails.Progress.State.NotStarted;
	}

	internal static void ResetShutdownProgress()
	{
		shutdownProgress = CrtImplementationDetails.Progress.State.NotStarted;
	}

	/// <summary>
	/// Sets this phase's message before per-process setup, so a failure inside InitializePerProcess
	/// can be reported with this text through GetGcHandleTarget.
	/// </summary>
	[SecurityCritical]
	internal static unsafe void InitializeDefaultDomain(CrtImplementationDetails.LanguageSupport* self)
	{
		SetGcHandleTarget((GcHandleHolder*)self, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializePerProcess();
	}

	/// <summary>
	/// Records its phase message, then registers OnDomainUnload to run when the domain unloads.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* self)
	{
		SetGcHandleTarget((GcHandleHolder*)self, "The C++ module failed to load during registration for the unload events.\n");
		RegisterUninitializer(OnDomainUnload);
	}

	[SecurityCritical]
	internal static void InvokeAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callback, then clears the initialization flags. _cexit and the native startup
	/// reset happen only when native initialization was done by the constructor, so native state
	/// started elsewhere is left alone.
	/// </summary>
	[SecurityCritical]
	internal static unsafe int RunExitCallbacks(void* cookie)
	{
		_exit_callback();
		perProcessInitialized = false;
		if (nativeInitializedByConstructor)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			nativeInitializedByConstructor = false;
		}
		nativeInitialized = false;
		return 0;
	}

	/// <summary>
	/// The Interlocked.Exchange latch lets only the first call after the module was entered go
	/// ahead, even when unloads run at the same time. Each domain decrements domainCount once. The
	/// domain that takes it to 0 also uninitializes the default domain, after running its app exit
	/// callback.
	/// </summary>
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static void OnDomainUnload(object source, EventArgs arguments)
	{
		if (moduleEntered != 0 && Interlocked.Exchange(ref moduleUninitialized, 1) == 0)
		{
			bool lastReference = Interlocked.Decrement(ref domainCount) == 0;
			InvokeAppExitCallback();
			if (lastReference)
			{
				UninitializeDefaultDomain();
			}
		}
	}

	/// <summary>
	/// Undoes the domainCount increment of a failed load, running the same exit steps as
	/// OnDomainUnload but without the latch. If that cleanup throws, both exceptions are thrown
	/// together.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static unsafe void CleanupFailedLoad(CrtImplementationDetails.LanguageSupport* self, Exception innerException)
	{
		try
		{
			bool lastReference = Interlocked.Decrement(ref domainCount) == 0;
			InvokeAppExitCallback();
			if (lastReference)
			{
				UninitializeDefaultDomain();
			}
		}
		catch (Exception nestedException)
		{
			ThrowNestedLoadFailure(innerException, nestedException);
		}
	}

	[SecurityCritical]
	internal static unsafe CrtImplementationDetails.LanguageSupport* AllocateLanguageHandle(CrtImplementationDetails.LanguageSupport* self)
	{
		AllocateGcHandle((GcHandleHolder*)self);
		return self;
	}

	[SecurityCritical]
	internal static unsafe void FreeLanguageHandle(CrtImplementationDetails.LanguageSupport* self)
	{
		FreeGcHandle((GcHandleHolder*)self);
	}

	/// <summary>
	/// The GC handle holds the current phase message throughout, so the ModuleLoadException reports
	/// which phase failed.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	internal static unsafe void LoadNativeModule(CrtImplementationDetails.LanguageSupport* self)
	{
		bool incremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetGcHandleTarget((GcHandleHolder*)self, "The C++ module failed to load.\n");
			// The increment sits in the finally block of a constrained region, so a thread abort
			// cannot cut it off halfway. The incremented flag records whether a failure must undo
			// it.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref domainCount);
				incremented = true;
			}
			InitializeModule(self);
		}
		catch (Exception innerException)
		{
			// Only a load that counted itself in domainCount is cleaned up. Either way, the
			// failure is rethrown with the last phase message that was set.
			if (incremented)
			{
				CleanupFailedLoad(self, innerException);
			}
			ThrowModuleLoadFailure(GetGcHandleTarget((GcHandleHolder*)self), innerException);
		}
	}

	/// <summary>
	/// The GCHandle is stored as a raw long in the holder's first 8 bytes. Its target stays null
	/// until SetGcHandleTarget assigns one.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal static unsafe GcHandleHolder* AllocateGcHandle(GcHandleHolder* self)
	{
		IntPtr handlePointer = (IntPtr)GCHandle.Alloc(null);
		*(long*)self = (long)handlePointer.ToPointer();
		return self;
	}

	/// <summary>
	/// Frees the handle and zeroes the stored value. The holder must have been allocated, and must
	/// not be freed twice.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeGcHandle(GcHandleHolder* self)
	{
		((GCHandle)new IntPtr(*(long*)self)).Free();
		*(long*)self = 0L;
	}

	/// <summary>
	/// Requires an allocated handle. Each call replaces the target, so only the most recent phase
	/// message remains.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe GcHandleHolder* SetGcHandleTarget(GcHandleHolder* self, string t)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(long*)self);
		handle.Target = t;
		return self;
	}

	/// <summary>
	/// Casts the target to string, so the holder may only ever hold a string or null.
	/// </summary>
	[SecuritySafeCritical]
	internal static unsafe string GetGcHandleTarget(GcHandleHolder* self)
	{
		return (string)((GCHandle)new IntPtr(*(long*)self)).Target;
	}

	/// <summary>
	/// Returns the boxed GCHandle rebuilt from lockObjectHandle, or null when no handle is stored.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ValueType GetLockHandle()
	{
		if (lockObjectHandle != null)
		{
			IntPtr value = new IntPtr(lockObjectHandle);
			return (ValueType)GCHandle.FromIntPtr(value);
		}
		return null;
	}

	/// <summary>
	/// Clears the handle field before AllocateLockHandle stores a new one for value; the previous
	/// handle is not freed here.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void SetLockObject(object value)
	{
		lockObjectHandle = null;
		AllocateLockHandle(value);
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLockObject()
	{
		return GetLockObject() != null;
	}

	/// <summary>
	/// The first scope creates the lock object and resets the count, and each acquire adds one.
	/// Example: two acquires give a count of 2, and two ReleaseLockScope calls bring it back to 0
	/// and free the lock object.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void AcquireLockScope()
	{
		if (!HasLockObject())
		{
			SetLockObject(new object());
			lockScopeCount = 0;
		}
		lockScopeCount++;
	}

	/// <summary>
	/// Calls must pair with AcquireLockScope; the lock object is freed only when the count returns
	/// exactly to 0.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static void ReleaseLockScope()
	{
		lockScopeCount--;
		if (lockScopeCount == 0)
		{
			FreeLockObject();
		}
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void EnterLock()
	{
		Monitor.Enter(GetLockObject());
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ExitLock()
	{
		Monitor.Exit(GetLockObject());
	}

	/// <summary>
	/// Enters the monitor only if a lock object exists; otherwise it returns false without
	/// blocking. A true result must be paired with TryExitLock.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (HasLockObject())
		{
			EnterLock();
			result = true;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (HasLockObject())
		{
			ExitLock();
			result = true;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static bool AcquireAndCheckLock()
	{
		AcquireLockScope();
		return HasLockObject();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static void ReleaseLockCount()
	{
		ReleaseLockScope();
	}

	/// <summary>
	/// Allocates the exit list: 256 bytes hold 32 pointers of 8 bytes each, hence __exit_list_size
	/// 32. The begin pointer is stored encoded, and setting end equal to begin marks the list as
	/// empty. Returns 1 only when a lock object is available; otherwise nothing is allocated and 0
	/// is returned.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_m()
	{
		int result = 0;
		if (AcquireAndCheckLock())
		{
			IntPtr block = Marshal.AllocHGlobal(256);
			__onexitbegin_m = EncodePointer(block.ToPointer());
			__onexitend_m = __onexitbegin_m;
			__exit_list_size = 32uL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Does the same 32-entry, 256-byte allocation for the app-domain exit list. It returns 1 even
	/// when no lock object exists and nothing was allocated.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe int _initatexit_app_domain()
	{
		if (AcquireAndCheckLock())
		{
			IntPtr block = Marshal.AllocHGlobal(256);
			__onexitbegin_app_domain = EncodePointer(block.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// The incoming pointer value is treated as a metadata token. It is resolved against this
	/// module's handle, and the method's real function pointer is returned.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		IntPtr functionPointer = GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken).GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	internal static unsafe void RegisterFinalExit()
	{
		_atexit_m(&FinalExit);
	}
}
