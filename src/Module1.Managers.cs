/*
 * Creates the shared runtime-class and message-map records that native objects point at, building
 * each on first request and keeping it in a static field. It also tracks every ActionRecord
 * constructed here, so one can be found later by its hash text. The counter accessors read a
 * CRuleCounter by offset rather than through fields.
 */
using System;
using System.Collections.Generic;
using ATL;

internal partial class Module1
{
	/// <summary>
	/// The list holds raw addresses in construction order. A listed record must stay where it is,
	/// and when two records share a hash, the earlier one is returned.
	/// </summary>
	private static readonly List<IntPtr> actionRecords = new List<IntPtr>();

	private static unsafe CRuntimeClass* actionRecordClass;

	private static unsafe CRuntimeClass* connMgrThreadClass;

	private static unsafe AFX_MSGMAP* policyMessageMap;

	internal static unsafe int TestCounterFlag(CRuleCounter* self, uint mask)
	{
		return IsCounterFlagSet(self, (CRuleCounter.counterData_t*)self, mask);
	}

	internal static unsafe int GetCounterCount(CRuleCounter* self)
	{
		return ((int*)self)[1];
	}

	internal static unsafe ActionRecord* ConstructActionRecord(ActionRecord* self)
	{
		if (actionRecordClass == null)
		{
			actionRecordClass = NewRuntimeClass("ActionRecord", sizeof(ActionRecord), GetObjectRuntimeClass());
		}
		// Zeroing comes first, so bytes beyond the class pointer and the hash string start at 0. A
		// class pointer written before this would be wiped.
		ClearMemory(self, sizeof(ActionRecord));
		*(CRuntimeClass**)self = actionRecordClass;
		ConstructString((CStringT*)((byte*)self + 8));
		actionRecords.Add((IntPtr)self);
		return self;
	}

	internal static unsafe ActionRecord* LookupActionRecord(ushort* hash)
	{
		foreach (IntPtr record in actionRecords)
		{
			if (CompareString((CStringT*)((byte*)record + 8), (char*)hash) == 0)
			{
				return (ActionRecord*)record;
			}
		}
		return null;
	}

	internal static unsafe ConnMgrThread* ConstructConnMgrThread(ConnMgrThread* self)
	{
		if (connMgrThreadClass == null)
		{
			connMgrThreadClass = NewRuntimeClass("ConnMgrThread", sizeof(ConnMgrThread), GetWinThreadRuntimeClass());
		}
		ClearMemory(self, sizeof(ConnMgrThread));
		*(CRuntimeClass**)self = connMgrThreadClass;
		return self;
	}

	// a message map with no base map: an entry for each message and its handler, then a zero entry
	internal static unsafe AFX_MSGMAP* BuildMessageMap(uint[] messages, void*[] handlers)
	{
		void** map = (void**)@new(16uL);
		// Entries are 32 bytes, with the message at 0 and the handler at 24, plus one zeroed
		// closing entry. For example, three messages take 128 bytes, and the last 32 are all zero.
		byte* entries = (byte*)@new((ulong)((messages.Length + 1) * 32));
		ClearMemory(entries, (messages.Length + 1) * 32);
		for (int i = 0; i < messages.Length; i++)
		{
			*(uint*)(entries + i * 32) = messages[i];
			*(void**)(entries + i * 32 + 24) = handlers[i];
		}
		map[0] = null;
		map[1] = entries;
		return (AFX_MSGMAP*)map;
	}

	internal static unsafe AFX_MSGMAP* GetPolicyThisMessageMap()
	{
		if (policyMessageMap == null)
		{
			policyMessageMap = BuildMessageMap(new uint[] { 0x400 }, new void*[] { (delegate*<PolicyMgr*, ulong, long, long>)&OnPolicyMessage });
		}
		return policyMessageMap;
	}
}
