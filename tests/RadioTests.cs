/*
 * Exercises the module's radio helpers on raw native objects: channel-spec conversions, channel
 * and level units, byte swapping, adapter records, element parsing and security lookup. Native.New
 * returns zeroed memory and Native.Strings packs CStrings at an 8-byte stride, so tests set fields
 * by offset to reach the state each function reads. WithElements builds the element buffers walked
 * by the SSID, byte-array and security functions.
 */
using System.Net.NetworkInformation;
using ATL;
using Xunit;

public unsafe class RadioTests
{
	[Fact]
	public void ChannelSpecs()
	{
		// 2.4 GHz 20 MHz, 40 MHz lower and upper, 5 GHz 20 MHz: legacy and current forms
		ushort[,] specs = { { 0x2B06, 0x1006, 6 }, { 0x2D06, 0x1806, 4 }, { 0x2E06, 0x1906, 8 }, { 0x1B24, 0xD024, 36 } };
		// Each row holds legacy form, current form and control channel; converting with 1 must
		// round-trip both ways, and converting the current form with 2 returns it unchanged.
		for (int i = 0; i < specs.GetLength(0); i++)
		{
			Assert.Equal(specs[i, 1], Module1.chspec_to_current(specs[i, 0], 1));
			Assert.Equal(specs[i, 0], Module1.chspec_to_driver(specs[i, 1], 1));
			Assert.Equal(specs[i, 2], Module1.chspec_ctlchan(specs[i, 1]));
			Assert.Equal(specs[i, 1], Module1.chspec_to_current(specs[i, 1], 2));
		}
	}

	[Fact]
	public void MalformedChannelSpecsGiveInvalidValues()
	{
		// A malformed spec gives 255 from the legacy conversion and 0 toward legacy.
		Assert.True(Module1.wf_chspec_malformed(0x100F));
		Assert.Equal(255, Module1.chspec_from_legacy(0x2B0F));
		Assert.Equal(0, Module1.chspec_to_legacy(0x100F));
		Assert.True(Module1.wf_chspec_malformed(0x1A06));
	}

	[Fact]
	public void RadioUnits()
	{
		// Rows pair a channel with its frequency, which must map both ways; channel 0 gives 0.
		uint[,] channels = { { 1, 2412 }, { 14, 2484 }, { 36, 5180 }, { 149, 5745 } };
		for (int i = 0; i < channels.GetLength(0); i++)
		{
			Assert.Equal(channels[i, 1], Module1.ChannelToFrequency(channels[i, 0]));
			Assert.Equal(channels[i, 0], Module1.FrequencyToChannel(channels[i, 1]));
		}
		// Checked points: -95 gives 0, -67 gives 50, and -40 and -10 both give 100; noise reaches
		// 0 at -120.
		Assert.Equal(new[] { 0, 50, 100, 100 }, new[] { Module1.SignalLevelToPercent(-95), Module1.SignalLevelToPercent(-67), Module1.SignalLevelToPercent(-40), Module1.SignalLevelToPercent(-10) });
		Assert.Equal(new[] { 0, 50, 100 }, new[] { Module1.NoiseLevelToPercent(-120), Module1.NoiseLevelToPercent(-67), Module1.NoiseLevelToPercent(-40) });
		Assert.Equal(0u, Module1.ChannelToFrequency(0));
	}

	[Fact]
	public void ByteOrder()
	{
		Assert.Equal(0x3412, Module1.SwapUInt16Bytes(0x1234));
		Assert.Equal(0x78563412u, Module1.SwapUInt32Bytes(0x12345678));
		Assert.Equal(0x78563412u, Module1.SwapUInt32BytesAlt(0x12345678));
		sbyte left = 1, right = 2;
		Module1.SwapBytes(&left, &right);
		Assert.Equal(new sbyte[] { 2, 1 }, new[] { left, right });
	}

