using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

namespace WorkshopInstaller.Tests
{
    /// <summary>
    /// A temporary game folder (made the current folder) and workshop folder (named by
    /// STEAM_WORKSHOP_DIR) for the Steam stand-in, with a new item cache.
    /// </summary>
    internal unsafe sealed class Workshop
    {
        public readonly string GameDir;
        public readonly string WorkshopDir;

        public Workshop()
        {
            string root = Path.Combine(Path.GetTempPath(), "workshop-test-" + Guid.NewGuid().ToString("N"));
            GameDir = Directory.CreateDirectory(Path.Combine(root, "game")).FullName;
            WorkshopDir = Directory.CreateDirectory(Path.Combine(root, "workshop")).FullName;
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_DIR", WorkshopDir);
            Environment.CurrentDirectory = GameDir;
            Module1.m_pMainModule = null;
            Program.m_pItemCache = new GameManagerApi();
        }

        /// <summary>
        /// A subscribed item; each file holds "id:path".
        /// </summary>
        public Workshop Item(ulong id, string title, string description, params string[] files)
        {
            File.WriteAllText(Path.Combine(WorkshopDir, id + ".txt"), title + "\n" + (id + 5000) + "\n" + description);
            foreach (string file in files)
            {
                string path = Path.Combine(WorkshopDir, id.ToString(), file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, id + ":" + file);
            }
            return this;
        }

        /// <summary>
        /// Loads the items as the loading window does: its worker body on another thread while
        /// this thread sends the requests.
        /// </summary>
        public CMainModule* Load()
        {
            CMainModule* c = GameManagerApi.GetInstance();
            LoadingForm.GetInstance().m_pBckWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
            Task worker = Task.Run(() => LoadingForm.GetInstance().m_pBckWorkerWork(null, null));
            GameManagerApi.Start(GameManagerApi.GetInstance());
            if (!worker.Wait(10000))
            {
                throw new TimeoutException("the items did not load");
            }
            return c;
        }
    }
}
