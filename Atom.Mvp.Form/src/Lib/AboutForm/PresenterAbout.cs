using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using static Atom.Mvp.Form.FormConstants;

namespace Atom.Mvp.Form.Lib.AboutForm
{
    /// <summary>
    /// Class Presenter de la boîte de dialogue des à propos
    /// </summary>
    public class PresenterAbout : Presenter<IViewAbout>
    {
        #region Constructors
        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="view">Vue.</param>
        public PresenterAbout(IViewAbout view)
            : base(view)
        {

        }
        #endregion

        #region imports
        /// <summary>
        /// Méthode non gérée.
        /// </summary>
        /// <param name="hProcess">Process.</param>
        /// <param name="uiFlags">Drapeau.</param>
        [DllImport("User32", EntryPoint = "GetGuiResources")]
        private static extern int GdiGuiResources(IntPtr hProcess, int uiFlags);

        #endregion

        #region Methods
        ///<inheritdoc/>
        public override void Refresh()
        {
            base.Refresh();

            // Actualiser la mémoire utilisée.
            var usedMemory = Process.GetCurrentProcess().WorkingSet64 / 1024d / 1024d;
            // The working set is in bytes and is divided twice by 1024. For example, 52,428,800
            // bytes shows as 50 Mo.
            View.ProcessMemory = usedMemory.ToString(Standard2Decimals) + " Mo";

            // Actualiser le nombre d'objets GDI.
            View.ProcessGdiObject = ProcessGdiObjects().ToString();

            // Actualiser le nombre d'objets utilisateurs.
            View.ProcessUserObject = ProcessUserObjects().ToString();

            // Actualiser le nombre d'handles.
            View.ProcessHandles = Process.GetCurrentProcess().HandleCount.ToString();

            // Open source
            View.OpenSourceLicences = AppOpenSourceList.Instance.OpenSourceList;
        }

        private static int ProcessGdiObjects()
        {
            IntPtr currentProcHandle = Process.GetCurrentProcess().Handle;
            // Flag 0 asks GetGuiResources for the GDI object count. The call returns 0 on failure.
            // Without user32 (Mono on Linux) the count is 0, as a failed call gives.
            try { return GdiGuiResources(currentProcHandle, 0); } catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { return 0; }
        }

        private static int ProcessUserObjects()
        {
            IntPtr currentProcHandle = Process.GetCurrentProcess().Handle;
            // Flag 1 asks for the USER object count. The call returns 0 on failure.
            // Without user32 (Mono on Linux) the count is 0, as a failed call gives.
            try { return GdiGuiResources(currentProcHandle, 1); } catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException) { return 0; }
        }
        #endregion
    }
}
