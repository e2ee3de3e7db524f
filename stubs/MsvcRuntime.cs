// Stand-in for the parts of Microsoft's C++ runtime and the C library that src/Module1.cs calls:
// the heap, vector and string helpers, stream buffer, locale and regex helpers, and the C calls
// (libc through DllImport, MultiByteToWideChar through System.Text.Encoding). Module1 keeps every
// pointer in 4 bytes, so all memory comes from one heap mapped below 2 GB.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

internal partial class Module1
{
	private const uint HeapBase = 0x10000000u;

	private const int HeapBits = 26;

	private static readonly object heapLock = new object();

	private static uint heapNext;

	private static uint heapEnd;

	// One free list per block size 1 << k; a free block holds the next one at +0.
	private static readonly uint[] heapFree = new uint[HeapBits + 1];

	private static int classicLocale;

	[DllImport("libc", EntryPoint = "mmap")]
	private static extern IntPtr libc_mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

	[DllImport("libc", EntryPoint = "memmove")]
	private static extern IntPtr libc_memmove(IntPtr dest, IntPtr src, UIntPtr count);

	[DllImport("libc", EntryPoint = "setvbuf")]
	private static extern int libc_setvbuf(IntPtr file, IntPtr buffer, int mode, UIntPtr size);

	[DllImport("libc", EntryPoint = "ungetc")]
	private static extern int libc_ungetc(int ch, IntPtr file);

	[DllImport("libc")]
	private static extern void flockfile(IntPtr file);

	[DllImport("libc")]
	private static extern void funlockfile(IntPtr file);

	/// <summary>
	/// Takes a block of at least size bytes from the heap below 2 GB: blocks are powers of two
	/// with an 8-byte header that holds the power, reused through their free list.
	/// </summary>
	private unsafe static void* HeapAlloc(uint size)
	{
		int bits = 4;
		while ((1ul << bits) < (ulong)size + 8ul)
		{
			if (++bits > HeapBits)
			{
				throw new OutOfMemoryException("bad allocation");
			}
		}
		lock (heapLock)
		{
			if (heapEnd == 0u)
			{
				// PROT_READ | PROT_WRITE; MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE |
				// MAP_FIXED_NOREPLACE, so the block lands at the hint or not at all.
				long mapped = (long)libc_mmap((IntPtr)HeapBase, (UIntPtr)(1u << HeapBits), 3, 0x104022, -1, IntPtr.Zero);
				if (mapped == -1L || mapped + (1L << HeapBits) > 0x80000000L)
				{
					throw new OutOfMemoryException("no heap below 2 GB");
				}
				heapNext = (uint)mapped;
				heapEnd = heapNext + (1u << HeapBits);
			}
			uint block = heapFree[bits];
			if (block != 0u)
			{
				heapFree[bits] = *(uint*)block;
			}
			else
			{
				if (heapEnd - heapNext < 1u << bits)
				{
					throw new OutOfMemoryException("bad allocation");
				}
				block = heapNext;
				heapNext += 1u << bits;
			}
			*(int*)block = bits;
			return (void*)(block + 8u);
		}
	}

	internal unsafe static void* @new(uint size)
	{
		return HeapAlloc(size);
	}

	internal unsafe static void* AllocateLarge(uint size)
	{
		return HeapAlloc(size);
	}

	internal unsafe static void* Allocate(uint size)
	{
		return HeapAlloc(size);
	}

	internal unsafe static void Free(void* p)
	{
		if (p == null)
		{
			return;
		}
		uint block = (uint)p - 8u;
		lock (heapLock)
		{
			int bits = *(int*)block;
			*(uint*)block = heapFree[bits];
			heapFree[bits] = block;
		}
	}

	internal static void ThrowLengthError()
	{
		throw new ArgumentOutOfRangeException("_Count", "vector too long");
	}

	internal static void ThrowOutOfRange()
	{
		throw new ArgumentOutOfRangeException("_Off", "invalid string position");
	}

	internal unsafe static void VectorEmplaceBack(std.vector* c, CWorkshopItem** _Val)
	{
		int value = *(int*)_Val;
		int end = *(int*)((byte*)c + 4);
		if (end == *(int*)((byte*)c + 8))
		{
			uint size = (uint)(end - *(int*)c >> 2);
			if (size == VectorMaxSize(c))
			{
				ThrowLengthError();
			}
			uint capacity = VectorCalculateGrowth(c, size + 1u);
			CWorkshopItem** buffer = AllocatorAllocate((std.allocator*)c, capacity);
			end = (int)UninitializedMove((CWorkshopItem**)*(int*)c, (CWorkshopItem**)end, buffer, (std.allocator*)c);
			Free((void*)*(int*)c);
			*(int*)c = (int)buffer;
			*(int*)((byte*)c + 8) = (int)buffer + (int)(capacity * 4u);
		}
		*(int*)end = value;
		*(int*)((byte*)c + 4) = end + 4;
	}

