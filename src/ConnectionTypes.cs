/*
 * Gives native C++ classes a managed shape so code can hold and pass pointers to them. Each sized
 * struct declares only its byte count through StructLayout, and Module1 reaches the contents by
 * casting the pointer to CStringT, CMapStringToPtr or CPtrList and adding byte offsets. Manager
 * types such as PolicyMgr and MapDriveMgr are read as if their maps and lists sat at fixed
 * offsets, so the sizes here must agree with those offsets.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

// its counterData_t: the flag byte at 0, the count (int) at 4
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CRuleCounter
{
	/// <summary>
	/// Byte 4 holds the count that GetCounterCount reads as the second int. TestCounterFlag passes
	/// this same address as its counterData_t, so the nested type overlays the outer one from
	/// offset 0.
	/// </summary>
	private long data;

	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB]
	[CLSCompliant(false)]
	[MiscellaneousBits(65)]
	public struct counterData_t
	{
		private long data;
	}
}

// a CString
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CRuleCounterMark
{
	private long data;
}

// a CMapStringToPtr
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct StringPtrMap
{
	private long data;
}

// a CMapStringToPtr
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ShareInfoMap
{
	private long data;
}

// a CMapStringToPtr
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct MapDriveInfoMap
{
	private long data;
}

// a CMapStringToPtr
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct AdapterTimeoutMap
{
	/// <summary>
	/// The 16 bytes matter because PolicyMgr places this map at 0 and its event list at 16; 16 plus
	/// the list's 24 gives PolicyMgr's 40.
	/// </summary>
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct PolicyEventList
{
	private long data;
}

// a CPtrList
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct PolicyPtrList
{
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ShareData
{
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ShareInfo
{
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct VPNInfo
{
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct HotSpotInfo
{
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct MapDriveInfo
{
	/// <summary>
	/// The first field is the key under which the drive-mapping step stores or clears this record
	/// in MapDriveMgr's map, so it must be set before that step runs.
	/// </summary>
	private long data;
}

// five CStrings
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct AdapterInfo
{
	/// <summary>
	/// PolicyMgr's timeout map is searched with the first field, and an adapter whose first field
	/// has no entry there counts as clear.
	/// </summary>
	private long data;
}

// its CRuntimeClass* at 0, its hash CString at 8
[StructLayout(LayoutKind.Sequential, Size = 200)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ActionRecord
{
	private long data;
}

// its CRuntimeClass* at 0
[StructLayout(LayoutKind.Sequential, Size = 232)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ConnMgrThread
{
	private long data;
}

/// <summary>
/// CEvG and the other field-less types declare no size. C# treats an empty struct as one byte, so
/// pointer arithmetic or sizeof on them would not match the native objects.
/// </summary>
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CEvG
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CEvGState
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CEvGTh
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CEvGThBase
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CEvG_Impl_AddrCh
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct HotSpot
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct HotSpotMgr
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct Vpn
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct CiscoVpn
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct PrintMgr
{
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ShareMgr
{
	// starts with its ShareInfo
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	[NativeCppClass]
	[DebugInfoInPDB]
	[CLSCompliant(false)]
	[MiscellaneousBits(65)]
	public struct tagLAUNCH_SHARE_THREAD_INFO
	{
		private long data;
	}
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct ScriptMgr
{
	// a CString
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB]
	[CLSCompliant(false)]
	[MiscellaneousBits(65)]
	public struct tagLAUNCH_SCRIPTS_THREAD_INFO
	{
		private long data;
	}
}

// starts with its MapDriveInfoMap
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct MapDriveMgr
{
	/// <summary>
	/// RunMapDriveStep casts the manager straight to CMapStringToPtr*, so the map has to stay at
	/// offset 0.
	/// </summary>
	private long data;

	// starts with its MapDriveInfo
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	[NativeCppClass]
	[DebugInfoInPDB]
	[CLSCompliant(false)]
	[MiscellaneousBits(65)]
	public struct tagLAUNCH_MAP_THREAD_INFO
	{
		private long data;
	}
}

// its AdapterTimeoutMap at 0, its PolicyEventList at 16
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
internal struct PolicyMgr
{
	/// <summary>
	/// IsPolicyEventQueueEmpty treats the manager as empty when the 8-byte word at byte 32, inside
	/// the event list, is zero. TakePendingPolicyEvents hands byte 16 to the list routines.
	/// </summary>
	private long data;

	[NativeCppClass]
	[DebugInfoInPDB]
	[CLSCompliant(false)]
	[MiscellaneousBits(65)]
	public struct ADAPTER_IP_TIMEOUT_TAG
	{
	}
}
