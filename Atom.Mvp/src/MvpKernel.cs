#region using directives

using System.Linq;
using Castle.MicroKernel;
using Castle.MicroKernel.ModelBuilder.Inspectors;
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
            // Components are wired through their constructors only: a view's settable Presenter is
            // joined by the presenter built on it, not filled with another presenter (and its view)
            // that the kernel would build for it.
            var builder = container.Kernel.ComponentModelBuilder;
            builder.RemoveContributor(builder.Contributors.OfType<PropertiesDependenciesModelInspector>().Single());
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
