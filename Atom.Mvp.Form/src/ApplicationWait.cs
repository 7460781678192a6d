/*
 * Shows the wait cursor for as long as at least one instance is alive, counted in a static field.
 * The first instance switches it on, and a Dispose that sees a count of one or less restores the
 * default cursor before decrementing.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Atom.Mvp.Form
{
    public class ApplicationWait : IDisposable
    {
        static int count;
       public ApplicationWait()
        {
            Interlocked.Increment(ref count);

            if (count <= 1)
            {
                Cursor.Current = Cursors.WaitCursor;
                Application.UseWaitCursor = true;
            }
        }

        public void Dispose()
        {
            if(count <= 1)
            { 
            Cursor.Current = Cursors.Default;
            Application.UseWaitCursor = false;
         
            }
            Interlocked.Decrement(ref count);
        }
    }
}
