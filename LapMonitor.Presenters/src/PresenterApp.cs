/*
 * Base class giving presenters five application services and the style strings of graph series.
 * Each service property resolves its interface from the base presenter's Kernel the first time it
 * is read and keeps the result in its field, so later reads return that same instance; a null
 * result is resolved again on the next read.
 */
using Atom.Mvp;
using LapMonitor.IServices;
using LapMonitor.ObjectData;

namespace LapMonitor.Presenters
{
    /// <summary>
    /// Base of the LapMonitor presenters: the model services, resolved from the MVP kernel on
    /// first use, and the style strings of the print-preview report series.
    /// </summary>
    public abstract class PresenterApp<TView> : Presenter<TView> where TView : class, IView
    {
        /// <summary>
        /// Aliases of GraphDataItem values, so series built by presenters use the strings
        /// GraphDataItem defines; only GRAPH_LABEL_COLOR is a literal of its own.
        /// </summary>
        protected const string GRAPH_STYLE_LINE = GraphDataItem.StyleSolid;
        protected const string GRAPH_STYLE_DASH = GraphDataItem.StyleDashed;
        protected const string GRAPH_STYLE_DOT = GraphDataItem.StyleDotted;
        protected const string GRAPH_LABEL_COLOR = "Label";
        protected const string X_MARK = GraphDataItem.PositionCenter;
        protected const string X_MARK_WITH_INTENSITY = GraphDataItem.PositionTopRight;

        private IServiceConfig fieldSrvConfig;
        private IServiceAlarm fieldSrvAlarm;
        private IServiceSession fieldSrvSession;
        private IServiceProject fieldSrvProject;
        private IServiceGraph fieldSrvGraph;

        protected PresenterApp(TView view)
            : base(view)
        {
        }

        protected IServiceConfig SrvConfig => fieldSrvConfig ??= Kernel.Resolve<IServiceConfig>();

        protected IServiceAlarm SrvAlarm => fieldSrvAlarm ??= Kernel.Resolve<IServiceAlarm>();

        protected IServiceSession SrvSession => fieldSrvSession ??= Kernel.Resolve<IServiceSession>();

        protected IServiceProject SrvProject => fieldSrvProject ??= Kernel.Resolve<IServiceProject>();

        protected IServiceGraph SrvGraph => fieldSrvGraph ??= Kernel.Resolve<IServiceGraph>();
    }
}
