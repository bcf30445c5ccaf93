using System.Runtime.InteropServices;
using ATL;

// native objects laid out as the module's callers lay them out
internal static unsafe class Native
{
	public static T* New<T>(int size = 0) where T : unmanaged
	{
		size = (size == 0) ? sizeof(T) : size;
		byte* p = (byte*)Marshal.AllocHGlobal(size);
		// zeroed, so the lists, maps and arrays inside T start empty
		for (int i = 0; i < size; i++)
		{
			p[i] = 0;
		}
		return (T*)p;
	}

	// an object whose fields are CStrings holding the texts
	public static T* Strings<T>(params string[] texts) where T : unmanaged
	{
		// at least eight bytes per text, one CString each, even where T is smaller
		CStringT* fields = (CStringT*)New<T>(System.Math.Max(sizeof(T), texts.Length * 8));
		for (int i = 0; i < texts.Length; i++)
		{
			Module1.ConstructString(fields + i);
			Module1.SetStringText(fields + i, texts[i]);
		}
		return (T*)fields;
	}

	public static string Text(void* str)
	{
		return new string(Module1.GetString((CSimpleStringT*)str));
	}
}