	[Fact]
	public void Adapters()
	{
		// Each predicate returns 1 for its own type code and 0 for a code accepted by another
		// predicate.
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { Module1.IsAdapterWireless(4), Module1.IsAdapterEthernet(2), Module1.IsAdapterWWan(5), Module1.IsAdapterVirtualWireless(8) });
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { Module1.IsAdapterWireless(2), Module1.IsAdapterEthernet(4), Module1.IsAdapterWWan(8), Module1.IsAdapterVirtualWireless(5) });
		Module1.EnsureAdapterInfoInitialized();
		Assert.Equal(NetworkInterface.GetAllNetworkInterfaces().Length, Module1.GetCachedAdapterCount());
		// not Windows Vista or 2000 here: the legacy flags are set
		Assert.Equal(512u, Module1.GetLegacyAdapterFlag512());
		Assert.Equal(256u, Module1.GetLegacyAdapterFlag256());

		// AssignAdapterInfo returns b, after which all five string fields of the two records
		// compare equal.
		AdapterInfo* a = Native.Strings<AdapterInfo>("eth0", "wired", "", "", "1");
		AdapterInfo* b = Native.Strings<AdapterInfo>("", "", "", "", "");
		Assert.True(Module1.AssignAdapterInfo(b, a) == b);
		Assert.Equal(0, Module1.CompareRecordFields((CStringT*)a, (CStringT*)b, 5));
	}

	// information elements (id, length, data) in the CByteArray at the start of the object
	private static T* WithElements<T>(params byte[] elements) where T : unmanaged
	{
		// The pinned bytes are described by a temporary CByteArray with its data pointer at offset
		// 0 and count at offset 8; the copy must happen inside the fixed block, where that pointer
		// is valid.
		T* self = Native.New<T>();
		CByteArray source = default;
		((long*)&source)[1] = elements.Length;
		fixed (byte* data = elements)
		{
			*(byte**)&source = data;
			Module1.ByteArrayCopy((CByteArray*)self, &source);
		}
		return self;
	}

	[Fact]
	public void WirelessNetworks()
	{
		// Element 1 of length 1 comes first, so the SSID element (id 0, length 4, "home") is
		// reached only by skipping it.
		IEEnumerator* ies = WithElements<IEEnumerator>(1, 1, 0x82, 0, 4, (byte)'h', (byte)'o', (byte)'m', (byte)'e');
		CStringT* ssid = Native.Strings<CStringT>("old");
		Assert.Equal(1, Module1.CopySsidFromIe(ies, ssid));
		Assert.Equal("home", Native.Text(ssid));

		// The copy holds all 9 bytes; offset 5 is the first SSID character, so reading 4 bytes
		// there gives "home" as a little-endian value, while asking for 3 bytes gives 0.
		CByteArray* copy = Native.New<CByteArray>();
		Module1.CopyByteArrayFromIe(ies, copy);
		Assert.Equal(9L, ((long*)copy)[1]);
		Assert.Equal(0x656D6F68u, Module1.ReadIeUint32(ies, *(byte**)copy + 5, 4));
		Assert.Equal(0u, Module1.ReadIeUint32(ies, *(byte**)copy, 3));

		// Equality needs both fields to match; node ordering follows the first string, "home"
		// before "work".
		CWlNet* net = Native.Strings<CWlNet>("home", "00:11"), same = Native.Strings<CWlNet>("home", "00:11"), other = Native.Strings<CWlNet>("home", "00:22");
		Assert.Equal(1, Module1.AreWlNetsEqual(net, same));
		Assert.Equal(0, Module1.AreWlNetsEqual(net, other));
		Assert.True(Module1.CompareDptNodes((DPTNode*)net, (DPTNode*)Native.Strings<DPTNode>("work")) < 0);
	}

	[Fact]
	public void MissingSsidEmptiesTheString()
	{
		// With no SSID element the copy returns 0 and empties the target rather than keeping
		// "old".
		IEEnumerator* ies = WithElements<IEEnumerator>(1, 1, 0x82);
		CStringT* ssid = Native.Strings<CStringT>("old");
		Assert.Equal(0, Module1.CopySsidFromIe(ies, ssid));
		Assert.Equal("", Native.Text(ssid));
		Module1.ClearByteArray(ies);
		Assert.Equal(0L, ((long*)ies)[1]);
	}

	[Fact]
	public void NetworkSecurityFromElements()
	{
		// Seeding 9 shows whether a case writes the outputs at all.
		E_AUTH auth = (E_AUTH)9;
		E_CRYPT crypt = (E_CRYPT)9;
		// Without element 48 and with the int at index 6 set, the result is 0 with auth 0 and
		// crypt 1.
		CAvailNet* privateOpen = WithElements<CAvailNet>(0, 0);
		((int*)privateOpen)[6] = 1;
		Assert.Equal(0, Module1.GetNetAuthAndCrypt(privateOpen, &auth, &crypt));
		Assert.Equal(new[] { 0, 1 }, new[] { (int)auth, (int)crypt });

		// Element 48 makes the function return 1 and take auth and crypt from the ints at indexes
		// 7 and 8.
		CAvailNet* rsn = WithElements<CAvailNet>(0, 0, 48, 2, 1, 0);
		((int*)rsn)[7] = 6;
		((int*)rsn)[8] = 4;
		Assert.Equal(1, Module1.GetNetAuthAndCrypt(rsn, &auth, &crypt));
		Assert.Equal(new[] { 6, 4 }, new[] { (int)auth, (int)crypt });

		// With neither element 48 nor the index-6 flag, auth keeps its seed.
		CAvailNet* open = WithElements<CAvailNet>(0, 0);
		auth = (E_AUTH)9;
		Assert.Equal(0, Module1.GetNetAuthAndCrypt(open, &auth, &crypt));
		Assert.Equal(9, (int)auth);
	}
}