	internal unsafe static void VectorTidy(std.vector* c)
	{
		Free((void*)*(int*)c);
		VectorInit(c);
	}

	internal unsafe static void VectorAssignRange(std.vector* c, CWorkshopItem** _First, CWorkshopItem** _Last, std.forward_iterator_tag tag)
	{
		uint count = (uint)((byte*)_Last - (byte*)_First >> 2);
		if (count > (uint)(*(int*)((byte*)c + 8) - *(int*)c >> 2))
		{
			VectorTidy(c);
			CWorkshopItem** buffer = AllocatorAllocate((std.allocator*)c, count);
			*(int*)c = (int)buffer;
			*(int*)((byte*)c + 8) = (int)buffer + (int)(count * 4u);
		}
		*(int*)((byte*)c + 4) = (int)UninitializedMove(_First, _Last, (CWorkshopItem**)*(int*)c, (std.allocator*)c);
	}

	internal unsafe static CWorkshopItem** UninitializedMove(CWorkshopItem** _First, CWorkshopItem** _Last, CWorkshopItem** _Dest, std.allocator* _Al)
	{
		uint byteCount = (uint)((byte*)_Last - (byte*)_First);
		memmove(_Dest, _First, byteCount);
		return (CWorkshopItem**)((byte*)_Dest + byteCount);
	}

	/// <summary>
	/// Moves the string to a heap buffer for at least _Newsize characters (growing by half at
	/// least), starting with _Keep characters copied from _Ptr, which may lie in the old buffer.
	/// </summary>
	private unsafe static void GrowString(std.@string* c, uint _Newsize, sbyte* _Ptr, uint _Keep)
	{
		if (_Newsize > 2147483646u)
		{
			ThrowLengthError();
		}
		uint capacity = (uint)*(int*)((byte*)c + 20);
		uint newCapacity = _Newsize | 15u;
		uint grown = capacity + (capacity >> 1);
		if (grown > newCapacity && grown <= 2147483646u)
		{
			newCapacity = grown;
		}
		sbyte* buffer = (sbyte*)@new(newCapacity + 1u);
		memmove(buffer, _Ptr, _Keep);
		if (capacity >= 16u)
		{
			Free((void*)*(int*)c);
		}
		*(int*)c = (int)buffer;
		*(int*)((byte*)c + 20) = (int)newCapacity;
	}

	internal unsafe static std.@string* StringAssign(std.@string* c, sbyte* _Ptr, uint _Count)
	{
		if (_Count > (uint)*(int*)((byte*)c + 20))
		{
			GrowString(c, _Count, _Ptr, _Count);
		}
		else
		{
			memmove(StringPtr(c), _Ptr, _Count);
		}
		StringSetSize(c, _Count);
		return c;
	}

	internal unsafe static std.@string* StringAppend(std.@string* c, uint _Count, sbyte _Ch)
	{
		uint size = StringSize(c);
		if (_Count > 2147483646u - size)
		{
			ThrowLengthError();
		}
		if (size + _Count > (uint)*(int*)((byte*)c + 20))
		{
			GrowString(c, size + _Count, StringPtr(c), size);
		}
		sbyte* data = StringPtr(c);
		for (uint index = 0u; index < _Count; index++)
		{
			data[size + index] = _Ch;
		}
		StringSetSize(c, size + _Count);
		return c;
	}

	internal unsafe static std.@string* StringEraseUnchecked(std.@string* c, uint _Off, uint _Count)
	{
		uint size = StringSize(c);
		if (_Count > size - _Off)
		{
			_Count = size - _Off;
		}
		sbyte* data = StringPtr(c);
		memmove(data + _Off, data + _Off + _Count, size - _Off - _Count);
		StringSetSize(c, size - _Count);
		return c;
	}

	internal unsafe static void StringTidy(std.@string* c)
	{
		if ((uint)*(int*)((byte*)c + 20) >= 16u)
		{
			Free((void*)*(int*)c);
		}
		*(int*)((byte*)c + 20) = 15;
		StringSetSize(c, 0u);
	}

