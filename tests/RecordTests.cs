/*
 * Drives the module's record types, maps, lists and containers, built in zeroed native memory,
 * through their equality, assignment, lookup and cleanup functions. Record fills five string
 * fields with fixed texts and varies only the last, so a mismatch there shows that each comparison
 * reaches the fifth field. Several tests reinterpret one object as another type or read counts and
 * pointers at fixed offsets, which relies on those layouts agreeing. Maps and lists are filled by
 * module calls and then walked, drained or cleared to check what they hold.
 */
using ATL;
using Xunit;

public unsafe class RecordTests
{
	private static readonly string[] Fields = { "name", "path", "user", "domain", "note" };

	/// <summary>
	/// Gives five CStrings; the fifth is "note" unless last is passed, so two records can differ
	/// there alone.
	/// </summary>
	private static T* Record<T>(string last = "note") where T : unmanaged
	{
		return Native.Strings<T>(Fields[0], Fields[1], Fields[2], Fields[3], last);
	}

	[Fact]
	public void RuleCountersAndMarks()
	{
		// The int at index 1 is the counter's value; the flag calls receive the counter itself as
		// its data block, so flag 1 enables and disables it while the value stays 7.
		CRuleCounter* counter = Native.New<CRuleCounter>();
		((int*)counter)[1] = 7;
		Assert.Equal(0, Module1.IsCounterEnabled(counter));
		Module1.SetCounterFlag(counter, (CRuleCounter.counterData_t*)counter, 1);
		Assert.Equal(1, Module1.IsCounterEnabled(counter));
		Assert.Equal(7, Module1.GetCounterValue(counter));
		Module1.ClearCounterFlag(counter, (CRuleCounter.counterData_t*)counter, 1);
		Assert.Equal(0, Module1.IsCounterEnabled(counter));

		// A mark with a non-empty uid reports set and matches only the identical uid text.
		CRuleCounterMark* mark = Native.Strings<CRuleCounterMark>("uid-1");
		Assert.Equal(1, Module1.IsRuleMarkSet(mark));
		Assert.Equal(1, Module1.IsRuleMarkMatching(mark, Native.Strings<CStringT>("uid-1")));
		Assert.Equal(0, Module1.IsRuleMarkMatching(mark, Native.Strings<CStringT>("uid-2")));

		// The slot is keyed by the mark's own uid text, so a lookup by "uid-1" returns the same
		// pointer until ClearPointerMap empties the map.
		StringPtrMap* marks = Native.New<StringPtrMap>();
		*Module1.StringMapGetSlot((CMapStringToPtr*)marks, Module1.GetString((CSimpleStringT*)Module1.ToRuleUidPointer(mark))) = mark;
		CRuleCounterMark* found = null;
		fixed (char* uid = "uid-1")
		{
			Assert.Equal(1, Module1.TryLookupRuleMark(marks, uid, &found));
			Assert.True(found == mark);
			Module1.ClearPointerMap(marks);
			Assert.Equal(0, Module1.TryLookupRuleMark(marks, uid, &found));
		}
	}

	[Fact]
	public void EmptyRuleMarkMatchesNothing()
	{
		// After reset the uid is empty: the mark reports unset, and even an empty uid does not
		// match it.
		CRuleCounterMark* mark = Native.Strings<CRuleCounterMark>("uid-1");
		Module1.ResetRuleMark(mark);
		Assert.Equal(0, Module1.IsRuleMarkSet(mark));
		Assert.Equal(0, Module1.IsRuleMarkMatching(mark, Native.Strings<CStringT>("")));
		Module1.ReleaseRuleMark(mark);
	}

