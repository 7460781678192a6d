using Atom.Core;
using Atom.Network.Wcf;

namespace Atom.Mvp
{
    /// <summary>
    /// Represents a client task.
    /// </summary>
    public abstract class MvpWcfClientRequestTask<TA, TM> : WcfClientRequestTask<TM>
        where TA : Model
        where TM : class, IWcfMessage
    {
        /// <summary>
        /// Both the kernel and the model are resolved once, when the task is built, and stay fixed
        /// for its lifetime.
        /// </summary>
        private readonly Castle.MicroKernel.IKernel _kernel;
        private readonly TA _mdl;

        protected MvpWcfClientRequestTask(TM msg) : base(msg)
        {
            _kernel = MvpKernel.GetInstance().Kernel;
            // Throws if TA is not registered in the kernel, so the task cannot be built without
            // its model.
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
        /// Log the message.
        /// </summary>
        public override void LogMessage(WcfClientInfo clientInfo)
        {
            if (Msg != null)
            {
                // Nothing is logged when there is no message; clientInfo must not be null when Msg
                // is present.
                Mdl.Logger.Info("[CLIENT] : Message " + Msg.GetType().Name + " from type " + Msg.ToString() + " from " + clientInfo.ToString());
            }
        }

        /// <summary>
        /// Log a info message.
        /// </summary>
        public override void LogInfo(string txt)
        {
            // Goes to the model's logger, so all tasks sharing that model write to the same log.
            Mdl.Logger.Info(txt);
        }

        /// <summary>
        /// After the execution of the task.
        /// </summary>
        protected override void FinalizeTask()
        {          
        }

        /// <summary>
        /// Before the execution of the task nothing is done.
        /// </summary>
        protected override void BeforeExecuteTask()
        {            
        }
    }
}
