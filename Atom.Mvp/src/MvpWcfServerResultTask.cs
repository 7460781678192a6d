/*
 * A base for server-side result tasks. At construction it takes the kernel from the MvpKernel
 * singleton and resolves the model TA from it, then exposes both to derived tasks. FinalizeTask is
 * overridden to do nothing.
 */
using Atom.Core;
using Atom.Network.Wcf;

namespace Atom.Mvp
{
    /// <summary>
    /// Represents a wcf server task.
    /// </summary>
    public abstract class MvpWcfServerResultTask<TA, TM> : WcfServerResultTask<TM>
        where TA : Model
        where TM : class, IWcfMessage
    {
        private readonly Castle.MicroKernel.IKernel _kernel;
        private readonly TA _mdl;

        protected MvpWcfServerResultTask(TM msg) : base (msg)
        {
            _kernel = MvpKernel.GetInstance().Kernel;
            // The model is resolved once per task, so the task keeps the same instance for its
            // whole life.
            _mdl = (TA)_kernel.Resolve(typeof(TA));
        }
        
        protected TA Mdl
        {
            get
            {
                return _mdl;
            }
        }

        protected Castle.MicroKernel.IKernel Kernel
        {
            get
            {
                return _kernel;
            }
        }
        
        /// <summary>
        /// After the execution of the task.
        /// </summary>
        public override void FinalizeTask()
        {
        }
    }
}