	[Fact]
	public void InfoRecords()
	{
		// Each equality returns 0 when only the fifth field differs and 1 when all five agree.
		Assert.Equal(0, Module1.ShareDataEquals(Record<ShareData>(), Record<ShareData>("other")));
		Assert.Equal(1, Module1.ShareDataEquals(Record<ShareData>(), Record<ShareData>()));
		Assert.Equal(0, Module1.HotSpotInfoEquals(Record<HotSpotInfo>(), Record<HotSpotInfo>("other")));
		Assert.Equal(0, Module1.AreActDBInfosEqual(Record<ActDBInfo>(), Record<ActDBInfo>("other")));
		Assert.Equal(0, Module1.MapDriveDataEquals(Record<MapDriveData>(), Record<MapDriveData>("other")));

		// AssignShareInfo returns its destination and makes it equal to a fresh record; assigning
		// share to itself keeps field 4 as "note".
		ShareInfo* share = Record<ShareInfo>("other");
		Assert.Equal(0, Module1.ShareInfoEquals(Record<ShareInfo>(), share));
		Assert.True(Module1.AssignShareInfo(share, Record<ShareInfo>()) == share);
		Assert.Equal(1, Module1.ShareInfoEquals(Record<ShareInfo>(), share));
		Assert.True(Module1.AssignShareInfo(share, share) == share);
		Assert.Equal("note", Native.Text((CStringT*)share + 4));

		// Each Assign function returns its destination, which goes straight into the matching
		// equality check.
		VPNInfo* vpn = Record<VPNInfo>("other");
		Assert.Equal(0, Module1.VpnInfoEquals(Record<VPNInfo>(), vpn));
		Assert.Equal(1, Module1.VpnInfoEquals(Record<VPNInfo>(), Module1.AssignVpnInfo(vpn, Record<VPNInfo>())));
		MapDriveInfo* drive = Record<MapDriveInfo>("other");
		Assert.Equal(0, Module1.MapDriveInfoEquals(Record<MapDriveInfo>(), drive));
		Assert.Equal(1, Module1.MapDriveInfoEquals(Record<MapDriveInfo>(), Module1.AssignMapDriveInfo(drive, Record<MapDriveInfo>())));
		HttpInfo* http = Record<HttpInfo>("other");
		Assert.Equal(0, Module1.AreHttpInfosEqual(Record<HttpInfo>(), http));
		Assert.Equal(1, Module1.AreHttpInfosEqual(Record<HttpInfo>(), Module1.AssignHttpInfo(http, Record<HttpInfo>())));
		ContDBInfo* content = Record<ContDBInfo>("other");
		Assert.Equal(0, Module1.AreContDBInfosEqual(Record<ContDBInfo>(), content));
		Assert.Equal(1, Module1.AreContDBInfosEqual(Record<ContDBInfo>(), Module1.AssignContDBInfo(content, Record<ContDBInfo>())));
		ConnRuleInfo* rule = Record<ConnRuleInfo>("other");
		Assert.Equal(0, Module1.AreConnRuleInfosEqual(Record<ConnRuleInfo>(), rule));
		Assert.Equal(1, Module1.AreConnRuleInfosEqual(Record<ConnRuleInfo>(), Module1.AssignConnRuleInfo(rule, Record<ConnRuleInfo>())));

		// CopyFrom receives zeroed memory as its destination and must fill it so the result
		// compares equal to a fresh record.
		MapDriveData* data = Native.New<MapDriveData>();
		MapDriveData.CopyFrom(data, Record<MapDriveData>());
		Assert.Equal(1, Module1.MapDriveDataEquals(Record<MapDriveData>(), data));
		MapDriveData.Release(data);
		// The copied column spec must carry its second string, "120", in field 1.
		PeerInfoDisplayList.ColumnSpec* column = Native.New<PeerInfoDisplayList.ColumnSpec>();
		PeerInfoDisplayList.ColumnSpec.CopyFrom(column, Native.Strings<PeerInfoDisplayList.ColumnSpec>("Name", "120"));
		Assert.Equal("120", Native.Text((CStringT*)column + 1));
		PeerInfoDisplayList.ColumnSpec.Release(column);
		CStringT* text = Native.New<CStringT>();
		CStringT.CopyFrom(text, Native.Strings<CStringT>("copied"));
		Assert.Equal("copied", Native.Text(text));
		CStringT.Release(text);
	}

