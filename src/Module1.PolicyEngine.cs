// Stand-in for the policy engine, which is not in this code: an adapter is allowed unless its first field has
// a timeout entry, and fully allowed when no policy event is pending; the policy message takes the events.
using ATL;

internal partial class Module1
{
	internal static unsafe int IsAdapterTimeoutClear(PolicyMgr* self, AdapterInfo* info)
	{
		void* timeout;
		// Returns 1 only when the first string of info has no entry in the map; the pointer found
		// is thrown away.
		return (StringMapLookup((CMapStringToPtr*)self, GetString((CSimpleStringT*)info), &timeout) == 0) ? 1 : 0;
	}

	internal static unsafe int IsPolicyEventQueueEmpty(PolicyMgr* self, AdapterInfo* info)
	{
		// Reads the 64-bit word at byte offset 32 of the manager; zero means no event is pending.
		return (((long*)self)[4] == 0L) ? 1 : 0;
	}

	internal static unsafe void TakePendingPolicyEvents(PolicyMgr* self)
	{
		PtrListRemoveAll((CPtrList*)((byte*)self + 16));
	}
}
