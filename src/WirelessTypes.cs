/*
 * Gives sizes to the wireless, list, database and dialog classes that Module1 reads through
 * pointers. Sized structs must match the offsets used in Module1.Support and Module1.Records:
 * five-CString records are 40 bytes, CPtrList-based ones 24 and map-based ones 16. Types without
 * fields carry no layout at all.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

// plain data
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ProcessItem
{
	private long data;
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ProcessInfo
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct NBMConfigurePageDlg
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct NBMHelpPageDlg
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct NBMMainDlg
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct NBMProcessDlg
{
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct StringList
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct StringQueue
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ParentAttributeList
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ActionPtrList
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ActionAttributeList
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct AttributePtrList
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ConnRuleList
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct OrderedConnRuleList
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CStrEncList
{
	/// <summary>
	/// AddStringCopy casts this straight to CPtrList*, so the list starts at offset 0, and each
	/// element it gains is a heap copy of the caller's CString.
	/// </summary>
	private long data;
}

// a CMapStringToPtr
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct AdapterParamMap
{
	private long data;
}

/// <summary>
/// WriteRegistryBinaryValue accepts a Registry* but never reads through it, so the type needs no
/// layout there.
/// </summary>
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct Registry
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CBasePing
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct WlAdapterBase
{
}

// starts with a CString
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct tagADAPTER_PARAM_VAL
{
	private long data;
}

// two CStrings: name, value
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct tagACTION_ATTRIBUTE_ST
{
	/// <summary>
	/// DestroyAttributeStrings destroys both strings, at bytes 0 and 8.
	/// </summary>
	private long data;
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct tagPARENT_ATTRIBUTE_ST
{
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct HttpInfo
{
	/// <summary>
	/// CompareHttpInfo and CopyHttpInfo work on five fields, and 5 × 8 bytes gives the declared 40,
	/// so a changed size must change that count too.
	/// </summary>
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ActDBInfo
{
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ContDBInfo
{
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ConnRuleInfo
{
	private long data;
}

// starts with a CByteArray of information elements
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct IEEnumerator
{
	/// <summary>
	/// FindInformationElement reads the data pointer at byte 0 and the byte count at byte 8, and
	/// GetSsidString takes the first element with id 0.
	/// </summary>
	private long data;
}

// a CByteArray of information elements at 0, then privacy (int) at 24, E_AUTH at 28, E_CRYPT at 32
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CAvailNet
{
	/// <summary>
	/// E_AUTH and E_CRYPT are int enums of 4 bytes each, so the reads at 28 and 32 end at byte 36,
	/// inside the 40. The privacy int occupies bytes 24 to 27.
	/// </summary>
	private long data;
}

// two CStrings: SSID, BSSID
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CWlNet
{
	private long data;
}

// starts with its name CString
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct DPTNode
{
	/// <summary>
	/// Only the name is read: CompareDptNodeNames compares it ordinally as a one-field record.
	/// </summary>
	private long data;
}

// starts with a CWordArray
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ActionData
{
	/// <summary>
	/// AppendActionIds reads the word pointer at 0 and the element count as a long at byte 8. It
	/// grows the array by the count word plus the ids.
	/// </summary>
	private long data;
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ActDBRsImpl
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ContDBRsImpl
{
}

// a record set with no database here: its open flag (int) at 0
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ActDBRecordSet
{
	/// <summary>
	/// CloseActDBRecords writes only the int at byte 0, and bytes 4 to 7 are left as they were.
	/// </summary>
	private long data;
}

// a record set with no database here: its open flag (int) at 0
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ContDBRecordSet
{
	private long data;
}

/// <summary>
/// The enum has no named values, and GetRsnAuthAndCrypt copies raw ints into it, so any int may
/// appear. The default int base keeps it 4 bytes wide.
/// </summary>
internal enum E_AUTH
{
}

internal enum E_CRYPT
{
}
