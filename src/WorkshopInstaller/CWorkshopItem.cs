namespace WorkshopInstaller
{
    /// <summary>
    /// The managed view of one native workshop item; it reads the item in place.
    /// </summary>
    internal unsafe class CWorkshopItem
    {
        private readonly global::CWorkshopItem* item;

        public CWorkshopItem(global::CWorkshopItem* pItem)
        {
            item = pItem;
        }

        public ulong GetItemID()
        {
            return Module1.GetItemID(item);
        }

        public string GetTitle()
        {
            return (Module1.GetItemTitle(item) != null) ? new string(Module1.GetItemTitle(item)) : "";
        }

        public string GetDescription()
        {
            char* description = (char*)*(int*)((byte*)item + 12);
            return (description != null) ? new string(description) : "";
        }

        public ulong GetAuthorID()
        {
            return *(ulong*)((byte*)item + 16);
        }

        public ulong GetSize()
        {
            return *(ulong*)((byte*)item + 24);
        }

        public uint GetTimeUpdated()
        {
            return *(uint*)((byte*)item + 32);
        }

        public bool IsSubscribed()
        {
            return *((byte*)item + 40) != 0;
        }

        public bool IsInstalled()
        {
            return *((byte*)item + 41) != 0;
        }

        /// <summary>
        /// The download folder, or null when Steam has not downloaded the item.
        /// </summary>
        public string GetFolder()
        {
            char* folder = (char*)*(int*)((byte*)item + 44);
            return (folder != null) ? new string(folder) : null;
        }
    }
}
