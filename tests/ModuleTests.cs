/*
 * Checks that the module has started, with 51 exit entries recorded. A function added with
 * _atexit_m inside a second AppDomain must run only when that domain unloads, which the test sees
 * through an environment variable because the domains share process state. Loading the module
 * again in a domain given another domain's lock handle must throw a ModuleLoadException carrying
 * the expected message.
 */
using System;
using Xunit;

// the module's state is process-wide, and Mono can crash unloading a domain while other tests run
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public unsafe class ModuleTests
{
	[Fact]
	public void ModuleStartAndExit()
	{
		Assert.False(Module1.IsStartupPending());
		Assert.Equal(1, Module1.moduleEntered);
		// Subtracting void** pointers counts entries, not bytes.
		Assert.Equal(51L, (void**)Module1.__onexitend_m - (void**)Module1.__onexitbegin_m);

		AppDomain domain = AppDomain.CreateDomain("exit", null, AppDomain.CurrentDomain.SetupInformation);
		// Clearing the variable first keeps an earlier run from satisfying the check after unload.
		Environment.SetEnvironmentVariable("PROGRAM_EXIT_RAN", null);
		domain.DoCallBack(RegisterExit);
		Assert.Null(Environment.GetEnvironmentVariable("PROGRAM_EXIT_RAN"));
		AppDomain.Unload(domain);
		Assert.Equal("1", Environment.GetEnvironmentVariable("PROGRAM_EXIT_RAN"));
	}

	private static void RegisterExit()
	{
		Assert.Equal(0, Module1._atexit_m(&MarkExit));
	}

	private static void MarkExit()
	{
		Environment.SetEnvironmentVariable("PROGRAM_EXIT_RAN", "1");
	}

	[Fact]
	public void FailingLoadThrowsWithHandleMessage()
	{
		AppDomain domain = AppDomain.CreateDomain("load", null, AppDomain.CurrentDomain.SetupInformation);
		try
		{
			// Static fields are per domain, so the first domain's handle is carried over as domain
			// data.
			domain.SetData("lock", (IntPtr)Module1.lockObjectHandle);
			domain.DoCallBack(LoadWithForeignLock);
			Assert.Equal("The C++ module failed to load while attempting to initialize the default appdomain.\n", domain.GetData("message"));
		}
		finally
		{
			AppDomain.Unload(domain);
		}
	}

	// the module's start is pending again while its exit-list lock handle belongs to another domain
	private static void LoadWithForeignLock()
	{
		Module1.lockObjectHandle = ((IntPtr)AppDomain.CurrentDomain.GetData("lock")).ToPointer();
		Module1.perProcessInitialized = false;
		CrtImplementationDetails.LanguageSupport* languageSupport = Module1.AllocateLanguageHandle(Native.New<CrtImplementationDetails.LanguageSupport>());
		CrtImplementationDetails.ModuleLoadException exception = Assert.ThrowsAny<CrtImplementationDetails.ModuleLoadException>(() => Module1.LoadNativeModule(languageSupport));
		AppDomain.CurrentDomain.SetData("message", exception.Message);
	}
}
