/*
 * Handles every record type as a row of CStrings placed 8 bytes apart. Each typed wrapper casts
 * its pointer to CStringT* and passes the field count to one of three loops. Comparison is ordinal
 * and goes field by field, so the first field outranks the rest. Copying either assigns into
 * fields that already hold a string or constructs them from nothing, and destroying frees each
 * field's block.
 */
using ATL;

// The info records: ShareData, ShareInfo, VPNInfo, HotSpotInfo, MapDriveInfo, HttpInfo, ActDBInfo, ContDBInfo,
// ConnRuleInfo, AdapterInfo and MapDriveData are five CStrings, ColumnSpec two. One compare, one copy and one
// destroy serve them all.
internal partial class Module1
{
	// the first non-zero Compare of the fields
	internal static unsafe int CompareRecordFields(CStringT* a, CStringT* b, int count)
	{
		// With count 0 the records compare equal. Example: fields "Z:","srv" against "Z:","abc"
		// give 0 at field 0, then a positive value at field 1, which is returned at once.
		for (int i = 0; i < count; i++)
		{
			// Both sides are read as C strings, so the comparison stops at the first zero
			// character.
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
				// Assignment needs dest's fields already constructed, since the text is written
				// through the block each field currently points at. On raw memory this would read
				// a garbage header.
				SetStringText(dest + i, GetString((CSimpleStringT*)(src + i)), GetStringLength((CSimpleStringT*)(src + i)));
			}
		}
	}

	internal static unsafe void DestroyRecordFields(CStringT* record, int count)
	{
		for (int i = 0; i < count; i++)
		{
			// The field keeps pointing at its freed block, so it must be reconstructed before any
			// further use. An empty field frees nothing, since the shared empty block is skipped.
			DestroyString(record + i);
		}
	}

	internal static unsafe int CompareShareData(ShareData* a, ShareData* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareShareInfo(ShareInfo* a, ShareInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareVpnInfo(VPNInfo* a, VPNInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareHotSpotInfo(HotSpotInfo* a, HotSpotInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareMapDriveData(MapDriveData* a, MapDriveData* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareMapDriveInfo(MapDriveInfo* a, MapDriveInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareHttpInfo(HttpInfo* a, HttpInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareActDBInfo(ActDBInfo* a, ActDBInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareContDBInfo(ContDBInfo* a, ContDBInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe int CompareConnRuleInfo(ConnRuleInfo* a, ConnRuleInfo* b)
	{
		return CompareRecordFields((CStringT*)a, (CStringT*)b, 5);
	}

	internal static unsafe void CopyShareInfo(ShareInfo* dest, ShareInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void CopyVpnInfo(VPNInfo* dest, VPNInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void CopyMapDriveInfo(MapDriveInfo* dest, MapDriveInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void CopyAdapterInfo(AdapterInfo* dest, AdapterInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void CopyHttpInfo(HttpInfo* dest, HttpInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void CopyContDBInfo(ContDBInfo* dest, ContDBInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	internal static unsafe void CopyConnRuleInfo(ConnRuleInfo* dest, ConnRuleInfo* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, false);
	}

	/// <summary>
	/// This path constructs rather than assigns, so dest is taken as unconstructed memory; any
	/// blocks it held before are overwritten, not freed.
	/// </summary>
	internal static unsafe void ConstructMapDriveData(MapDriveData* dest, MapDriveData* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 5, true);
	}

	/// <summary>
	/// ColumnSpec holds two CStrings (16 bytes), hence count 2 here and in DestroyColumnSpec.
	/// </summary>
	internal static unsafe void ConstructColumnSpec(PeerInfoDisplayList.ColumnSpec* dest, PeerInfoDisplayList.ColumnSpec* src)
	{
		CopyRecordFields((CStringT*)dest, (CStringT*)src, 2, true);
	}

	internal static unsafe void DestroyShareInfo(ShareInfo* record)
	{
		DestroyRecordFields((CStringT*)record, 5);
	}

	internal static unsafe void DestroyMapDriveInfo(MapDriveInfo* record)
	{
		DestroyRecordFields((CStringT*)record, 5);
	}

	internal static unsafe void DestroyMapDriveData(MapDriveData* record)
	{
		DestroyRecordFields((CStringT*)record, 5);
	}

	internal static unsafe void DestroyColumnSpec(PeerInfoDisplayList.ColumnSpec* record)
	{
		DestroyRecordFields((CStringT*)record, 2);
	}
}
