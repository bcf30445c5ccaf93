using ATL;

// The info records: ShareData, ShareInfo, VPNInfo, HotSpotInfo, MapDriveInfo, HttpInfo, ActDBInfo, ContDBInfo,
// ConnRuleInfo, AdapterInfo and MapDriveData are five CStrings, ColumnSpec two. One compare, one copy and one
// destroy serve them all.
internal partial class Module1
{
	// the first non-zero Compare of the fields
	internal static unsafe int CompareRecordFields(CStringT* a, CStringT* b, int count)
	{
		for (int i = 0; i < count; i++)
		{
			int order = CompareString(a + i, GetString((CSimpleStringT*)(b + i)));
			if (order != 0)
			{
				return order;
			}
		}
		return 0;
	}

	// assigns each live field of dest from src, or constructs it as a copy when construct is set
	internal static unsafe void CopyRecordFields(CStringT* dest, CStringT* src, int count, bool construct)
	{
		for (int i = 0; i < count; i++)
		{
			if (construct)
			{
				ConstructString(dest + i, src + i);
			}
			else
			{
				SetStringText(dest + i, GetString((CSimpleStringT*)(src + i)), GetStringLength((CSimpleStringT*)(src + i)));
			}
		}
	}

	internal static unsafe void DestroyRecordFields(CStringT* record, int count)
	{
		for (int i = 0; i < count; i++)
		{
			DestroyString(record + i);
		}
	}

	internal static unsafe int azrd(ShareData* a, ShareData* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int azri(ShareInfo* a, ShareInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int azsy(VPNInfo* a, VPNInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int azul(HotSpotInfo* a, HotSpotInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int azyy(MapDriveData* a, MapDriveData* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int azzd(MapDriveInfo* a, MapDriveInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int axyy(HttpInfo* a, HttpInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int azcw(ActDBInfo* a, ActDBInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int azdb(ContDBInfo* a, ContDBInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int azle(ConnRuleInfo* a, ConnRuleInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe void azrh(ShareInfo* dest, ShareInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void azsx(VPNInfo* dest, VPNInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void azzc(MapDriveInfo* dest, MapDriveInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void axxb(AdapterInfo* dest, AdapterInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void axyx(HttpInfo* dest, HttpInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void azda(ContDBInfo* dest, ContDBInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void azld(ConnRuleInfo* dest, ConnRuleInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void azyv(MapDriveData* dest, MapDriveData* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, true);
	}

	internal static unsafe void bbsq(PeerInfoDisplayList.ColumnSpec* dest, PeerInfoDisplayList.ColumnSpec* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 2, true);
	}

	internal static unsafe void azrf(ShareInfo* record)
	{
		DestroyRecordFields((CStringT*)record, 5);
	}

	internal static unsafe void azza(MapDriveInfo* record)
	{
		DestroyRecordFields((CStringT*)record, 5);
	}

	internal static unsafe void apde(MapDriveData* record)
	{
		DestroyRecordFields((CStringT*)record, 5);
	}

	internal static unsafe void bbsr(PeerInfoDisplayList.ColumnSpec* record)
	{
		DestroyRecordFields((CStringT*)record, 2);
	}
}
