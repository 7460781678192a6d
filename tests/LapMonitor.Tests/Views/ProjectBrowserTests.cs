using Atom.Mvp;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.Presenters;
using LapMonitor.Tests.ModelMetier;
using LapMonitor.Views;
using Xunit;

namespace LapMonitor.Tests.Views
{
  /// <summary>
  /// The project browser (PresenterProjectBrowser on ViewProjectBrowser), behind its licence check.
  /// </summary>
  [Collection( "Model" )]
  public class ProjectBrowserTests
  {
    /// <summary>
    /// A folder added to the browser lists the project files under it: the open project and
    /// another one beside it.
    /// </summary>
    [Fact]
    public void ProjectBrowserListsTheProjectsOfItsFolder()
    {
      _ = ViewHost.Model;
      string current = ModelHost.CreateProject( out _, (1, 1, "", 10) );
      string folder = Path.GetDirectoryName( Path.GetDirectoryName( current ) );
      string second = Path.Combine( folder, "Second", "Second.01K" );
      Directory.CreateDirectory( Path.GetDirectoryName( second ) );
      File.Copy( current, second );

      // The licence check is in force.
      Assert.ThrowsAny<Exception>( () => MvpKernel.GetInstance().Kernel.Resolve<IPresenter>( ViewEntryNames.ProjectBrowser ) );

      // Behind it: the presenter on the view the kernel gives.
      var view = (ViewProjectBrowser)MvpKernel.GetInstance().Kernel.Resolve<IViewProjectBrowser>();
      try
      {
        var presenter = BehindCheck.Create<PresenterProjectBrowser>( view );
        presenter.Refresh();
        presenter.ViewAskAddFolder( folder );

        var listed = BehindCheck.Field<List<ProjectInfo>>( view, "_projectList" );
        Assert.True( ViewHost.PumpUntil( () => listed.Count == 2 ), listed.Count + " projects listed" );
        Assert.Equal( new[] { current, second }.OrderBy( p => p ), listed.Select( p => p.ProjectPath ).OrderBy( p => p ) );
        // The tree holds a line for each project, the open one marked current.
        var tree = BehindCheck.Field<System.Windows.Forms.TreeView>( view, "treeView" );
        Assert.True( ( (ProjectInfo)tree.Nodes.Find( current, true ).Single().Tag ).IsCurrent );
        Assert.Single( tree.Nodes.Find( second, true ) );
      }
      finally
      {
        view.Dispose();
      }
    }
  }
}
