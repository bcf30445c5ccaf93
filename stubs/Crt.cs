// Stand-in for the C runtime and the C++/CLI runtime (msvcrt, msvcmrt): native memory, time, wide strings,
// formatting, the module's exit lists and start-up state, and the runtime classes of namespace CrtImplementationDetails.
// A small working replacement written from its callers in src/; not Microsoft's code.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualC;

internal enum __enative_startup_state
{
	__uninitialized,
	__initializing,
	__initialized
}

[NativeCppClass]
[DebugInfoInPDB]
[MiscellaneousBits(64)]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct GcHandleHolder
{
	private long data;
}

internal partial class Module1
{
	internal static uint __native_dllmain_reason = uint.MaxValue;

	internal static uint __native_vcclrit_reason = uint.MaxValue;

	internal static __enative_startup_state __native_startup_state;

	// the exit lists: arrays of delegate*<void>, typed void* because Mono cannot compile a pointer to a function pointer
	internal static unsafe void* __onexitbegin_m, __onexitend_m, __onexitbegin_app_domain, __onexitend_app_domain;

	internal static ulong __exit_list_size, __exit_list_size_app_domain;

	internal static unsafe void* lockObjectHandle;

	internal static int lockScopeCount, moduleUninitialized, moduleEntered, domainCount;

	internal static bool startupFlag, perProcessInitialized, nativeFlag, nativeInitialized, nativeInitializedByConstructor;

	internal static CrtImplementationDetails.Progress.State loadProgress, unloadProgress, registrationProgress, shutdownProgress;

	internal static unsafe void* @new(ulong size)
	{
		return Marshal.AllocHGlobal((IntPtr)Math.Max((long)size, 1L)).ToPointer();
	}

	internal static unsafe void* malloc(ulong size)
	{
		// Unlike the C runtime's malloc, which returns null when memory runs out, this one throws
		// OutOfMemoryException from Marshal.AllocHGlobal; a size of 0 still gets one byte.
		return @new(size);
	}

	internal static unsafe void* NewArray(ulong size)
	{
		return @new(size);
	}

	internal static unsafe void delete(void* p)
	{
		Marshal.FreeHGlobal((IntPtr)p);
	}

	internal static unsafe void free(void* p)
	{
		delete(p);
	}

	internal static unsafe void DeleteArray(void* p)
	{
		delete(p);
	}

	internal static unsafe void OperatorDelete(void* p)
	{
		delete(p);
	}

	internal static unsafe void ClearMemory(void* p, long size)
	{
		for (long i = 0; i < size; i++)
		{
			((byte*)p)[i] = 0;
		}
	}

	// writes text and its terminating 0 to dest; returns the length
	internal static unsafe int CopyText(string text, char* dest)
	{
		for (int i = 0; i < text.Length; i++)
		{
			dest[i] = text[i];
		}
		dest[text.Length] = '\0';
		return text.Length;
	}

	internal static unsafe void ___CxxCallUnwindDelDtor(delegate*<void*, void> pDtor, void* pThis)
	{
		pDtor(pThis);
	}

