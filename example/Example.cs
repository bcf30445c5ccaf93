// Calls a few of the module's functions the way a caller does and prints the results.
using System;
using ATL;

internal static class Example
{
	private static unsafe void Main()
	{
		ushort legacy = 0x2b06;
		ushort current = Module1.chspec_to_current(legacy, 1);
		Console.WriteLine("legacy channel spec 0x{0:x4} is 0x{1:x4} now, control channel {2}, back to 0x{3:x4}", legacy, current, Module1.chspec_ctlchan(current), Module1.chspec_to_driver(current, 1));

		// Each record is filled as five CStrings laid end to end, and the cast steps 8 bytes per
		// i. Each field is constructed first because SetStringText grows the block the field
		// already points at.
		MapDriveData first, second;
		string[] fields = { "Z:", "\\\\server\\share", "user", "", "" };
		for (int i = 0; i < fields.Length; i++)
		{
			Module1.ConstructString((CStringT*)&first + i);
			Module1.SetStringText((CStringT*)&first + i, fields[i]);
		}
		MapDriveData.CopyFrom(&second, &first);
		Console.WriteLine("a drive record and its copy are equal: {0}", Module1.MapDriveDataEquals(&first, &second) == 1);
		// Casting the record pointer reaches only its first field, so only the copy's drive letter
		// changes.
		Module1.SetStringText((CStringT*)&second, "Y:");
		Console.WriteLine("after the copy maps Y: they are equal: {0}", Module1.MapDriveDataEquals(&first, &second) == 1);

		byte[] elements = { 0, 4, (byte)'h', (byte)'o', (byte)'m', (byte)'e', 48, 2, 1, 0 };
		IEEnumerator enumerator;
		fixed (byte* data = elements)
		{
			// The enumerator is written as three longs, and the lookup reads the data pointer at 0
			// and the byte count at 8. The pointer stays pinned only inside this fixed block.
			long* array = (long*)&enumerator;
			array[0] = (long)data;
			array[1] = elements.Length;
			array[2] = elements.Length;
			CStringT ssid;
			Module1.ConstructString(&ssid);
			int found = Module1.CopySsidFromIe(&enumerator, &ssid);
			Console.WriteLine("SSID read from the IE buffer: {0} (found: {1})", new string(Module1.GetString((CSimpleStringT*)&ssid)), found);
		}
	}
}
