/*
 * Backs native calls with managed library code: OS version tests, an adapter count, binary
 * registry values under HKEY_CURRENT_USER, text conversion into CStrings and trace output. It also
 * walks the information-element bytes of wireless records, compares leading CString fields,
 * appends to lists and word arrays, and builds four dialogs' message maps once each through
 * BuildMessageMap.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using ATL;

internal partial class Module1
{
	internal static int adapterInfoInitialized, adapterInfoResult, cachedAdapterCount;

	private static unsafe AFX_MSGMAP* configurePageMessageMap, helpPageMessageMap, mainDlgMessageMap, processDlgMessageMap;

	internal static int IsVista()
	{
		OperatingSystem os = Environment.OSVersion;
		// Any NT major version of 6 or above counts, so later versions pass too; Is2K instead
		// needs exactly 5.0.
		return (os.Platform == PlatformID.Win32NT && os.Version.Major >= 6) ? 1 : 0;
	}

	internal static int Is2K()
	{
		OperatingSystem os = Environment.OSVersion;
		return (os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 0) ? 1 : 0;
	}

	internal static int EnumerateAdapters()
	{
		cachedAdapterCount = NetworkInterface.GetAllNetworkInterfaces().Length;
		return 1;
	}

	// a registry path under HKEY_CURRENT_USER whose last part is the value name
	private static string RegistryKeyName(string path, out string valueName)
	{
		// Example: Software\App\Size gives value Size under HKEY_CURRENT_USER\Software\App. With
		// no backslash, split is -1, so the whole path is the value name and the key is the hive
		// root alone.
		int split = path.LastIndexOf('\\');
		valueName = path.Substring(split + 1);
		return "HKEY_CURRENT_USER\\" + path.Substring(0, Math.Max(split, 0));
	}

	internal static unsafe int ReadRegistryValue(int bSized, byte* buf, uint* size, uint max, char* key)
	{
		string valueName;
		string keyName = RegistryKeyName(new string(key), out valueName);
		// Only binary values qualify: a string or number value fails the as cast, so the call
		// returns 0 without touching size.
		byte[] value = Microsoft.Win32.Registry.GetValue(keyName, valueName, null) as byte[];
		if (value == null)
		{
			return 0;
		}
		*size = (uint)value.Length;
		// Because size is set before this check, a 12-byte value with max 8 returns 0 yet tells
		// the caller it needs 12.
		if (value.Length > max)
		{
			return 0;
		}
		Marshal.Copy(value, 0, (IntPtr)buf, value.Length);
		return 1;
	}

	internal static unsafe void WriteRegistryBinaryValue(Registry* self, CStringT* path, byte* data, uint size)
	{
		string valueName;
		string keyName = RegistryKeyName(new string(GetString((CSimpleStringT*)path)), out valueName);
		byte[] value = new byte[size];
		Marshal.Copy((IntPtr)data, value, 0, (int)size);
		Microsoft.Win32.Registry.SetValue(keyName, valueName, value, Microsoft.Win32.RegistryValueKind.Binary);
	}

	internal static unsafe void ConvertWideToTString(char* p, int nChars, CStringT* str)
	{
		SetStringText(str, p, nChars);
	}

	internal static unsafe void ConvertByteToTString(byte* p, int nBytes, CStringT* str)
	{
		SetStringText(str, Encoding.Default.GetString(p, nBytes));
	}

	internal static unsafe void LogDbg(char* s)
	{
		Trace.WriteLine(new string(s));
	}

	// the first information element (id, length, data) with that id in the array, or null
	private static unsafe byte* FindInformationElement(CByteArray* elements, byte id)
	{
		byte* data = *(byte**)elements;
		long size = ((long*)elements)[1];
		// Each step needs both header bytes and the whole data inside size, and a truncated
		// element ends the walk. Example: for 0,4,h,o,m,e,48,2,1,0 (size 10), id 48 skips to i =
		// 6, where 6+2+2 = 10 fits.
		for (long i = 0; i + 2 <= size && i + 2 + data[i + 1] <= size; i += 2 + data[i + 1])
		{
			if (data[i] == id)
			{
				return data + i;
			}
		}
		return null;
	}

	internal static unsafe sbyte* GetSsidString(IEEnumerator* self)
	{
		byte* element = FindInformationElement((CByteArray*)self, 0);
		if (element == null)
		{
			return null;
		}
		// The length byte caps the copy at 255 characters, and "home" takes 5 bytes with the zero.
		// Each call allocates a new buffer that this code does not free.
		sbyte* ssid = (sbyte*)NewArray((ulong)(element[1] + 1));
		Buffer.MemoryCopy(element + 2, ssid, element[1], element[1]);
		ssid[element[1]] = 0;
		return ssid;
	}

	internal static unsafe int GetRsnAuthAndCrypt(CAvailNet* self, E_AUTH* auth, E_CRYPT* crypt)
	{
		// Finding either element only gates the result. Auth and crypt come from the int fields at
		// bytes 28 and 32, not from the element's bytes.
		if (FindInformationElement((CByteArray*)self, 48) == null && FindInformationElement((CByteArray*)self, 221) == null)
		{
			return 0;
		}
		*auth = *(E_AUTH*)((byte*)self + 28);
		*crypt = *(E_CRYPT*)((byte*)self + 32);
		return 1;
	}

	internal static unsafe int GetPrivacyFlag(CAvailNet* self)
	{
		return *(int*)((byte*)self + 24);
	}

	internal static unsafe int AreSsidsEqual(CWlNet* self, CWlNet* rhs)
	{
		// Field 0 is the SSID, and AreBssidsEqual shifts one CString (8 bytes) to the BSSID; both
		// compare ordinally, so case counts.
		return (CompareRecordFields((CStringT*)self, (CStringT*)rhs, 1) == 0) ? 1 : 0;
	}

	internal static unsafe int AreBssidsEqual(CWlNet* self, CWlNet* rhs)
	{
		return (CompareRecordFields((CStringT*)self + 1, (CStringT*)rhs + 1, 1) == 0) ? 1 : 0;
	}

	internal static unsafe int CompareDptNodeNames(DPTNode* self, DPTNode* rhs)
	{
		return CompareRecordFields((CStringT*)self, (CStringT*)rhs, 1);
	}

	internal static unsafe void AddStringCopy(CStrEncList* self, CStringT* str)
	{
		CStringT* copy = (CStringT*)@new((ulong)sizeof(CStringT));
		ConstructString(copy, str);
		PtrListAddTail((CPtrList*)self, copy);
	}

	// appends a group to the action data's word array: its count, then its ids
	internal static unsafe void AppendActionIds(ActionData* self, int count, params int[] ids)
	{
		// The data pointer is read after the resize because growing can move it. Example: 3 words,
		// count 2 and ids 7 and 9 give size 6, with words 3 to 5 set to 2, 7, 9. Values above
		// 65535 keep only their low 16 bits.
		long size = ((long*)self)[1];
		WordArraySetSize((CWordArray*)self, size + 1 + ids.Length, -1L);
		ushort* words = *(ushort**)self + size;
		words[0] = (ushort)count;
		for (int i = 0; i < ids.Length; i++)
		{
			words[i + 1] = (ushort)ids[i];
		}
	}

	internal static unsafe void DestroyAttributeStrings(tagACTION_ATTRIBUTE_ST* self)
	{
		DestroyRecordFields((CStringT*)self, 2);
	}

	internal static unsafe void CloseActDBRecords(ActDBRecordSet* self)
	{
		*(int*)self = 0;
	}

	internal static unsafe void CloseContDBRecords(ContDBRecordSet* self)
	{
		*(int*)self = 0;
	}

	internal static unsafe AFX_MSGMAP* GetConfigurePageThisMessageMap()
	{
		if (configurePageMessageMap == null)
		{
			configurePageMessageMap = BuildMessageMap(new uint[] { 0x113 }, new void*[] { (delegate*<NBMConfigurePageDlg*, ulong, void>)&OnConfigurePageTimer });
		}
		return configurePageMessageMap;
	}

	internal static unsafe AFX_MSGMAP* GetHelpPageThisMessageMap()
	{
		if (helpPageMessageMap == null)
		{
			helpPageMessageMap = BuildMessageMap(new uint[] { 0x19 }, new void*[] { (delegate*<NBMHelpPageDlg*, CDC*, CWnd*, uint, HBRUSH__*>)&OnHelpPageCtlColor });
		}
		return helpPageMessageMap;
	}

	internal static unsafe AFX_MSGMAP* GetMainDlgThisMessageMap()
	{
		if (mainDlgMessageMap == null)
		{
			// Messages and handlers pair by index; a handlers array shorter than messages makes
			// BuildMessageMap throw IndexOutOfRangeException.
			mainDlgMessageMap = BuildMessageMap(new uint[] { 0x4E, 0x19, 0x2 }, new void*[] { (delegate*<NBMMainDlg*, tagNMHDR*, long*, void>)&OnMainNotifyDefault, (delegate*<NBMMainDlg*, CDC*, CWnd*, uint, HBRUSH__*>)&OnMainDlgCtlColor, (delegate*<NBMMainDlg*, void>)&OnMainDlgDestroyHook });
		}
		return mainDlgMessageMap;
	}

	internal static unsafe AFX_MSGMAP* GetProcessDlgThisMessageMap()
	{
		if (processDlgMessageMap == null)
		{
			// With no messages, the map holds only the zeroed closing entry.
			processDlgMessageMap = BuildMessageMap(new uint[0], new void*[0]);
		}
		return processDlgMessageMap;
	}
}