	internal static unsafe long _time64(long* t)
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		if (t != null)
		{
			*t = now;
		}
		return now;
	}

	internal static unsafe char* _wcsupr(char* s)
	{
		for (char* p = s; *p != '\0'; p++)
		{
			*p = char.ToUpperInvariant(*p);
		}
		return s;
	}

	/// <summary>
	/// Unlike the C runtime, only s, d, u, x and c are handled, with no flags, width, precision or
	/// length prefix, each argument taking one 8-byte slot; any other character after % is written
	/// as it stands, so %% gives %.
	/// </summary>
	internal static unsafe int _vswprintf(char* dest, char* format, sbyte* args)
	{
		StringBuilder text = new StringBuilder();
		long* slot = (long*)args;
		for (char* p = format; *p != '\0'; p++)
		{
			if (*p != '%')
			{
				text.Append(*p);
				continue;
			}
			switch (*++p)
			{
			case 's':
				text.Append(new string(*(char**)slot++));
				break;
			case 'd':
				text.Append((int)*slot++);
				break;
			case 'u':
				text.Append((uint)*slot++);
				break;
			case 'x':
				text.Append(((uint)*slot++).ToString("x"));
				break;
			case 'c':
				text.Append((char)*slot++);
				break;
			default:
				text.Append(*p);
				break;
			}
		}
		return CopyText(text.ToString(), dest);
	}

	internal static float ceilf(float x)
	{
		return (float)Math.Ceiling(x);
	}

	/// <summary>
	/// Only Console.Out is flushed here, while the C runtime's _cexit also calls the functions
	/// registered with atexit and flushes every open stream.
	/// </summary>
	internal static void _cexit()
	{
		Console.Out.Flush();
	}

	/// <summary>
	/// The pointer comes back unchanged, while Windows mixes it with a per-process secret, so
	/// decoding here is just using the value as is.
	/// </summary>
	internal static unsafe void* EncodePointer(void* p)
	{
		return p;
	}

	internal static unsafe int _atexit_m(delegate*<void> f)
	{
		bool locked = TryEnterLock();
		try
		{
			ulong count = (ulong)((void**)__onexitend_m - (void**)__onexitbegin_m);
			if (count == __exit_list_size)
			{
				__exit_list_size *= 2;
				__onexitbegin_m = Marshal.ReAllocHGlobal((IntPtr)__onexitbegin_m, (IntPtr)(long)(__exit_list_size * 8)).ToPointer();
				__onexitend_m = (void**)__onexitbegin_m + count;
			}
			*(void**)__onexitend_m = f;
			__onexitend_m = (void**)__onexitend_m + 1;
			return 0;
		}
		finally
		{
			if (locked)
			{
				ExitLock();
			}
		}
	}

	internal static unsafe void _exit_callback()
	{
		RunExitList(ref __onexitbegin_m, ref __onexitend_m);
	}

	internal static unsafe void _app_exit_callback()
	{
		RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
	}

	// calls an exit list from its last entry to its first, then frees it
	private static unsafe void RunExitList(ref void* begin, ref void* end)
	{
		if (begin == null)
		{
			return;
		}
		while (end > begin)
		{
			end = (void**)end - 1;
			((delegate*<void>)*(void**)end)();
		}
		Marshal.FreeHGlobal((IntPtr)begin);
		begin = null;
		end = null;
	}

	internal static bool HasPerProcessInitializers()
	{
		return true;
	}

	internal static bool HasNativeInitializers()
	{
		return false;
	}

	internal static void InitializePerProcess()
	{
		_initatexit_m();
		_initatexit_app_domain();
		RunInitializerTable();
		perProcessInitialized = true;
	}

	internal static unsafe void InitializeModule(CrtImplementationDetails.LanguageSupport* self)
	{
		if (IsStartupPending())
		{
			InitializeDefaultDomain(self);
		}
		RegisterUnloadEvents(self);
		moduleEntered = 1;
	}

	internal static unsafe void UninitializeDefaultDomain()
	{
		RunExitCallbacks(null);
	}

	internal static unsafe void AllocateLockHandle(object value)
	{
		lockObjectHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value)).ToPointer();
	}

	internal static object GetLockObject()
	{
		ValueType handle = GetLockHandle();
		return (handle == null) ? null : ((GCHandle)handle).Target;
	}

	internal static unsafe void FreeLockObject()
	{
		if (lockObjectHandle != null)
		{
			GCHandle.FromIntPtr((IntPtr)lockObjectHandle).Free();
			lockObjectHandle = null;
		}
	}
}

namespace CrtImplementationDetails
{
	[NativeCppClass]
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct LanguageSupport
	{
		private GcHandleHolder data;
	}

	internal class ThisModule
	{
	}

	internal class ModuleLoadException : Exception
	{
		public ModuleLoadException(string message) : base(message)
		{
		}

		public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}

	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}

		public Exception NestedException { get; }
	}

	internal static class Progress
	{
		internal enum State
		{
			NotStarted,
			Started,
			Finished
		}
	}

	// runs the handlers, last added first, once when the domain unloads or the process exits
	internal sealed class ModuleUninitializer
	{
		internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

		private readonly Stack<EventHandler> handlers = new Stack<EventHandler>();

		private ModuleUninitializer()
		{
			AppDomain.CurrentDomain.DomainUnload += Uninitialize;
			AppDomain.CurrentDomain.ProcessExit += Uninitialize;
		}

		internal void AddHandler(EventHandler handler)
		{
			lock (handlers)
			{
				handlers.Push(handler);
			}
		}

		private void Uninitialize(object source, EventArgs arguments)
		{
			while (true)
			{
				EventHandler handler;
				lock (handlers)
				{
					if (handlers.Count == 0)
					{
						return;
					}
					handler = handlers.Pop();
				}
				handler(source, arguments);
			}
		}
	}
}
