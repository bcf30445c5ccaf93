/*
 * Checks the module's runtime helpers against .NET and Windows: buffer handles, text conversion
 * and formatting, element comparisons, time values, the registry, file removal, thread and dialog
 * objects with their message maps, and debug logging. Results are compared with what the platform
 * gives for the same input, such as Win32Exception text, the Unix clock and the temp file's
 * existence. Dialog handlers are reached by reading pointers out of the message-map tables and
 * calling them on a zeroed window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using ATL;
using Xunit;

public unsafe class RuntimeTests
{
	[Fact]
	public void StringsAndBuffers()
	{
		ByteBufferHandle bytes;
		// Each handle is allocated, used through its getter and released with the matching free
		// call.
		Module1.AllocateByteBuffer(&bytes, 4);
		Module1.GetByteBuffer(&bytes)[3] = 7;
		Assert.Equal(7, Module1.GetByteBuffer(&bytes)[3]);
		Module1.FreeByteBuffer(&bytes);
		CharBufferHandle chars;
		Module1.AllocateCharBuffer(&chars, 4);
		Assert.True(Module1.GetCharBuffer(&chars) != null);
		Module1.FreeCharBuffer(&chars);

		fixed (char* text = "Grüße, wlan")
		{
			// The multibyte copy converts back to the same text, umlauts included, and is freed
			// with DeleteMultiByteString.
			sbyte* ansi = Module1.GetMultiByteString(text);
			Assert.Equal("Grüße, wlan", new string(ansi));
			Module1.DeleteMultiByteString(ansi);
			Assert.Equal("GRÜßE, WLAN", new string(Module1.__insecure__wcsupr(text)));
		}
		fixed (char* text = "eth0")
		{
			Assert.Equal("ETH0", new string(Module1.UpperCaseWideString(&text)));
		}

		// Arguments are 8-byte slots, one per conversion: the string pointer, -3, 7, 255 and 'k'.
		char* buffer = stackalloc char[64];
		long[] args = new long[5];
		fixed (char* format = "%s: %d %u %x %c 100%%", name = "ssid")
		fixed (long* slots = args)
		{
			slots[0] = (long)name;
			slots[1] = -3;
			slots[2] = 7;
			slots[3] = 255;
			slots[4] = 'k';
			// The return is the character count: "ssid: -3 7 ff k 100%" has 20, as %x prints 255
			// as ff and %% prints one percent sign.
			Assert.Equal(20, Module1.__insecure__vswprintf(buffer, format, (sbyte*)slots));
		}
		Assert.Equal("ssid: -3 7 ff k 100%", new string(buffer));
		// With room enough the call returns the length of the system text for error 2, the same
		// text Win32Exception gives; with room for 2 characters it returns 0.
		Assert.Equal((uint)new Win32Exception(2).Message.Length, Module1.FormatMessage(0x1000, null, 2, 0, buffer, 64, null));
		Assert.Equal(new Win32Exception(2).Message, new string(buffer));
		Assert.Equal(0u, Module1.FormatMessage(0x1000, null, 2, 0, buffer, 2, null));

		ushort one = 1, other = 1;
		uint big = 5, bigger = 6;
		Assert.Equal(1, Module1.ElementsEqualUShort(&one, &other));
		Assert.Equal(0, Module1.UIntPointersEqual(&big, &bigger));
		// The comparison gives -1, 0 or 1 by order, so 5 against 6 is -1.
		Assert.Equal(new[] { -1, 0, 1 }, new[] { Module1.CompareIntegerElements(&big, &bigger), Module1.CompareIntegerElements(&big, &big), Module1.CompareIntegerElements(&bigger, &big) });
		Assert.Equal(2f, Module1.ceil(1.2f));
	}

	[Fact]
	public void NullElementsThrowArgumentException()
	{
		uint* one = Native.New<uint>();
		// A null pointer on either side throws ArgumentException instead of comparing.
		Assert.Throws<ArgumentException>(() => Module1.ElementsEqualUShort((ushort*)one, null));
		Assert.Throws<ArgumentException>(() => Module1.UIntPointersEqual(null, one));
	}

	[Fact]
	public void NamesConvertFromUtf16AndAnsi()
	{
		CStringT* name = Native.Strings<CStringT>("old");
		fixed (byte* wide = Encoding.Unicode.GetBytes("Büro-PC"), ansi = Encoding.Default.GetBytes("Büro-PC"))
		{
			// 14 bytes are the seven UTF-16 units of "Büro-PC"; the ANSI bytes give the same text,
			// and a length of 0 empties the target.
			Module1.ConvertNameToTString(null, 14, wide, name);
			Assert.Equal("Büro-PC", Native.Text(name));
			Module1.ConvertNameToTString(null, Encoding.Default.GetByteCount("Büro-PC"), ansi, name);
			Assert.Equal("Büro-PC", Native.Text(name));
			Module1.ConvertNameToTString(null, 0, ansi, name);
			Assert.Equal("", Native.Text(name));
		}
	}

	[Fact]
	public void Time()
	{
		long stored;
		// GetTime64 returns Unix seconds and also stores them when given a pointer; with null it
		// still returns the time.
		long now = Module1.GetTime64(&stored);
		Assert.Equal(now, stored);
		Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - now, 0, 2);
		Assert.InRange(Module1.GetTime64(null) - now, 0, 2);
		Assert.Equal(now, Module1.GetTimeValue((CTime*)&stored));

		CTimeSpan span;
		// SetTimeSpan returns the span itself, holding 90 ticks until reset to 0.
		Assert.True(Module1.SetTimeSpan(&span, 90) == &span);
		Assert.Equal(90L, Module1.GetTimeSpanTicks(&span));
		Module1.ResetTimeSpan(&span);
		Assert.Equal(0L, Module1.GetTimeSpanTicks(&span));
	}

	[Fact]
	public void RegistryAndFiles()
	{
		// The GUID keeps each run's key apart from earlier ones.
		string key = "Software\\ProgramTests\\Profile" + Guid.NewGuid().ToString("N");
		Module1.SetRegistryStringValue(null, Native.Strings<CStringT>(key), Native.Strings<CStringT>("home"));
		char* value = stackalloc char[8];
		// size counts bytes: 16 covers the 8-character buffer, and afterwards 10 is "home" plus a
		// terminator in UTF-16.
		uint size = 16;
		fixed (char* path = key)
		{
			Assert.Equal(1, Module1.QueryRegistryValue((byte*)value, &size, path));
			Assert.Equal(10u, size);
			Assert.Equal("home", new string(value));
			// a value larger than the buffer
			Assert.Equal(0, Module1.QueryRegistryValueSized((byte*)value, &size, 4, path));
			Assert.Equal(10u, size);
		}

		string file = Path.GetTempFileName();
		// Removal succeeds on a read-only file, and removing it again throws
		// FileNotFoundException.
		File.SetAttributes(file, FileAttributes.ReadOnly);
		fixed (char* path = file)
		{
			char* name = path;
			Module1.RemoveFile(name);
			Assert.False(File.Exists(file));
			Assert.Throws<FileNotFoundException>(() => Module1.RemoveFile(name));
		}
	}

	/// <summary>
	/// Collects all Trace output so the test can search for what LogDbgC wrote.
	/// </summary>
	private sealed class Lines : TraceListener
	{
		public readonly StringBuilder Text = new StringBuilder();

		public override void Write(string message)
		{
			Text.Append(message);
		}

		public override void WriteLine(string message)
		{
			Text.AppendLine(message);
		}
	}

	[Fact]
	public void ThreadsAndDialogs()
	{
		// postedQuitCode is reset before each handler so the 0 seen afterwards comes from that
		// handler.
		Module1.postedQuitCode = null;
		Module1.OnEventThreadQuit(null, 0, 0);
		Assert.Equal(0, Module1.postedQuitCode);
		Module1.postedQuitCode = null;
		Module1.OnConnMgrThreadQuit(null, 0, 0);
		Assert.Equal(0, Module1.postedQuitCode);

		// The object's first pointer leads to a table whose first entry points to the class name
		// and whose third is the ConnMgr runtime class.
		CObject* thread = Module1.CreateConnMgrThread();
		Assert.Equal("ConnMgrThread", new string(**(sbyte***)thread));
		Assert.True(((CRuntimeClass**)*(void**)thread)[2] == Module1.GetConnMgrRuntimeClass());

		// The window's pointer at index 1, 0x5A, is what the color handlers must return;
		// ApplyMainDlgState sets its first int to 6.
		CWnd* window = Native.New<CWnd>();
		((void**)window)[1] = (void*)0x5A;
		Module1.ApplyMainDlgState((NBMMainDlg*)window);
		Assert.Equal(6, *(int*)window);

		// each dialog's message map calls its handlers
		AFX_MSGMAP_ENTRY* timer = ((AFX_MSGMAP_ENTRY**)Module1.GetConfigurePageMessageMap(null))[1];
		// An entry's first uint is its message number and its handler sits at pointer index 3;
		// calling the timer handler with id 1 sets the int at index 1, and the help page's handler
		// returns 0x5A.
		Assert.Equal(0x113u, *(uint*)timer);
		((delegate*<NBMConfigurePageDlg*, ulong, void>)((void**)timer)[3])((NBMConfigurePageDlg*)window, 1);
		Assert.Equal(1, ((int*)window)[1]);
		AFX_MSGMAP_ENTRY* help = ((AFX_MSGMAP_ENTRY**)Module1.GetHelpPageMessageMap(null))[1];
		Assert.Equal(0x19u, *(uint*)help);
		Assert.True(((delegate*<NBMHelpPageDlg*, CDC*, CWnd*, uint, HBRUSH__*>)((void**)help)[3])((NBMHelpPageDlg*)window, null, null, 6) == (void*)0x5A);
		// Main dialog entries are 32 bytes apart with handlers at offset 24, and a zero message
		// ends the table after three; the notify handler sets the result to 0.
		byte* main = (byte*)((AFX_MSGMAP_ENTRY**)Module1.GetMainDlgMessageMap(null))[1];
		Assert.Equal(new uint[] { 0x4E, 0x19, 0x2, 0 }, new[] { *(uint*)main, *(uint*)(main + 32), *(uint*)(main + 64), *(uint*)(main + 96) });
		long result = 9;
		((delegate*<NBMMainDlg*, tagNMHDR*, long*, void>)*(void**)(main + 24))((NBMMainDlg*)window, null, &result);
		Assert.Equal(0L, result);
		Assert.True(((delegate*<NBMMainDlg*, CDC*, CWnd*, uint, HBRUSH__*>)*(void**)(main + 56))((NBMMainDlg*)window, null, null, 6) == (void*)0x5A);
		// The process dialog's table begins with the terminating zero.
		Assert.Equal(0u, **(uint**)((byte*)Module1.GetProcessDlgMessageMap(null) + 8));
		Assert.True(Module1.GetConfigurePageMessageMap(null) == Module1.GetConfigurePageMessageMap(null));
		Assert.True(Module1.GetProcessDlgRuntimeClass() == Module1.GetHelpPageRuntimeClass());

		Lines lines = new Lines();
		// The listener is removed in finally so a failing assertion does not leave it attached.
		Trace.Listeners.Add(lines);
		try
		{
			fixed (char* line = "adapter eth0 up")
			{
				Module1.LogDbgC(line);
			}
			Assert.Contains("adapter eth0 up", lines.Text.ToString());
		}
		finally
		{
			Trace.Listeners.Remove(lines);
		}
	}
}