	internal unsafe static void StringTakeContents(std.@string* c, std.@string* _Right)
	{
		uint size = StringSize(_Right);
		if ((uint)*(int*)((byte*)_Right + 20) >= 16u)
		{
			*(int*)c = *(int*)_Right;
		}
		else
		{
			memmove(c, _Right, size + 1u);
		}
		*(int*)((byte*)c + 16) = (int)size;
		*(int*)((byte*)c + 20) = *(int*)((byte*)_Right + 20);
		*(int*)((byte*)_Right + 20) = 15;
		StringSetSize(_Right, 0u);
	}

	internal unsafe static sbyte* StreambufEback(std.streambuf* c)
	{
		return (sbyte*)*(int*)((byte*)c + 4);
	}

	internal unsafe static sbyte* StreambufGptr(std.streambuf* c)
	{
		return (sbyte*)*(int*)((byte*)c + 8);
	}

	internal unsafe static sbyte* StreambufEgptr(std.streambuf* c)
	{
		return (sbyte*)*(int*)((byte*)c + 12);
	}

	internal unsafe static void StreambufStepBack(std.streambuf* c)
	{
		*(int*)((byte*)c + 8) -= 1;
	}

	internal unsafe static void StreambufSetg(std.streambuf* c, sbyte* _First, sbyte* _Next, sbyte* _Last)
	{
		*(int*)((byte*)c + 4) = (int)_First;
		*(int*)((byte*)c + 8) = (int)_Next;
		*(int*)((byte*)c + 12) = (int)_Last;
	}

	internal unsafe static void StreambufInit(std.streambuf* c)
	{
		for (int offset = 4; offset <= 24; offset += 4)
		{
			*(int*)((byte*)c + offset) = 0;
		}
	}

	internal unsafe static void FilebufInit(std.filebuf* c, int _File, std.filebuf._Initfl _Which)
	{
		StreambufInit((std.streambuf*)c);
		*(int*)((byte*)c + 56) = 0;
		*(int*)((byte*)c + 76) = _File;
		*(int*)((byte*)c + 80) = 0;
		*(int*)((byte*)c + 84) = 0;
	}

	/// <summary>
	/// The facet at the given offset of the locale's implementation; a locale without one is
	/// the classic locale, made once with a ctype, a "C" collate and a no-conversion codecvt.
	/// </summary>
	private unsafe static int LocaleFacet(std.locale* _Loc, int offset)
	{
		int implementation = *(int*)_Loc;
		if (implementation == 0)
		{
			lock (heapLock)
			{
				if (classicLocale == 0)
				{
					int* classic = (int*)@new(20u);
					classic[1] = 1;
					classic[2] = (int)@new(8u);
					classic[3] = (int)@new(16u);
					classic[4] = (int)@new(12u);
					*(int*)((byte*)classic[3] + 8) = 0;
					*(int*)((byte*)classic[3] + 12) = 0;
					*((byte*)classic[4] + 8) = 1;
					for (int facet = 2; facet <= 4; facet++)
					{
						*(int*)((byte*)classic[facet] + 4) = 1;
					}
					classicLocale = (int)classic;
				}
			}
			implementation = classicLocale;
		}
		return *(int*)((byte*)implementation + offset);
	}

	private unsafe static void ReleaseReference(int p)
	{
		if (p != 0 && --*(int*)((byte*)p + 4) == 0)
		{
			Free((void*)p);
		}
	}

	internal unsafe static std._Facet_base* UseCtype(std.locale* _Loc)
	{
		return (std._Facet_base*)LocaleFacet(_Loc, 8);
	}

	internal unsafe static std.collate* UseCollate(std.locale* _Loc)
	{
		return (std.collate*)LocaleFacet(_Loc, 12);
	}