	[Fact]
	public void ShareDriveAndScriptManagers()
	{
		// Each share is stored under its own name, so an entry's fifth field equals its key.
		ShareInfoMap* shares = Native.New<ShareInfoMap>();
		foreach (string name in new[] { "docs", "music", "photos" })
		{
			fixed (char* key = name)
			{
				*Module1.StringMapGetSlot((CMapStringToPtr*)shares, key) = Record<ShareInfo>(name);
			}
		}
		// The walk starts from position -1; each GetShareInfoEntry call yields one key and value
		// and advances the position until it becomes null, and the expected text fixes the order
		// for these three keys.
		__POSITION* position = (__POSITION*)(-1);
		CStringT* key2 = Native.Strings<CStringT>("");
		string walked = "";
		while (position != null)
		{
			ShareInfo* share;
			Module1.GetShareInfoEntry(shares, &position, key2, &share);
			walked += Native.Text(key2) + "=" + Native.Text((CStringT*)share + 4) + ";";
		}
		Assert.Equal("docs=docs;music=music;photos=photos;", walked);
		// Clearing sets the map count at offset 8 to 0.
		Module1.ClearShareInfoMap(shares);
		Assert.Equal(0L, ((long*)shares)[1]);

		MapDriveMgr* drives = Native.New<MapDriveMgr>();
		MapDriveInfo* drive = Record<MapDriveInfo>();
		// Requesting state 1 stores the drive under its first field, "name", as the only entry;
		// requesting 0 removes it, so the next walk yields null.
		Module1.RequestMapDriveState(drives, drive, 1);
		position = (__POSITION*)(-1);
		MapDriveInfo* started;
		Module1.GetMapDriveEntry((MapDriveInfoMap*)drives, &position, key2, &started);
		Assert.True(started == drive && position == null);
		Assert.Equal("name", Native.Text(key2));
		Module1.RequestMapDriveState(drives, drive, 0);
		position = (__POSITION*)(-1);
		Module1.GetMapDriveEntry((MapDriveInfoMap*)drives, &position, key2, &started);
		Assert.True(started == null);
		Module1.ClearMapDriveInfoMap((MapDriveInfoMap*)drives);

		// The thread info blocks are built as records; destroying with flag 1 returns the pointer
		// passed in.
		ShareMgr.tagLAUNCH_SHARE_THREAD_INFO* shareThread = (ShareMgr.tagLAUNCH_SHARE_THREAD_INFO*)Record<ShareInfo>();
		Assert.True(Module1.DestroyShareThreadInfo(shareThread, 1) == shareThread);
		Module1.CleanupMapDriveThread((MapDriveMgr.tagLAUNCH_MAP_THREAD_INFO*)Record<MapDriveInfo>());
		// A fresh script thread info starts with an empty first string.
		ScriptMgr.tagLAUNCH_SCRIPTS_THREAD_INFO* script = Module1.InitScriptThreadInfo(Native.New<ScriptMgr.tagLAUNCH_SCRIPTS_THREAD_INFO>());
		Assert.Equal("", Native.Text(script));
		Module1.DestroyScriptThreadInfo(script, 1);
	}

	[Fact]
	public void PolicyManager()
	{
		// A zeroed manager has no timeouts and no events, so the adapter is fully allowed.
		PolicyMgr* policy = Native.New<PolicyMgr>();
		AdapterInfo* adapter = Record<AdapterInfo>();
		Assert.Equal(1, Module1.IsAdapterFullyAllowed(policy, adapter));
		// A timeout stored under the adapter's first field is found again by that name and makes
		// IsAdapterAllowed return 0 until the timeout map is cleared.
		fixed (char* name = "name")
		{
			*Module1.GetAdapterTimeoutSlot((AdapterTimeoutMap*)policy, name) = (PolicyMgr.ADAPTER_IP_TIMEOUT_TAG*)adapter;
			PolicyMgr.ADAPTER_IP_TIMEOUT_TAG* timeout;
			Assert.Equal(1, Module1.TryGetAdapterTimeout((AdapterTimeoutMap*)policy, name, &timeout));
			Assert.True(timeout == adapter);
		}
		Assert.Equal(0, Module1.IsAdapterAllowed(policy, adapter));
		Module1.ClearAdapterTimeoutMap((AdapterTimeoutMap*)policy);
		Assert.Equal(1, Module1.IsAdapterAllowed(policy, adapter));

		// The event list lives 16 bytes into the manager; one pending event is enough to block
		// full allowance.
		PolicyEventList* events = (PolicyEventList*)((byte*)policy + 16);
		Module1.AddEventToList(events, Native.New<CEvG>());
		Assert.Equal(0, Module1.IsAdapterFullyAllowed(policy, adapter));
		// the policy message, delivered through the manager's message map, takes the events
		AFX_MSGMAP_ENTRY* entry = ((AFX_MSGMAP_ENTRY**)Module1.GetPolicyMessageMap(policy))[1];
		// The map's first entry carries message 0x400, and its handler at pointer index 3 returns
		// 1 and leaves no pending events.
		Assert.Equal(0x400u, *(uint*)entry);
		Assert.Equal(1L, ((delegate*<PolicyMgr*, ulong, long, long>)((void**)entry)[3])(policy, 0, 0));
		Assert.Equal(1, Module1.IsAdapterFullyAllowed(policy, adapter));
		Module1.AddEventToList(events, Native.New<CEvG>());
		// ClearPolicyEventList empties a list the handler has not seen, with the same result.
		Module1.ClearPolicyEventList(events);
		Assert.Equal(1, Module1.IsAdapterFullyAllowed(policy, adapter));
	}

