using System;
using System.Text;
using System.Windows.Forms;

namespace WorkshopInstaller
{
    internal static class Program
    {
        public static GameManagerApi m_pItemCache;

        /// <summary>
        /// Without Steam the error box ends the program. Otherwise the item cache is made before
        /// the loading window, whose worker and thread both use it; closing the manager window
        /// ends the program.
        /// </summary>
        [STAThread]
        private static unsafe void Main()
        {
            if (!Module1.SteamAPI_Init())
            {
                fixed (byte* text = Encoding.ASCII.GetBytes("Steam is not running. Start Steam and try again.\0"))
                {
                    Module1.ShowError(null, (sbyte*)text);
                }
            }
            GameManagerApi.GetInstance();
            m_pItemCache = new GameManagerApi();
            ManagerForm.GetInstance().FormClosed += (sender, e) => Application.Exit();
            LoadingForm.GetInstance().InitializeForm();
            Application.Run(LoadingForm.GetInstance());
        }
    }
}