	internal unsafe static std.codecvt* UseCodecvt(std.locale* _Loc)
	{
		return (std.codecvt*)LocaleFacet(_Loc, 16);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CodecvtAlwaysNoconv(std.codecvt_base* c)
	{
		return *((byte*)c + 8) != 0;
	}

	internal unsafe static void LocaleRelease(std.locale* c)
	{
		int implementation = *(int*)c;
		*(int*)c = 0;
		ReleaseReference(implementation);
	}

	internal unsafe static void ReleaseFacetHolder(std.nt* c)
	{
		int facet = *(int*)c;
		*(int*)c = 0;
		ReleaseReference(facet);
	}

	/// <summary>
	/// The UTF-8 codecvt's length: the bytes of at most _Count whole characters of up to 6 bytes
	/// (CodecvtUtf8MaxLength) from _First1.
	/// </summary>
	internal unsafe static int Utf8CharsLength(std.codecvt_utf8* c, _Mbstatet* _State, sbyte* _First1, sbyte* _Last1, uint _Count)
	{
		sbyte* next = _First1;
		for (uint characters = 0u; characters < _Count && next < _Last1; characters++)
		{
			byte lead = (byte)*next;
			int length = (lead < 0xC0) ? 1 : (lead < 0xE0) ? 2 : (lead < 0xF0) ? 3 : (lead < 0xF8) ? 4 : (lead < 0xFC) ? 5 : 6;
			if (_Last1 - next < length)
			{
				break;
			}
			next += length;
		}
		return (int)(next - _First1);
	}

	/// <summary>
	/// Compares two byte ranges as the "C" locale does: byte by byte as unsigned, then the
	/// shorter range first.
	/// </summary>
	internal unsafe static int _Strcoll(sbyte* _First1, sbyte* _Last1, sbyte* _First2, sbyte* _Last2, _Collvec* _Vector)
	{
		uint length1 = (uint)(_Last1 - _First1);
		uint length2 = (uint)(_Last2 - _First2);
		int comparison = CharCompare(_First1, _First2, (length1 < length2) ? length1 : length2);
		if (comparison != 0)
		{
			return comparison;
		}
		return (length1 < length2) ? (-1) : ((length1 > length2) ? 1 : 0);
	}

	/// <summary>
	/// Searches [_First, _Last) for the regex's pattern with .NET's Regex; without _Search the
	/// match must start at _First. A regex without a pattern matches nothing.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RegexSearchRange(sbyte* _First, sbyte* _Last, void* _Matches, std.regex* _Re, std.regex_constants.match_flag_type _Flgs, bool _Search)
	{
		sbyte* pattern = (sbyte*)*(int*)_Re;
		if (pattern == null)
		{
			return false;
		}
		string text = new string(_First, 0, (int)(_Last - _First), Encoding.UTF8);
		Match match = Regex.Match(text, new string(pattern, 0, (int)CStringLength(pattern), Encoding.UTF8));
		return match.Success && (_Search || match.Index == 0);
	}

	internal unsafe static void* memmove(void* _Dest, void* _Src, uint _Count)
	{
		libc_memmove((IntPtr)_Dest, (IntPtr)_Src, (UIntPtr)_Count);
		return _Dest;
	}

	/// <summary>
	/// The C library's modes differ: _IOFBF 0, _IOLBF 64 and _IONBF 4 become glibc's 0, 1, 2.
	/// </summary>
	internal unsafe static int setvbuf(_iobuf* _File, sbyte* _Buffer, int _Mode, uint _Size)
	{
		int mode = (_Mode == 4) ? 2 : ((_Mode == 64) ? 1 : 0);
		return libc_setvbuf((IntPtr)_File, (IntPtr)_Buffer, mode, (UIntPtr)_Size);
	}

	internal unsafe static int ungetc(int _Ch, _iobuf* _File)
	{
		return libc_ungetc(_Ch, (IntPtr)_File);
	}

	internal static void _lock_file(uint _File)
	{
		flockfile((IntPtr)_File);
	}

	internal static void _unlock_file(uint _File)
	{
		funlockfile((IntPtr)_File);
	}

	internal static void exit(int _Code)
	{
		Environment.Exit(_Code);
	}

	/// <summary>
	/// Decodes _Count bytes in the code page. With _WideCount 0 it returns the number of UTF-16
	/// units needed; otherwise it writes them and returns their number, or 0 when they do not fit
	/// or the code page is unknown.
	/// </summary>
	internal unsafe static int MultiByteToWideChar(uint _CodePage, uint _Flags, sbyte* _Src, int _Count, char* _Dest, int _WideCount)
	{
		Encoding encoding;
		try
		{
			encoding = Encoding.GetEncoding((int)_CodePage);
		}
		catch (Exception)
		{
			return 0;
		}
		int needed = encoding.GetCharCount((byte*)_Src, _Count);
		if (_WideCount == 0)
		{
			return needed;
		}
		if (needed > _WideCount)
		{
			return 0;
		}
		return encoding.GetChars((byte*)_Src, _Count, _Dest, _WideCount);
	}
}
