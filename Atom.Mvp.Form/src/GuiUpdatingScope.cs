using System;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Scope that used to update gui controls. 
    /// Using this class you disable all event handlers that can be raised during update of gui.
    /// Setting gui <see cref="Atom.Mvp.Form.GuiUpdatingScope.GuiIsUpdating"/> and resetting it to false.
    /// </summary>
    [Obsolete]
    public class GuiUpdatingScope : IDisposable
    {
        /// <summary>
        /// Set when this scope opened while another was already open; such a nested scope must not
        /// clear the flag on dispose.
        /// </summary>
        readonly bool isNested;
        static bool guiIsUpdating;
        
        /// <summary>
        /// The flag is shared static state, so the outermost scope's dispose is what turns it off.
        /// </summary>
        public GuiUpdatingScope()
        {
            if (guiIsUpdating)
            {
                this.isNested = true;
            }
            
            guiIsUpdating = true;
        }

        public static bool GuiIsUpdating
        {
            get { return guiIsUpdating; }
        }


        public void Dispose()
        {
            if (!this.isNested)
            {
                guiIsUpdating = false;
            }
        }
    }
}
