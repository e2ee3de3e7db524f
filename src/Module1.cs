/*
 * Checks whether mod files about to be installed are already claimed by installed workshop items
 * and asks the user whether to go on. It also supplies small helpers that read and write native
 * objects through fixed 32-bit offsets. CheckConflicts reads each item's list under
 * workshop_uninstall, matches file names without regard to case, looks up titles in the main
 * module's item vector, and shows a dialog. In the helpers, a narrow or wide string keeps its size
 * at +16 and its capacity at +20, with characters stored inline below a capacity threshold. A
 * vector keeps begin, end and capacity-end pointers at +0, +4 and +8, and a file buffer keeps its
 * converter at +56, a one-byte putback slot at +60, its file handle at +76 and saved get-area
 * pointers at +80 and +84.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Returns true when no mod file conflicts with an installed item, or when the user accepts the
	/// dialog with OK. Each conflicting file adds a block naming every item whose uninstall list
	/// contains it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CheckConflicts(CMainModule* c, ArrayList modFiles)
	{
		ArrayList installedItems = getInstalledSubscribed(true);
		string text = "";
		foreach (string modFile in modFiles)
		{
			// File names are lowered here and each uninstall line is lowered before comparison, so
			// "Data.PAK" matches "data.pak".
			string fileName = modFile.ToLower();
			ArrayList replacingItems = new ArrayList();
			foreach (string itemId in installedItems)
			{
				// Each installed item may have a file named by its ID under workshop_uninstall,
				// listing one installed file per line. Items without such a file are skipped.
				string uninstallPath = System.IO.Path.Combine("workshop_uninstall", itemId);
				if (System.IO.File.Exists(uninstallPath))
				{
					System.IO.StreamReader streamReader = new System.IO.StreamReader(System.IO.File.OpenRead(uninstallPath));
					while (!streamReader.EndOfStream)
					{
						string line = streamReader.ReadLine();
						// A matching line adds the item ID once per occurrence, so a file listed
						// twice in one item's list reports that item twice.
						if (line != null && line.ToLower() == fileName)
						{
							replacingItems.Add(itemId);
						}
					}
					streamReader.Close();
				}
			}
			// Only files with at least one match add text, so an empty string at the end means no
			// conflicts were found.
			if (replacingItems.Count != 0)
			{
				// For example, file "a.pak" claimed by item 123 titled "Map" produces "a.pak", the
				// line "File already added/replaced by", then "123 Map" and a blank line.
				text = text + fileName + "\r\nFile already added/replaced by\r\n";
				foreach (string itemId in replacingItems)
				{
					// The title stays empty when no item in the vector has a matching ID.
					string itemName = "";
					// The item list is read as a pointer vector at offset 12 of the object from
					// GetMainModule(): begin at +0, end at +4, four bytes per pointer, so the count
					// is (end - begin) >> 2. With begin 0x1000 and end 0x1010 there are 4 items.
					std.vector* items = (std.vector*)((byte*)GetMainModule() + 12);
					for (uint index = 0u; index < (uint)(*(int*)((byte*)items + 4) - *(int*)items >> 2); index++)
					{
						CWorkshopItem* item = (CWorkshopItem*)*(int*)(*(int*)items + (int)(index * 4u));
						// IDs are compared as decimal strings because the uninstall files are
						// named by the decimal ID. If several items match, the last title found is
						// used.
						if (Convert.ToString((long)GetItemID(item), 10) == itemId)
						{
							// A null title pointer gives an empty name rather than an exception.
							itemName = ((GetItemTitle(item) != null) ? new string(GetItemTitle(item)) : "");
						}
					}
					text = text + itemId + " " + itemName + "\r\n";
				}
				text += "\r\n";
			}
		}
		bool proceed = true;

		// The dialog is shown only when at least one conflict was found; otherwise proceed stays
		// true.
		if (text != "")
		{
			using (WorkshopInstaller.DialogForm dialogForm = new WorkshopInstaller.DialogForm())
			{
				dialogForm.TextMain.Text = text;
				System.Windows.Forms.DialogResult dialogResult = dialogForm.ShowDialog();
				if (proceed)
				{
					// Only OK lets installation go ahead; closing the dialog or pressing any other
					// button returns false.
					proceed = dialogResult == System.Windows.Forms.DialogResult.OK;
				}
			}
		}
		return proceed;
	}

	/// <summary>
	/// Converts a NUL-terminated string in the given code page to a newly allocated NUL-terminated
	/// UTF-16 buffer from Allocate, which the caller must free. A null input gives null, and a
	/// conversion failure also gives null.
	/// </summary>
	internal unsafe static char* CodePageToUnicode(int codePage, sbyte* src)
	{
		if (src == null)
		{
			return null;
		}

		sbyte* end = src;
		// Scans to the terminating zero byte, so the length excludes the terminator.
		if (*src != 0)
		{
			do
			{
				end++;
			}
			while (*end != 0);
		}
		int length = (int)(end - src);
		// An empty input skips conversion and returns a two-byte buffer holding only the
		// terminator, which the caller still frees.
		if (length == 0)
		{
			char* empty = (char*)Allocate(2u);
			*empty = '\0';
			return empty;
		}
		// With a null output buffer the call returns the number of UTF-16 characters needed. Zero
		// signals a conversion failure.
		int wideLength = MultiByteToWideChar((uint)codePage, 0u, src, length, null, 0);
		if (wideLength == 0)
		{
			return null;
		}
		// One extra character holds the terminator, and the shift turns characters into bytes: 5
		// characters need 6 slots, which is 12 bytes.
		int bufferLength = wideLength + 1;
		int byteCount = (((uint)bufferLength <= 2147483647u) ? (bufferLength << 1) : (-1));
		char* result = (char*)Allocate((uint)byteCount);
		// The terminator is written first because the second conversion fills exactly wideLength
		// characters and adds none.
		result[wideLength] = '\0';
		if (MultiByteToWideChar((uint)codePage, 0u, src, length, result, wideLength) == 0)
		{
			// The buffer is released on failure so that a null return never leaks memory.
			Free(result);
			return null;
		}
		return result;
	}

	internal unsafe static string GetUninstallPath(CMainModule* c, ulong uID)
	{
		// Formats the ID in decimal and defers to the string overload, so both overloads resolve
		// the same path for the same item.
		string value = Convert.ToString((long)uID, 10);
		return GetUninstallPath(c, value);
	}

	internal unsafe static int GetItemTotal(CMainModule* c)
	{
		// The item total is stored as a 32-bit value at offset 40 of the main module.
		return *(int*)((byte*)c + 40);
	}

	internal unsafe static void ShowError(CMainModule* c, sbyte* text)
	{
		System.Windows.Forms.MessageBox.Show(new string(text), "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
		// Ends the process with exit code 0 after the user closes the message box, so callers
		// never resume after an error.
		exit(0);
	}

	internal unsafe static void ShowWarning(CMainModule* c, sbyte* text)
	{
		System.Windows.Forms.MessageBox.Show(new string(text), "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
	}

	internal unsafe static void SetLoading(CMainModule* c, int value)
	{
		WorkshopInstaller.LoadingForm.GetInstance().SetLoading(value);
	}

	internal unsafe static void WaitForItemDetails(CMainModule* c)
	{
		// Pumps Steam callbacks until the counter at +36 reaches the total at +40. It returns at
		// once if the counter already matches, and otherwise blocks until the callbacks advance
		// it.
		while (*(int*)((byte*)c + 36) < *(int*)((byte*)c + 40))
		{
			SteamAPI_RunCallbacks();
		}
	}

	internal unsafe static int CodecvtUtf8Encoding(std.codecvt_utf8* c)
	{
		return 0;
	}

	internal unsafe static int CodecvtUtf8MaxLength(std.codecvt_utf8* c)
	{
		// At most six bytes are reported for one encoded character.
		return 6;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CodecvtUtf8AlwaysNoconv(std.codecvt_utf8* c)
	{
		return false;
	}

	internal unsafe static int CodecvtUtf8Length(std.codecvt_utf8* c, _Mbstatet* _State, sbyte* _First1, sbyte* _Last1, uint _Count)
	{
		return Utf8CharsLength(c, _State, _First1, _Last1, _Count);
	}

	internal unsafe static int CodecvtUtf8Unshift(std.codecvt_utf8* c, _Mbstatet* _State, sbyte* _First2, sbyte* _Last2, sbyte** _Mid2)
	{
		*_Mid2 = _First2;
		// Writes no shift sequence, since _Mid2 is left at the start. It returns 3, which is
		// noconv in the standard codecvt result values.
		return 3;
	}

	internal unsafe static std.fpos* FposSubtract(std.fpos* c, long _Off)
	{
		*(long*)c = *(long*)c - _Off;
		return c;
	}

	internal unsafe static long FposDifference(std.fpos* c, std.fpos* _Right)
	{
		// Takes the difference of two positions, each stored as an offset at +0 plus a base at +8.
		// FposOffset gives the same sum for one position.
		return *(long*)((byte*)c + 8) - *(long*)((byte*)_Right + 8) - *(long*)_Right + *(long*)c;
	}

	internal unsafe static long FposOffset(std.fpos* c)
	{
		// A position's absolute offset is its base at +8 plus its offset at +0.
		return *(long*)((byte*)c + 8) + *(long*)c;
	}

	internal unsafe static void FilebufImbue(std.filebuf* c, std.locale* _Loc)
	{
		std.codecvt* converter = UseCodecvt(_Loc);
		// When the facet never converts, +56 is cleared so reads and writes use bytes directly.
		// Otherwise the converter is stored and the stream buffer pointers are reset.
		if (CodecvtAlwaysNoconv((std.codecvt_base*)converter))
		{
			*(int*)((byte*)c + 56) = 0;
			return;
		}
		*(int*)((byte*)c + 56) = (int)converter;
		StreambufInit((std.streambuf*)c);
	}

	internal unsafe static std.streambuf* FilebufSetbuf(std.filebuf* c, sbyte* _Buffer, long _Count)
	{
		int mode;
		// A null buffer with zero count selects mode 4, which the C runtime treats as unbuffered;
		// any other pair uses mode 0, full buffering.
		if (_Buffer == null && _Count == 0L)
		{
			mode = 4;
		}
		else
		{
			mode = 0;
		}
		uint file = (uint)*(int*)((byte*)c + 76);
		// Fails with null when no file is open or setvbuf rejects the request. On success the
		// buffer state is reinitialised against the same file.
		if (file != 0u && setvbuf((_iobuf*)file, _Buffer, mode, (uint)_Count) == 0)
		{
			FilebufInit(c, *(int*)((byte*)c + 76), std.filebuf._Initfl._Openfl);
			return (std.streambuf*)c;
		}
		return null;
	}

	internal unsafe static int FilebufPbackfail(std.filebuf* c, int _Meta)
	{
		sbyte* next = StreambufGptr((std.streambuf*)c);
		// First tries to step back inside the current get area. This works when the previous byte
		// equals the character, or when _Meta is EOF, which returns 0 so success is not mistaken
		// for EOF.
		if (next != null && (uint)StreambufEback((std.streambuf*)c) < (uint)next)
		{
			if (-1 == _Meta || (byte)next[-1] == _Meta)
			{
				StreambufStepBack((std.streambuf*)c);
				return ((_Meta == -1) ? 0 : _Meta);
			}
		}
		uint file = (uint)*(int*)((byte*)c + 76);
		// Pushing back EOF into the file is not possible, so that case fails with -1.
		if (file != 0u && -1 != _Meta)
		{
			// Without a converter the byte can be handed back to the C file with ungetc. If ungetc
			// fails, the single putback slot is used instead.
			if (*(int*)((byte*)c + 56) == 0)
			{
				if (ungetc((byte)_Meta, (_iobuf*)file) != -1)
				{
					return _Meta;
				}
			}
			sbyte* putback = (sbyte*)((byte*)c + 60);
			// When the get pointer already sits at the slot, the slot is in use and a second byte
			// cannot be held.
			if (StreambufGptr((std.streambuf*)c) != putback)
			{
				*putback = unchecked((sbyte)_Meta);
				FilebufSetPutback(c);
				return _Meta;
			}
			return -1;
		}
		return -1;
	}

	internal unsafe static sbyte ToCharType(int* _Meta)
	{
		// Keeps only the low byte, so 0x141 becomes 0x41.
		return unchecked((sbyte)(*_Meta));
	}

	internal unsafe static void FilebufUnlock(std.filebuf* c)
	{
		uint file = (uint)*(int*)((byte*)c + 76);
		// With no open file there is nothing to lock or unlock, so the call does nothing.
		if (file != 0u)
		{
			_unlock_file(file);
		}
	}

	internal unsafe static void FilebufLock(std.filebuf* c)
	{
		uint file = (uint)*(int*)((byte*)c + 76);
		if (file != 0u)
		{
			_lock_file(file);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IfstreamIsOpen(std.ifstream* c)
	{
		// A nonzero value at +92 marks the stream as open.
		return *(int*)((byte*)c + 92) != 0;
	}

	internal unsafe static int atv(kv* c)
	{
		return 9784;
	}

	internal unsafe static void VectorClear(std.vector* c)
	{
		*(int*)((byte*)c + 4) = *(int*)c;
	}

	internal unsafe static std.vector* VectorOperatorAssign(std.vector* c, std.vector* _Right)
	{
		// Self-assignment is skipped so the source range is not read while it is being
		// overwritten.
		if (c != _Right)
		{
			VectorAssignRange(c, (CWorkshopItem**)*(int*)_Right, (CWorkshopItem**)*(int*)((byte*)_Right + 4), default(std.forward_iterator_tag));
		}
		return c;
	}

	internal unsafe static void VectorPushBack(std.vector* c, CWorkshopItem** _Val)
	{
		VectorEmplaceBack(c, _Val);
	}

	internal unsafe static void VectorDestroy(std.vector* c)
	{
		VectorTidy(c);
	}

	/// <summary>
	/// Zeroing all three pointers gives an empty vector with no storage.
	/// </summary>
	internal unsafe static std.vector* VectorInit(std.vector* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal unsafe static int CollateHash(std.collate* c, sbyte* _First, sbyte* _Last)
	{
		uint index = 0u;
		// Computes a 32-bit FNV-1a hash over the bytes, using the standard offset basis and prime.
		// An empty range returns the basis, which as int is -2128831035.
		uint hash = 2166136261u;
		int length = (int)(_Last - _First);
		if (0u < (uint)length)
		{
			do
			{
				hash = unchecked((hash ^ (byte)_First[index]) * 16777619u);
				index++;
			}
			while (index < (uint)length);
		}
		return unchecked((int)hash);
	}

	internal unsafe static int CollateCompare(std.collate* c, sbyte* _First1, sbyte* _Last1, sbyte* _First2, sbyte* _Last2)
	{
		int comparison = _Strcoll(_First1, _Last1, _First2, _Last2, (_Collvec*)((byte*)c + 8));
		int result;
		// Collapses the collation result to -1, 0 or 1 regardless of its magnitude.
		if (comparison < 0)
		{
			result = -1;
		}
		else if (comparison != 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool WstringEmpty(std.wstring* c)
	{
		return *(int*)((byte*)c + 16) == 0;
	}

	internal unsafe static uint WstringSize(std.wstring* c)
	{
		return (uint)*(int*)((byte*)c + 16);
	}

	/// <summary>
	/// Wide strings are inline while the capacity is below 8 characters, which fills 16 bytes; from
	/// 8 upward the first field holds a heap pointer.
	/// </summary>
	internal unsafe static char* WstringCStr(std.wstring* c)
	{
		char* data = (char*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 8u)
		{
			data = (char*)*(int*)c;
		}
		return data;
	}

	internal unsafe static char* WstringAt(std.wstring* c, uint _Off)
	{
		char* data = (char*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 8u)
		{
			data = (char*)*(int*)c;
		}
		// No bounds check is made, so _Off must lie within the string's buffer.
		return data + _Off;
	}

	internal unsafe static void StringResize(std.@string* c, uint _Newsize, sbyte _Ch)
	{
		uint size = (uint)*(int*)((byte*)c + 16);
		// Shrinking only moves the size and rewrites the terminator. With size 10 and a new size
		// of 4, byte 4 becomes zero; a new size of 12 appends two copies of _Ch instead.
		if (_Newsize <= size)
		{
			*(int*)((byte*)c + 16) = (int)_Newsize;
			sbyte* data = (sbyte*)c;
			// Narrow strings are inline while the capacity is below 16; at 16 and above, the data
			// is at the pointer stored at +0.
			if ((uint)*(int*)((byte*)c + 20) >= 16u)
			{
				data = (sbyte*)*(int*)c;
			}
			data[_Newsize] = 0;
			return;
		}
		StringAppend(c, _Newsize - size, _Ch);
	}

	internal unsafe static std.@string* StringOperatorAssign(std.@string* c, sbyte* _Ptr)
	{
		sbyte* end = _Ptr;
		// _Ptr must not be null; it is read before any check, and the scan stops at the first zero
		// byte.
		if (*_Ptr != 0)
		{
			do
			{
				end++;
			}
			while (*end != 0);
		}
		int length = (int)(end - _Ptr);
		return StringAssign(c, _Ptr, (uint)length);
	}

	internal unsafe static std.@string* StringOperatorAssign(std.@string* c, std.@string* _Right)
	{
		// Self-assignment is skipped; otherwise the source data and size are copied into the
		// destination.
		if (c != _Right)
		{
			sbyte* data = (sbyte*)_Right;
			if ((uint)*(int*)((byte*)_Right + 20) >= 16u)
			{
				data = (sbyte*)*(int*)_Right;
			}
			StringAssign(c, data, (uint)*(int*)((byte*)_Right + 16));
		}
		return c;
	}

	internal unsafe static void aun(std.ng* c)
	{
		LocaleRelease((std.locale*)((byte*)c + 8));
	}

	internal unsafe static void RegexTraitsRelease(std.regex_traits* c)
	{
		// Releases the locale held at +8, the same one RegexTraitsCacheLocale reads its facets
		// from.
		LocaleRelease((std.locale*)((byte*)c + 8));
	}

	internal unsafe static void FilebufSetPutback(std.filebuf* c)
	{
		sbyte* putback = (sbyte*)((byte*)c + 60);
		if (StreambufEback((std.streambuf*)c) != putback)
		{
			*(int*)((byte*)c + 80) = (int)StreambufEback((std.streambuf*)c);
			*(int*)((byte*)c + 84) = (int)StreambufEgptr((std.streambuf*)c);
		}
		// While the putback byte is active, the saved first and end pointers at +80 and +84 let
		// FilebufResetPutback restore the original buffer afterwards.
		StreambufSetg((std.streambuf*)c, putback, putback, (sbyte*)((byte*)c + 61));
	}

	internal unsafe static void FilebufResetPutback(std.filebuf* c)
	{
		// Restores the saved area only while the get area still begins at the putback slot, so
		// repeated calls after restoring do nothing.
		if (StreambufEback((std.streambuf*)c) == (sbyte*)((byte*)c + 60))
		{
			sbyte* savedBack = (sbyte*)*(int*)((byte*)c + 80);
			StreambufSetg((std.streambuf*)c, savedBack, savedBack, (sbyte*)*(int*)((byte*)c + 84));
		}
	}

	internal unsafe static void FilebufInitConverter(std.filebuf* c, std.codecvt* _Newcvt)
	{
		// Same rule as FilebufImbue: a facet that never converts is stored as 0 so the byte path
		// is used.
		if (CodecvtAlwaysNoconv((std.codecvt_base*)_Newcvt))
		{
			*(int*)((byte*)c + 56) = 0;
			return;
		}
		*(int*)((byte*)c + 56) = (int)_Newcvt;
		StreambufInit((std.streambuf*)c);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool FilebufIsOpen(std.filebuf* c)
	{
		return *(int*)((byte*)c + 76) != 0;
	}

	internal unsafe static uint CStringLength(sbyte* _Str)
	{
		sbyte* end = _Str;
		// An empty string returns 0 without advancing.
		if (*_Str != 0)
		{
			do
			{
				end++;
			}
			while (*end != 0);
		}
		return (uint)(end - _Str);
	}

	internal unsafe static std.allocator* VectorGetAllocator(std.vector* c)
	{
		return (std.allocator*)c;
	}

	internal unsafe static void avl(std.vector* c, CWorkshopItem** _First, CWorkshopItem** _Last)
	{
	}

	internal unsafe static void avn(std.vector* c, CWorkshopItem** _First, CWorkshopItem** _Last)
	{
	}

	internal unsafe static void VectorCopyAssign(std.vector* c, std.vector* _Right, std.db tag)
	{
		// The tag argument is not used; the source's begin and end are copied as a range.
		VectorAssignRange(c, (CWorkshopItem**)*(int*)_Right, (CWorkshopItem**)*(int*)((byte*)_Right + 4), default(std.forward_iterator_tag));
	}

	internal unsafe static char* WstringValPtr(std.wstring_val* c)
	{
		char* data = (char*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 8u)
		{
			data = (char*)*(int*)c;
		}
		return data;
	}

	internal unsafe static void StringSetSize(std.@string* c, uint _Newsize)
	{
		*(int*)((byte*)c + 16) = (int)_Newsize;
		sbyte* data = (sbyte*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 16u)
		{
			data = (sbyte*)*(int*)c;
		}
		data[_Newsize] = 0;
	}

	internal unsafe static uint StringSize(std.@string* c)
	{
		return (uint)*(int*)((byte*)c + 16);
	}

	internal unsafe static sbyte* StringCStr(std.@string* c)
	{
		sbyte* data = (sbyte*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 16u)
		{
			data = (sbyte*)*(int*)c;
		}
		return data;
	}

	internal unsafe static sbyte* StringPtr(std.@string* c)
	{
		sbyte* data = (sbyte*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 16u)
		{
			data = (sbyte*)*(int*)c;
		}
		return data;
	}

	internal unsafe static std.@string* StringErase(std.@string* c, uint _Off, uint _Count)
	{
		// An offset equal to the size is allowed and erases nothing; only a larger offset throws.
		if ((uint)*(int*)((byte*)c + 16) < _Off)
		{
			ThrowOutOfRange();
		}
		return StringEraseUnchecked(c, _Off, _Count);
	}

	internal unsafe static std.@string* StringAssign(std.@string* c, sbyte* _Ptr)
	{
		sbyte* end = _Ptr;
		if (*_Ptr != 0)
		{
			do
			{
				end++;
			}
			while (*end != 0);
		}
		int length = (int)(end - _Ptr);
		return StringAssign(c, _Ptr, (uint)length);
	}

	internal unsafe static void StringCopyAssign(std.@string* c, std.@string* _Right, std.db tag)
	{
		sbyte* data = (sbyte*)_Right;
		if ((uint)*(int*)((byte*)_Right + 20) >= 16u)
		{
			data = (sbyte*)*(int*)_Right;
		}
		StringAssign(c, data, (uint)*(int*)((byte*)_Right + 16));
	}

	internal static int Eof()
	{
		return -1;
	}

	internal unsafe static int NotEof(int* _Meta)
	{
		// Maps EOF to 0, so the result can stand for success without being mistaken for EOF.
		int value = *_Meta;
		int result;
		if (value == -1)
		{
			result = 0;
		}
		else
		{
			result = value;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqIntType(int* _Left, int* _Right)
	{
		return *_Left == *_Right;
	}

	internal unsafe static int ToIntType(sbyte* _Ch)
	{
		// Widens through byte, so 0xFF gives 255 and not -1, keeping real characters distinct from
		// Eof.
		return unchecked((byte)(*_Ch));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringConstIteratorNotEqual(std.string_const_iterator* c, std.string_const_iterator* _Right)
	{
		return *(int*)c != *(int*)_Right;
	}

	internal unsafe static void RegexTraitsCacheLocale(std.regex_traits* c)
	{
		// Caches the ctype facet at +0 and the collate facet at +4, both taken from the locale
		// held at +8.
		std.locale* locale = (std.locale*)((byte*)c + 8);
		*(int*)c = (int)UseCtype(locale);
		*(int*)((byte*)c + 4) = (int)UseCollate(locale);
	}

	internal unsafe static std.allocator* CompressedPairFirst(std.compressed_pair* c)
	{
		return (std.allocator*)c;
	}

	internal unsafe static std.allocator* ccg(std.vector* c)
	{
		return (std.allocator*)c;
	}

	internal unsafe static std.string_iterator* StringEnd(std.@string* c, std.string_iterator* e)
	{
		sbyte* data = (sbyte*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 16u)
		{
			data = (sbyte*)*(int*)c;
		}
		*(int*)e = (int)(data + *(int*)((byte*)c + 16));
		return e;
	}

	internal unsafe static std.string_iterator* StringBegin(std.@string* c, std.string_iterator* e)
	{
		sbyte* data = (sbyte*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 16u)
		{
			data = (sbyte*)*(int*)c;
		}
		*(int*)e = (int)data;
		return e;
	}

	internal unsafe static std.@string* StringOperatorMoveAssign(std.@string* c, std.@string* _Right)
	{
		if (c != _Right)
		{
			// The destination's storage is released before the source's contents are taken, and
			// self-moves are skipped so a string is not freed into itself.
			StringTidy(c);
			StringTakeContents(c, _Right);
		}
		return c;
	}

	internal unsafe static void StringValCheckOffset(std.string_val* c, uint _Off)
	{
		// Throws only when the offset is past the size; an offset equal to the size passes.
		if ((uint)*(int*)((byte*)c + 16) < _Off)
		{
			ThrowOutOfRange();
		}
	}

	internal unsafe static char* WcharMove(char* _First1, char* _First2, uint _Count)
	{
		// The count is in characters and is doubled to bytes; memmove allows the ranges to
		// overlap.
		memmove(_First1, _First2, _Count << 1);
		return _First1;
	}

	internal unsafe static std.string_iterator* StringIteratorInit(std.string_iterator* c, sbyte* _Ptr, std._Container_base0* _Container)
	{
		*(int*)c = (int)_Ptr;
		return c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringConstIteratorEqual(std.string_const_iterator* c, std.string_const_iterator* _Right)
	{
		return *(int*)c == *(int*)_Right;
	}

	internal unsafe static std.string_const_iterator* StringConstIteratorInit(std.string_const_iterator* c, sbyte* _Parg, std._Container_base0* _Pstring)
	{
		*(int*)c = (int)_Parg;
		return c;
	}

	internal unsafe static std.allocator* cch(std.compressed_pair* c)
	{
		return (std.allocator*)c;
	}

	internal unsafe static void StringMoveAssign(std.@string* c, std.@string* _Right, std._Equal_allocators tag)
	{
		StringTidy(c);
		StringTakeContents(c, _Right);
	}

	internal unsafe static void StringConstIteratorCompat(std.string_const_iterator* c, std.string_const_iterator* _Right)
	{
	}

	internal unsafe static void awx(sbyte** _First, sbyte** _Last)
	{
	}

	internal unsafe static void awy(sbyte** _First, sbyte** _Last)
	{
	}

	internal unsafe static int* Min(int* _Left, int* _Right)
	{
		int* result;
		// On a tie the left argument is returned.
		if (*_Right >= *_Left)
		{
			result = _Left;
		}
		else
		{
			result = _Right;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool RegexSearch(std.@string* _Str, std.regex* _Re, std.regex_constants.match_flag_type _Flgs)
	{
		uint capacity = (uint)*(int*)((byte*)_Str + 20);
		sbyte* start = (sbyte*)_Str;
		if (capacity >= 16u)
		{
			start = (sbyte*)*(int*)_Str;
		}
		uint size = (uint)*(int*)((byte*)_Str + 16);
		sbyte* first = (sbyte*)_Str;
		if (capacity >= 16u)
		{
			first = (sbyte*)*(int*)_Str;
		}
		// Searches the whole string from its data pointer to data plus size, adding match_any and
		// passing null because no match results are kept.
		return RegexSearchRange(first, start + size, null, _Re, _Flgs | std.regex_constants.match_flag_type.match_any, true);
	}

	internal unsafe static std.filebuf* axm(std.filebuf* _Val)
	{
		return _Val;
	}

	internal unsafe static std.vector* axn(std.vector* _Val)
	{
		return _Val;
	}

	internal unsafe static CWorkshopItem** axo(CWorkshopItem** _Arg)
	{
		return _Arg;
	}

	internal unsafe static CWorkshopItem** axp(CWorkshopItem** _Arg)
	{
		return _Arg;
	}

	internal unsafe static CWorkshopItem** axq(CWorkshopItem** _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void AllocatorConstruct(std.allocator* allocator, CWorkshopItem** _Ptr, CWorkshopItem** c)
	{
		*(int*)_Ptr = *(int*)c;
	}

	internal unsafe static std.compressed_pair* CompressedPairInit(std.compressed_pair* c, std._Zero_then_variadic_args_t tag)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal unsafe static uint Fnv1aHash(sbyte* _First, uint _Count)
	{
		uint index = 0u;
		uint hash = 2166136261u;
		// Uses the same FNV-1a steps as CollateHash but takes a count and returns unsigned; a
		// count of 0 returns 2166136261.
		if (0u < _Count)
		{
			do
			{
				hash = unchecked((hash ^ (byte)_First[index]) * 16777619u);
				index++;
			}
			while (index < _Count);
		}
		return hash;
	}

	internal unsafe static sbyte* axv(sbyte** _It)
	{
		return *_It;
	}

	internal unsafe static std.@string* axx(std.@string* _Val)
	{
		return _Val;
	}

	internal unsafe static std.codecvt* aya(std.codecvt* _Val)
	{
		return _Val;
	}

	internal unsafe static void DestroyRange(CWorkshopItem** _First, CWorkshopItem** _Last, std.allocator* _Al)
	{
	}

	internal unsafe static void ayc(std.allocator* _Left, std.allocator* _Right)
	{
	}

	internal unsafe static void VectorAssign(std.vector* c, CWorkshopItem** _First, CWorkshopItem** _Last)
	{
		VectorAssignRange(c, _First, _Last, default(std.forward_iterator_tag));
	}

	internal unsafe static CWorkshopItem** aye(CWorkshopItem*** _It)
	{
		return *_It;
	}

	internal unsafe static void ayk(std.go* _Left, std.go* _Right)
	{
	}

	internal unsafe static std.collate* aym(std.collate* _Val)
	{
		return _Val;
	}

	internal unsafe static std.ee* ayn(std.ee* _Val)
	{
		return _Val;
	}

	internal unsafe static sbyte* ayo(sbyte* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static std.@string* ayp(std.@string* _Val)
	{
		return _Val;
	}

	internal unsafe static void ayq(std.go* _Left, std.go* _Right)
	{
	}

	internal unsafe static void ayr(std.nq* c)
	{
		std.nr* holder = (std.nr*)((byte*)c + 20);
		ReleaseFacetHolder((std.nt*)holder);
	}

	internal unsafe static std._Facet_base* ays(std.hk* c)
	{
		// Hands over the stored pointer and clears the field, so the holder no longer refers to
		// it.
		int facet = *(int*)c;
		*(int*)c = 0;
		return (std._Facet_base*)facet;
	}

	internal unsafe static void ayv(std.nr* c)
	{
		ReleaseFacetHolder((std.nt*)c);
	}

	internal unsafe static std.vector_val* VectorValInit(std.vector_val* c)
	{
		*(int*)c = 0;
		*(int*)((byte*)c + 4) = 0;
		*(int*)((byte*)c + 8) = 0;
		return c;
	}

	internal unsafe static uint VectorCalculateGrowth(std.vector* c, uint _Newsize)
	{
		// Capacity is the byte span from begin to capacity-end shifted right by 2, four bytes per
		// pointer.
		uint capacity = (uint)(*(int*)((byte*)c + 8) - *(int*)c >> 2);
		uint growth = capacity >> 1;
		// This guard keeps the 1.5x growth from passing the maximum; if it would, the maximum is
		// returned.
		if (capacity > 1073741823u - growth)
		{
			return 1073741823u;
		}
		uint newCapacity = growth + capacity;
		uint result;
		// Capacity 10 grows to 15, so a request for 12 gets 15 while a request for 20 gets 20.
		if (newCapacity >= _Newsize)
		{
			result = newCapacity;
		}
		else
		{
			result = _Newsize;
		}
		return result;
	}

	internal unsafe static void VectorUmoveIfNoexcept(std.vector* c, CWorkshopItem** _First, CWorkshopItem** _Last, CWorkshopItem** _Dest)
	{
		UninitializedMove(_First, _Last, _Dest, (std.allocator*)c);
	}

	internal unsafe static CWorkshopItem** VectorUmove(std.vector* c, CWorkshopItem** _First, CWorkshopItem** _Last, CWorkshopItem** _Dest)
	{
		return UninitializedMove(_First, _Last, _Dest, (std.allocator*)c);
	}

	internal unsafe static uint VectorMaxSize(std.vector* c)
	{
		// This is the largest count whose size in bytes, at 4 bytes per pointer, still fits in 32
		// bits.
		return 1073741823u;
	}

	internal unsafe static CWorkshopItem** AllocatorAllocate(std.allocator* c, uint _Count)
	{
		// A count above the limit would overflow the 4-byte multiply, so ThrowLengthError is called
		// before any size is computed.
		if (_Count > 1073741823u)
		{
			ThrowLengthError();
		}
		uint byteCount = _Count * 4u;
		void* result;
		// Blocks of 4096 bytes or more go through AllocateLarge, smaller ones through new, and a zero
		// count returns null without allocating.
		if (byteCount >= 4096u)
		{
			result = AllocateLarge(byteCount);
		}
		else if (byteCount != 0u)
		{
			result = @new(byteCount);
		}
		else
		{
			result = null;
		}
		return (CWorkshopItem**)result;
	}

	internal unsafe static std.allocator* aze(std.allocator* c)
	{
		return c;
	}

	internal unsafe static std.gn* azh(std.gn* c)
	{
		return c;
	}

	internal unsafe static std.string_const_iterator* StringEnd(std.@string* c, std.string_const_iterator* e)
	{
		sbyte* data = (sbyte*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 16u)
		{
			data = (sbyte*)*(int*)c;
		}
		*(int*)e = (int)(data + *(int*)((byte*)c + 16));
		return e;
	}

	internal unsafe static std.string_const_iterator* StringBegin(std.@string* c, std.string_const_iterator* e)
	{
		sbyte* data = (sbyte*)c;
		if ((uint)*(int*)((byte*)c + 20) >= 16u)
		{
			data = (sbyte*)*(int*)c;
		}
		*(int*)e = (int)data;
		return e;
	}

	internal unsafe static std.go* azi(std.go* c)
	{
		return c;
	}

	internal unsafe static int CharCompare(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		// Bytes are compared as unsigned values, so 0x80 orders after 0x7F and gives 1. The first
		// differing byte decides, and equal ranges give 0.
		for (uint index = 0u; index < _Count; index++)
		{
			byte left = unchecked((byte)_First1[index]);
			byte right = unchecked((byte)_First2[index]);
			if (left > right)
			{
				return 1;
			}
			if (left < right)
			{
				return -1;
			}
		}
		return 0;
	}

	internal unsafe static std.hn* azk(std.hm* c)
	{
		return (std.hn*)c;
	}

	internal unsafe static void azm(std.ns* c)
	{
		// Releases the holder through the same routine that the other facet-holder releases use.
		ReleaseFacetHolder((std.nt*)c);
	}
}
