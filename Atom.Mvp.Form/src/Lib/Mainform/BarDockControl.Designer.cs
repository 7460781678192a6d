namespace Atom.Mvp.Form.Lib.Mainform;

internal sealed class BarDockControl : DevExpress.XtraBars.BarDockControl
{
   public BarDockControl()
   {

   }

   public override DevExpress.XtraBars.ViewInfo.DockControlViewInfo ViewInfo
   {
      get { return null; }
   }


}