	[Fact]
	public void PointerLists()
	{
		// Strings come off the head in the order they were added.
		StringList* list = Native.New<StringList>();
		CStringT* first = Native.Strings<CStringT>("first"), second = Native.Strings<CStringT>("second");
		Module1.AddTailElement(list, first);
		Module1.AddTailElement(list, second);
		Assert.True(Module1.RemoveHeadElement((StringQueue*)list) == first);
		Assert.True(Module1.RemoveHeadElement((StringQueue*)list) == second);

		// Worked order: a and c are added, b inserted at c's position goes before c, and c
		// inserted at null goes to the head, giving c, a, b, c read from each rule's fifth field.
		OrderedConnRuleList* rules = Native.New<OrderedConnRuleList>();
		ConnRuleInfo* a = Record<ConnRuleInfo>("a"), b = Record<ConnRuleInfo>("b"), c = Record<ConnRuleInfo>("c");
		Module1.AddTailConnRule((ConnRuleList*)rules, a);
		__POSITION* atC = Module1.AddTailConnRule((ConnRuleList*)rules, c);
		Module1.InsertConnRuleAt(rules, atC, b);
		Module1.InsertConnRuleAt(rules, null, c);
		string order = "";
		// The long at index 2 is the element count, so the loop drains the list.
		while (((long*)rules)[2] != 0)
		{
			order += Native.Text((CStringT*)Module1.RemoveHeadElement((StringQueue*)rules) + 4);
		}
		Assert.Equal("cabc", order);

		// The list holds a separate string with the same text, not the pointer it was given.
		CStrEncList* encoded = Native.New<CStrEncList>();
		Module1.AddStrEncEntry(encoded, first);
		CStringT* entry = Module1.RemoveHeadElement((StringQueue*)encoded);
		Assert.True(entry != first);
		Assert.Equal("first", Native.Text(entry));

		// Null attribute entries are accepted; ClearList then sets the count to 0 and the head
		// pointer to null.
		Module1.AddTailParentAttribute((ParentAttributeList*)list, null);
		Module1.AddTailActionAttribute((ActionAttributeList*)list, null);
		Module1.ClearList(list);
		Assert.Equal(0L, ((long*)list)[2]);
		Assert.True(*(void**)list == null);
	}

