using System;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// The item cache (44 bytes): +4 the current item (the last one processed, 0 before any), +8 byte
/// "loading done", +12 vector of every subscribed item, +24 vector of the processed items, +36
/// details results received, +40 results expected.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct CMainModule
{
}

/// <summary>
/// One workshop item (48 bytes): +0 ID, +8 title and +12 description (NUL-terminated UTF-16 or
/// 0), +16 author ID, +24 size, +32 last-download time, +40 byte subscribed, +41 byte installed
/// (in the game), +44 download folder (UTF-16, 0 when not downloaded).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct CWorkshopItem
{
}

internal partial class Module1
{
	internal unsafe static CMainModule* m_pMainModule;

	/// <summary>
	/// The one item cache, made on the first call: every subscribed item from Steam.
	/// </summary>
	internal unsafe static CMainModule* GetMainModule()
	{
		if (m_pMainModule == null)
		{
			CMainModule* c = (CMainModule*)@new(44u);
			*(int*)c = 0;
			*(int*)((byte*)c + 4) = 0;
			*((byte*)c + 8) = 0;
			VectorInit((std.vector*)((byte*)c + 12));
			VectorInit((std.vector*)((byte*)c + 24));
			*(int*)((byte*)c + 36) = 0;
			ulong[] ids = new ulong[SteamUGC_GetNumSubscribedItems()];
			uint count;
			fixed (ulong* pIds = ids)
			{
				count = SteamUGC_GetSubscribedItems(pIds, (uint)ids.Length);
			}
			for (uint index = 0u; index < count; index++)
			{
				CWorkshopItem* item = (CWorkshopItem*)@new(48u);
				for (int offset = 0; offset < 48; offset += 4)
				{
					*(int*)((byte*)item + offset) = 0;
				}
				*(ulong*)item = ids[index];
				*((byte*)item + 40) = 1;
				VectorPushBack((std.vector*)((byte*)c + 12), &item);
			}
			*(int*)((byte*)c + 40) = (int)count;
			m_pMainModule = c;
		}
		return m_pMainModule;
	}

	internal unsafe static ulong GetItemID(CWorkshopItem* item)
	{
		return *(ulong*)item;
	}

	internal unsafe static char* GetItemTitle(CWorkshopItem* item)
	{
		return (char*)*(int*)((byte*)item + 8);
	}

	/// <summary>
	/// The decimal IDs of the items whose installed flag equals installed.
	/// </summary>
	internal unsafe static ArrayList getInstalledSubscribed(bool installed)
	{
		ArrayList ids = new ArrayList();
		std.vector* items = (std.vector*)((byte*)GetMainModule() + 12);
		for (uint index = 0u; index < (uint)(*(int*)((byte*)items + 4) - *(int*)items >> 2); index++)
		{
			CWorkshopItem* item = (CWorkshopItem*)*(int*)(*(int*)items + (int)(index * 4u));
			if ((*((byte*)item + 41) != 0) == installed)
			{
				ids.Add(Convert.ToString((long)GetItemID(item), 10));
			}
		}
		return ids;
	}

	/// <summary>
	/// The item's uninstall manifest, workshop_uninstall/&lt;id&gt; under the game folder.
	/// </summary>
	internal unsafe static string GetUninstallPath(CMainModule* c, string uID)
	{
		return System.IO.Path.Combine("workshop_uninstall", uID);
	}
}
