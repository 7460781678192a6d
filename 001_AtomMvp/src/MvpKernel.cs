#region using directives

using Castle.MicroKernel;
using Castle.Windsor;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// The process-wide inversion-of-control container (Castle Windsor). The application registers
    /// its models, services, presenters and views in Kernel; models, services and presenters
    /// resolve what they need from it.
    /// </summary>
    public sealed class MvpKernel
    {
        #region Private fields

        private static readonly object SyncRoot = new object();

        private static MvpKernel instance;

        private readonly IWindsorContainer container;

        #endregion

        #region Constructors

        private MvpKernel()
        {
            container = new WindsorContainer();
        }

        #endregion

        #region Properties

        public IKernel Kernel
        {
            get
            {
                return container.Kernel;
            }
        }

        #endregion

        #region Public methods

        public static MvpKernel GetInstance()
        {
            lock (SyncRoot)
            {
                return instance ??= new MvpKernel();
            }
        }

        #endregion
    }
}