	[Fact]
	public void ActionRecords()
	{
		// FindActionRecord finds the created record by the string 8 bytes into it and gives null
		// for an unknown hash.
		CObject* record = Module1.CreateActionRecord();
		Module1.SetStringText((CStringT*)((byte*)record + 8), "a1b2");
		fixed (char* hash = "a1b2")
		{
			Assert.True(Module1.FindActionRecord((ushort*)hash) == record);
		}
		fixed (char* hash = "zz")
		{
			Assert.True(Module1.FindActionRecord((ushort*)hash) == null);
		}

		// The archive keeps its buffer pointer at offset 0 and byte count at offset 8; the bytes
		// hold the length 12 as a 16-bit value, the class name "ActionRecord", two zero bytes and
		// then "ab" in UTF-16 after a four-byte prefix.
		CArchive* archive = Native.New<CArchive>();
		Assert.True(Module1.SerializeObject(archive, record) == archive);
		Module1.SerializeObject(archive, null);
		Module1.WriteUnicodeString(archive, Native.Strings<CStringT>("ab"));
		byte[] written = new byte[((long*)archive)[1]];
		System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)(*(byte**)archive), written, 0, written.Length);
		Assert.Equal(new byte[] { 12, 0, (byte)'A', (byte)'c', (byte)'t', (byte)'i', (byte)'o', (byte)'n', (byte)'R', (byte)'e', (byte)'c', (byte)'o', (byte)'r', (byte)'d', 0, 0, 0xFF, 0xFE, 0xFF, 2, (byte)'a', 0, (byte)'b', 0 }, written);
		// The action class reports the same runtime class as the base object.
		Assert.True(Module1.GetActionRuntimeClass() == Module1.GetObjectRuntimeClass());

		ActionData* data = Native.New<ActionData>();
		// Initialization fills the word array, with its data pointer at offset 0 and count at
		// offset 8, with this fixed sequence; RemoveAllWords sets the count to 0.
		Module1.InitializeActionData(data);
		ushort[] groups = new ushort[((long*)data)[1]];
		for (int i = 0; i < groups.Length; i++)
		{
			groups[i] = (*(ushort**)data)[i];
		}
		Assert.Equal(new ushort[] { 3, 0, 2, 1, 4, 3, 11, 4, 5, 1, 6, 1, 7, 1, 8, 1, 10 }, groups);
		Module1.RemoveAllWords((CWordArray*)data);
		Assert.Equal(0L, ((long*)data)[1]);

		// Destroying with flag 1 returns the pointer passed in.
		tagACTION_ATTRIBUTE_ST* attribute = Native.Strings<tagACTION_ATTRIBUTE_ST>("name", "value");
		Assert.True(Module1.DestroyActionAttribute(attribute, 1) == attribute);
		Module1.ResetParentAttribute((tagPARENT_ATTRIBUTE_ST*)Native.Strings<tagACTION_ATTRIBUTE_ST>("name", "value"));
	}

	[Fact]
	public void ProcessList()
	{
		// Each ProcessItem spans three longs, so 72 bytes hold three items; longs 1 to 9 show
		// which item each copy came from.
		ProcessItem* items = Native.New<ProcessItem>(72), copies = Native.New<ProcessItem>(72);
		for (int i = 0; i < 9; i++)
		{
			((long*)items)[i] = i + 1;
		}
		// Both copies return the end of the destination range: two items give copies + 2, one more
		// gives copies + 3, and together they reproduce all nine longs.
		Assert.True(Module1.CopyRangeToDest(items, items + 2, copies) == copies + 2);
		Assert.True(Module1.CopyRangeWithAllocator(items + 2, items + 3, copies + 2, null) == copies + 3);
		Assert.Equal(new long[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, new[] { ((long*)copies)[0], ((long*)copies)[1], ((long*)copies)[2], ((long*)copies)[3], ((long*)copies)[4], ((long*)copies)[5], ((long*)copies)[6], ((long*)copies)[7], ((long*)copies)[8] });

		// The vector's begin pointer is at offset 0, so element 2 is copies + 2.
		std.ProcessItemVector* vector = Native.New<std.ProcessItemVector>();
		*(ProcessItem**)vector = copies;
		Assert.True(Module1.GetElementAt(vector, 2) == copies + 2);
		std.ProcessItemIterator at = default, end = default;
		// Advancing the iterator at copies by 2 lands on the iterator at copies + 2.
		Module1.SetItemIterator(&at, copies, null);
		Module1.SetItemIterator(&end, copies + 2, null);
		Assert.True(Module1.IsIteratorNotEqual(&at, &end));
		Assert.True(Module1.IsIteratorEqual(Module1.AdvanceItemIterator(&at, 2), &end));
		ProcessItem* item = Native.New<ProcessItem>();
		// Constructing from item 1 (first long 4) and then assigning from item 2 (first long 7)
		// leaves 7, so the assignment overwrites.
		Module1.ConstructItemAt(null, item, copies + 1);
		Module1.AssignItemAt(null, item, copies + 2);
		Assert.Equal(7L, ((long*)item)[0]);

		std.StringSet* keys = Native.New<std.StringSet>();
		std.StringSetInsertResult first, again, other;
		// The byte at offset 8 of each result is the inserted flag: the two new keys give 1, while
		// the repeated "svchost.exe" gives 0, returns the first node and leaves the count at 2.
		Module1.InsertKeyAt(keys, &first, (std.StringSetKey*)Native.Strings<CStringT>("svchost.exe"));
		Module1.InsertKeyAt(keys, &other, (std.StringSetKey*)Native.Strings<CStringT>("explorer.exe"));
		Module1.InsertKeyAt(keys, &again, (std.StringSetKey*)Native.Strings<CStringT>("svchost.exe"));
		Assert.Equal(new byte[] { 1, 1, 0 }, new[] { ((byte*)&first)[8], ((byte*)&other)[8], ((byte*)&again)[8] });
		Assert.Equal(2L, ((long*)keys)[1]);
		Assert.True(*(void**)&again == *(void**)&first);
		std.StringSetConstIterator node;
		// The node from the duplicate insert still yields the stored key text.
		Module1.SetNodePointer(&node, *(std.StringTree._Node**)&again, null);
		Assert.Equal("svchost.exe", Native.Text(Module1.GetValuePointer(&node)));
	}
}
