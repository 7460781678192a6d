/*
 * Declares the handler signature that reports manual flags and minimum and maximum bounds for
 * several scales.
 */
namespace LapMonitor.Views.Controls
{
    public delegate void ScaleMinMaxChangedEventHandler(object sender, bool isManualScaleV,
        double scaleMinV,
        double scaleMaxV,
        bool isManualScaleH,
        double scaleMinH,
        double scaleMaxH,
        double scaleTimeMinH,
        double scaleTimeMaxH, 
        double scaleMinV2,
        double scaleMaxV2);
}
