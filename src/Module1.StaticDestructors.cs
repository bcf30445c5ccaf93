// The static destructors that the module's Register…Exit and RegisterStaticCleanupN functions hand to
// _atexit_m. Each destroys the static objects of one unit of the program that this code does not hold, so
// here they have nothing to destroy: their bodies are empty.
internal partial class Module1
{
	/// <summary>
	/// Each method here pairs by name with one Register call in the initialiser table. There are
	/// eighteen named ones from RuleCounterExit to ProcessDlgExitHandler, then StaticCleanup1 to
	/// StaticCleanup33 in the same numbered order.
	/// </summary>
	internal static void RuleCounterExit()
	{
	}

	/// <summary>
	/// This is a second exit routine for the rule-counter unit, registered right after
	/// RuleCounterExit; with both bodies empty, their relative order adds no work at unload.
	/// </summary>
	internal static void RuleCounterShutdown()
	{
	}

	internal static void VpnExit()
	{
	}

	internal static void HotSpotExit()
	{
	}

	internal static void MapDriveDataExit()
	{
	}

	internal static void ShareInfoExit()
	{
	}

	internal static void MapDriveInfoExit()
	{
	}

	internal static void ActionExit()
	{
	}

	internal static void PolicyExit()
	{
	}

	internal static void PolicyMapExit()
	{
	}

	internal static void PolicyDataExit()
	{
	}

	internal static void EventExit()
	{
	}

	internal static void RuntimeExit()
	{
	}

	internal static void FinalExit()
	{
	}

	/// <summary>
	/// The four handlers from here to ProcessDlgExitHandler share their names with the four dialogs
	/// whose message maps Module1.Support builds on first request.
	/// </summary>
	internal static void ConfigurePageExitHandler()
	{
	}

	internal static void HelpPageExitHandler()
	{
	}

	internal static void MainDlgExitHandler()
	{
	}

	internal static void ProcessDlgExitHandler()
	{
	}

	/// <summary>
	/// Numbered cleanups carry no unit name; the number is only the place in the registration
	/// sequence. Adding one means adding both the method and its RegisterStaticCleanup call at the
	/// matching position.
	/// </summary>
	internal static void StaticCleanup1()
	{
	}

	internal static void StaticCleanup2()
	{
	}

	internal static void StaticCleanup3()
	{
	}

	internal static void StaticCleanup4()
	{
	}

	internal static void StaticCleanup5()
	{
	}

	internal static void StaticCleanup6()
	{
	}

	internal static void StaticCleanup7()
	{
	}

	internal static void StaticCleanup8()
	{
	}

	internal static void StaticCleanup9()
	{
	}

	internal static void StaticCleanup10()
	{
	}

	internal static void StaticCleanup11()
	{
	}

	internal static void StaticCleanup12()
	{
	}

	internal static void StaticCleanup13()
	{
	}

	internal static void StaticCleanup14()
	{
	}

	internal static void StaticCleanup15()
	{
	}

	internal static void StaticCleanup16()
	{
	}

	internal static void StaticCleanup17()
	{
	}

	internal static void StaticCleanup18()
	{
	}

	internal static void StaticCleanup19()
	{
	}

	internal static void StaticCleanup20()
	{
	}

	internal static void StaticCleanup21()
	{
	}

	internal static void StaticCleanup22()
	{
	}

	internal static void StaticCleanup23()
	{
	}

	internal static void StaticCleanup24()
	{
	}

	internal static void StaticCleanup25()
	{
	}

	internal static void StaticCleanup26()
	{
	}

	internal static void StaticCleanup27()
	{
	}

	internal static void StaticCleanup28()
	{
	}

	internal static void StaticCleanup29()
	{
	}

	internal static void StaticCleanup30()
	{
	}

	internal static void StaticCleanup31()
	{
	}

	internal static void StaticCleanup32()
	{
	}

	/// <summary>
	/// This is the last registered routine. Like every method here it has no body, so calling it
	/// any number of times changes nothing.
	/// </summary>
	internal static void StaticCleanup33()
	{
	}
}
