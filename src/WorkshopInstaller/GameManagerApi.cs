using System.Collections.Generic;
using System.IO;

namespace WorkshopInstaller
{
    /// <summary>
    /// The item cache's two faces: static members for LoadingForm, instance members for
    /// ManagerForm through Program.m_pItemCache. All state stays in the native CMainModule.
    /// </summary>
    internal unsafe class GameManagerApi
    {
        public static CMainModule* GetInstance()
        {
            return Module1.GetMainModule();
        }

        /// <summary>
        /// Sends one details request per item to Steam; LoadItems takes the results.
        /// </summary>
        public static void Start(CMainModule* c)
        {
            std.vector* items = (std.vector*)((byte*)c + 12);
            for (int index = 0; index < (*(int*)((byte*)items + 4) - *(int*)items >> 2); index++)
            {
                global::CWorkshopItem* item = (global::CWorkshopItem*)*(int*)(*(int*)items + index * 4);
                Module1.SteamUGC_RequestUGCDetails(Module1.GetItemID(item), (title, description, authorId) => ItemDetailsReceived(c, item, title, description, authorId));
            }
        }

        /// <summary>
        /// Blocks until every details result is in; each one arrives in ItemDetailsReceived.
        /// </summary>
        public static void LoadItems(CMainModule* c)
        {
            Module1.WaitForItemDetails(c);
        }

        public static int GetItemTotal(CMainModule* c)
        {
            return Module1.GetItemTotal(c);
        }

        /// <summary>
        /// Reads each item's download folder, size and time from Steam; an item is installed when
        /// its uninstall manifest exists.
        /// </summary>
        public static void Refresh(CMainModule* c)
        {
            sbyte* folder = stackalloc sbyte[4096];
            std.vector* items = (std.vector*)((byte*)c + 12);
            for (int index = 0; index < (*(int*)((byte*)items + 4) - *(int*)items >> 2); index++)
            {
                global::CWorkshopItem* item = (global::CWorkshopItem*)*(int*)(*(int*)items + index * 4);
                ulong size = 0ul;
                uint time = 0u;
                Module1.Free((void*)*(int*)((byte*)item + 44));
                *(int*)((byte*)item + 44) = 0;
                if (Module1.SteamUGC_GetItemInstallInfo(Module1.GetItemID(item), &size, folder, 4096u, &time))
                {
                    *(int*)((byte*)item + 44) = (int)Module1.CodePageToUnicode(65001, folder);
                }
                *(ulong*)((byte*)item + 24) = size;
                *(uint*)((byte*)item + 32) = time;
                *((byte*)item + 41) = (byte)(File.Exists(Module1.GetUninstallPath(c, Module1.GetItemID(item))) ? 1 : 0);
            }
        }

        /// <summary>
        /// Fills the item from its details, makes it the current item, adds it to the processed
        /// items and moves the loading bar.
        /// </summary>
        private static void ItemDetailsReceived(CMainModule* c, global::CWorkshopItem* item, sbyte* title, sbyte* description, ulong authorId)
        {
            Module1.Free((void*)*(int*)((byte*)item + 8));
            Module1.Free((void*)*(int*)((byte*)item + 12));
            *(int*)((byte*)item + 8) = (int)Module1.CodePageToUnicode(65001, title);
            *(int*)((byte*)item + 12) = (int)Module1.CodePageToUnicode(65001, description);
            *(ulong*)((byte*)item + 16) = authorId;
            *(int*)((byte*)c + 4) = (int)item;
            Module1.VectorPushBack((std.vector*)((byte*)c + 24), &item);
            int received = ++*(int*)((byte*)c + 36);
            Module1.SetLoading(c, received * 100 / Module1.GetItemTotal(c));
        }

        public void LoadDB()
        {
            Start(GetInstance());
        }

        public void ProcessItems()
        {
            LoadItems(GetInstance());
        }

        public void UpdateDB()
        {
            Refresh(GetInstance());
        }

        public int GetItemsPending()
        {
            return GetItemTotal(GetInstance());
        }

        public bool InCache
        {
            get { return *((byte*)GetInstance() + 8) != 0; }
            set { *((byte*)GetInstance() + 8) = (byte)(value ? 1 : 0); }
        }

        public CWorkshopItem pCurrentItem
        {
            get
            {
                int item = *(int*)((byte*)GetInstance() + 4);
                return (item != 0) ? new CWorkshopItem((global::CWorkshopItem*)item) : null;
            }
        }

        public List<CWorkshopItem> Items
        {
            get { return ItemList(12); }
        }

        public List<CWorkshopItem> ProcessedItems
        {
            get { return ItemList(24); }
        }

        private static List<CWorkshopItem> ItemList(int offset)
        {
            List<CWorkshopItem> list = new List<CWorkshopItem>();
            int* vector = (int*)((byte*)GetInstance() + offset);
            for (int* element = (int*)vector[0]; element < (int*)vector[1]; element++)
            {
                list.Add(new CWorkshopItem((global::CWorkshopItem*)*element));
            }
            return list;
        }
    }
}
