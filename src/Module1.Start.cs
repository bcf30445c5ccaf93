internal partial class Module1
{
	// the module's start: loading it runs its initialiser table once and registers its unload events
	static unsafe Module1()
	{
		// The handle serves only the load and is released in finally even when LoadNativeModule
		// throws. Such an exception leaves Module1 failed to initialise, so every later use of the
		// type throws TypeInitializationException.
		CrtImplementationDetails.LanguageSupport languageSupport;
		AllocateLanguageHandle(&languageSupport);
		try
		{
			LoadNativeModule(&languageSupport);
		}
		finally
		{
			FreeLanguageHandle(&languageSupport);
		}
	}

	// the module's initialiser table, in the order of its units
	internal static void RunInitializerTable()
	{
		// The calls follow the order of the units. If these hand exit routines to _atexit_m, as
		// their names say, the routines run in reverse at unload, with StaticCleanup33's first.
		// Reordering these lines therefore reorders unload.
		RegisterRuleCounterExit();
		RegisterRuleCounterShutdown();
		RegisterVpnExit();
		RegisterHotSpotExit();
		RegisterMapDriveDataExit();
		RegisterShareInfoExit();
		RegisterMapDriveInfoExit();
		RegisterActionExit();
		RegisterPolicyExit();
		RegisterPolicyMapExit();
		RegisterPolicyDataExit();
		RegisterEventExit();
		RegisterRuntimeExit();
		RegisterFinalExit();
		RegisterConfigurePageExitHandler();
		RegisterHelpPageExitHandler();
		RegisterMainDlgExitHandler();
		RegisterProcessDlgExitHandler();
		RegisterStaticCleanup1();
		RegisterStaticCleanup2();
		RegisterStaticCleanup3();
		RegisterStaticCleanup4();
		RegisterStaticCleanup5();
		RegisterStaticCleanup6();
		RegisterStaticCleanup7();
		RegisterStaticCleanup8();
		RegisterStaticCleanup9();
		RegisterStaticCleanup10();
		RegisterStaticCleanup11();
		RegisterStaticCleanup12();
		RegisterStaticCleanup13();
		RegisterStaticCleanup14();
		RegisterStaticCleanup15();
		RegisterStaticCleanup16();
		RegisterStaticCleanup17();
		RegisterStaticCleanup18();
		RegisterStaticCleanup19();
		RegisterStaticCleanup20();
		RegisterStaticCleanup21();
		RegisterStaticCleanup22();
		RegisterStaticCleanup23();
		RegisterStaticCleanup24();
		RegisterStaticCleanup25();
		RegisterStaticCleanup26();
		RegisterStaticCleanup27();
		RegisterStaticCleanup28();
		RegisterStaticCleanup29();
		RegisterStaticCleanup30();
		RegisterStaticCleanup31();
		RegisterStaticCleanup32();
		RegisterStaticCleanup33();
	}
}
