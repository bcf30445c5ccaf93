using ATL;

// The info records: ShareData, ShareInfo, VPNInfo, HotSpotInfo, MapDriveInfo, HttpInfo, ActDBInfo, ContDBInfo,
// ConnRuleInfo, AdapterInfo and MapDriveData are five CStrings, ColumnSpec two. One compare, one copy and one
// destroy serve them all.
internal partial class Module1
{
	// the first non-zero Compare of the fields
	internal static unsafe int CompareRecordFields(ManagedString* a, ManagedString* b, int count)
	{
		for (int i = 0; i < count; i++)
		{
			int order = bbjb(a + i, bbfd((StringRefHeader*)(b + i)));
			if (order != 0)
			{
				return order;
			}
		}
		return 0;
	}

	// assigns each live field of dest from src, or constructs it as a copy when construct is set
	internal static unsafe void CopyRecordFields(ManagedString* dest, ManagedString* src, int count, bool construct)
	{
		for (int i = 0; i < count; i++)
		{
			if (construct)
			{
				bbff(dest + i, src + i);
			}
			else
			{
				SetStringText(dest + i, bbfd((StringRefHeader*)(src + i)), bbfe((StringRefHeader*)(src + i)));
			}
		}
	}

	internal static unsafe void DestroyRecordFields(ManagedString* record, int count)
	{
		for (int i = 0; i < count; i++)
		{
			bbfg(record + i);
		}
	}

	internal static unsafe int azrd(ShareData* a, ShareData* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int azri(ShareInfo* a, ShareInfo* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int azsy(VPNInfo* a, VPNInfo* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int azul(HotSpotInfo* a, HotSpotInfo* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int azyy(MapDriveData* a, MapDriveData* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int azzd(MapDriveInfo* a, MapDriveInfo* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int axyy(HttpInfo* a, HttpInfo* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int azcw(ActDBInfo* a, ActDBInfo* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int azdb(ContDBInfo* a, ContDBInfo* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe int azle(ConnRuleInfo* a, ConnRuleInfo* b)
	{
		return CompareRecordFields((ManagedString*)a, (ManagedString*)b, 5);
	}

	internal static unsafe void azrh(ShareInfo* dest, ShareInfo* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 5, false);
	}

	internal static unsafe void azsx(VPNInfo* dest, VPNInfo* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 5, false);
	}

	internal static unsafe void azzc(MapDriveInfo* dest, MapDriveInfo* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 5, false);
	}

	internal static unsafe void axxb(AdapterInfo* dest, AdapterInfo* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 5, false);
	}

	internal static unsafe void axyx(HttpInfo* dest, HttpInfo* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 5, false);
	}

	internal static unsafe void azda(ContDBInfo* dest, ContDBInfo* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 5, false);
	}

	internal static unsafe void azld(ConnRuleInfo* dest, ConnRuleInfo* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 5, false);
	}

	internal static unsafe void azyv(MapDriveData* dest, MapDriveData* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 5, true);
	}

	internal static unsafe void bbsq(PeerInfoDisplayList.ColumnSpec* dest, PeerInfoDisplayList.ColumnSpec* src)
	{
		CopyRecordFields((ManagedString*)dest, (ManagedString*)src, 2, true);
	}

	internal static unsafe void azrf(ShareInfo* record)
	{
		DestroyRecordFields((ManagedString*)record, 5);
	}

	internal static unsafe void azza(MapDriveInfo* record)
	{
		DestroyRecordFields((ManagedString*)record, 5);
	}

	internal static unsafe void apde(MapDriveData* record)
	{
		DestroyRecordFields((ManagedString*)record, 5);
	}

	internal static unsafe void bbsr(PeerInfoDisplayList.ColumnSpec* record)
	{
		DestroyRecordFields((ManagedString*)record, 2);
	}
}
