// The static destructors that the module's Register…Exit and RegisterStaticCleanupN functions hand to
// _atexit_m. Each destroys the static objects of one unit of the program that this code does not hold, so
// here they have nothing to destroy: their bodies are empty.
internal partial class Module1
{
	internal static void aznw()
	{
	}

	internal static void azqz()
	{
	}

	internal static void azsu()
	{
	}

	internal static void azuh()
	{
	}

	internal static void azvu()
	{
	}

	internal static void azxh()
	{
	}

	internal static void azyu()
	{
	}

	internal static void baaw()
	{
	}

	internal static void bard()
	{
	}

	internal static void batt()
	{
	}

	internal static void batv()
	{
	}

	internal static void bays()
	{
	}

	internal static void bbba()
	{
	}

	internal static void bbfc()
	{
	}

	internal static void awlf()
	{
	}

	internal static void awox()
	{
	}

	internal static void awqz()
	{
	}

	internal static void awtx()
	{
	}

	internal static void awwh()
	{
	}

	internal static void awzl()
	{
	}

	internal static void axba()
	{
	}

	internal static void axcs()
	{
	}

	internal static void axey()
	{
	}

	internal static void axgh()
	{
	}

	internal static void axhw()
	{
	}

	internal static void axjf()
	{
	}

	internal static void axlo()
	{
	}

	internal static void axmy()
	{
	}

	internal static void axoi()
	{
	}

	internal static void axpy()
	{
	}

	internal static void axrs()
	{
	}

	internal static void axth()
	{
	}

	internal static void axvd()
	{
	}

	internal static void axwx()
	{
	}

	internal static void axyq()
	{
	}

	internal static void aybd()
	{
	}

	internal static void aycl()
	{
	}

	internal static void ayfh()
	{
	}

	internal static void aygq()
	{
	}

	internal static void ayij()
	{
	}

	internal static void ayjr()
	{
	}

	internal static void ayla()
	{
	}

	internal static void ayog()
	{
	}

	internal static void ayuw()
	{
	}

	internal static void aywn()
	{
	}

	internal static void ayyt()
	{
	}

	internal static void azaf()
	{
	}

	internal static void azbx()
	{
	}

	internal static void azfi()
	{
	}

	internal static void aziz()
	{
	}

	internal static void azks()
	{
	}
}
