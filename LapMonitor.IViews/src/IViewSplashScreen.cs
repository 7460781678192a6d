namespace LapMonitor.IViews;

using Atom.Mvp;

/// <summary>
///     Splash screen view
/// </summary>
public interface IViewSplashScreen : IView, IDialogService
{
   /******************************************************************************************/
   /*                                                                                        */
   /*                                 Data                                                   */
   /*                                 ----                                                   */
   /*                                                                                        */
   /******************************************************************************************/
   
   /// <summary>
   ///     Loading message
   /// </summary>
   string LoadingMessage { get; set; }
}
