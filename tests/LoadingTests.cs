using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace WorkshopInstaller.Tests
{
    public unsafe class LoadingTests
    {
        [Fact]
        public void LoadingFillsEverySubscribedItem()
        {
            CMainModule* c = new Workshop().Item(1001, "Rally Paint", "paint").Item(1002, "Ülkü Sounds", "").Item(1003, "Tracks", "oval").Load();

            // The two ints at offset 24 are read as begin and end pointers. Their difference
            // shifted right by 2 counts 4-byte entries: 12 bytes >> 2 = 3.
            int* processed = (int*)((byte*)c + 24);
            Assert.Equal(3, processed[1] - processed[0] >> 2);
            Assert.Equal(3, *(int*)((byte*)c + 36));
            Assert.Equal(*(int*)((byte*)c + 40), *(int*)((byte*)c + 36));
            Assert.NotEqual(0, *(int*)((byte*)c + 4));
            int* items = (int*)((byte*)c + 12);
            string titles = "";
            // Walks the item list between the pointers at offsets 12 and 16. Titles must come back
            // in ascending ID order, and the UTF-8 title of 1002 must survive conversion.
            for (int* item = (int*)items[0]; item < (int*)items[1]; item++)
            {
                titles += Module1.GetItemID((global::CWorkshopItem*)*item) + "=" + new string(Module1.GetItemTitle((global::CWorkshopItem*)*item)) + ";";
            }
            Assert.Equal("1001=Rally Paint;1002=Ülkü Sounds;1003=Tracks;", titles);
        }

        [Fact]
        public void NoSubscribedItemsEndsAtOnce()
        {
            new Workshop();
            Task worker = Task.Run(() => GameManagerApi.LoadItems(GameManagerApi.GetInstance()));
            // With no subscribed items the load must return within two seconds, even though Start
            // is never called.
            Assert.True(worker.Wait(2000));
            Assert.Equal(0, GameManagerApi.GetItemTotal(GameManagerApi.GetInstance()));
        }

        [Fact]
        public void LoadItemsWaitsForLateResults()
        {
            new Workshop().Item(1001, "A", "").Item(1002, "B", "");
            CMainModule* c = GameManagerApi.GetInstance();
            LoadingForm.GetInstance().m_pBckWorker = new System.ComponentModel.BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            Task worker = Task.Run(() => GameManagerApi.LoadItems(GameManagerApi.GetInstance()));
            // Still running after 300 ms shows that LoadItems waits until Start is called on this
            // thread.
            Assert.False(worker.Wait(300));
            GameManagerApi.Start(c);
            Assert.True(worker.Wait(5000));
            Assert.Equal(2, *(int*)((byte*)c + 36));
        }

        [Fact]
        public void GetInstalledSubscribedKeepsTheInstalledOnes()
        {
            CMainModule* c = new Workshop().Item(1001, "A", "").Item(1002, "B", "").Item(1003, "C", "").Load();
            Directory.CreateDirectory("workshop_uninstall");
            // An empty file at the uninstall path is enough for 1002 to count as installed once
            // Refresh rereads the state.
            File.WriteAllText(Module1.GetUninstallPath(c, 1002ul), "");
            GameManagerApi.Refresh(c);

            Assert.Equal(new object[] { "1002" }, Module1.getInstalledSubscribed(true).ToArray());
            Assert.Equal(new object[] { "1001", "1003" }, Module1.getInstalledSubscribed(false).ToArray());
        }
    }
}
