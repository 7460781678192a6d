/*
 * Looks up the view factory in the process-wide MVP kernel; Model and Presenter both use it for
 * their ViewManager.
 */
#region using directives

using Atom.Mvp.Factory;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Shared look-ups in the MVP kernel.
    /// </summary>
    internal static class MvpComponents
    {
        public static IViewFactory ResolveViewFactory()
        {
            var kernel = MvpKernel.GetInstance().Kernel;
            // Windsor's Resolve throws for an unregistered component, so HasComponent is checked
            // first and null is returned instead.
            return kernel.HasComponent(typeof(IViewFactory)) ? kernel.Resolve<IViewFactory>() : null;
        }
    }
}
