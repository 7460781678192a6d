using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Atom.Mvp.Form.Controls.MultiLayout;
using DevExpress.Skins;
using DevExpress.XtraVerticalGrid;
using WeifenLuo.WinFormsUI.Docking;

namespace Atom.Mvp.Form.Themes
{
    /// <summary>
    /// Provides helper methods to set the current theme and the color properties associated 
    /// with the current theme.
    /// <remarks>You MUST call Init(...) to initialize all theme-related color properties.</remarks>
    /// </summary>
    public static class ThemeHelper
    {
        #region Default colors

        /// <summary>
        /// The default foreground color of tyre set items.
        /// </summary>
        public static readonly Color DefaultTyreSetForeColor = Color.Black;

        /// <summary>
        /// The default green background color of tyre set items.
        /// </summary>
        public static readonly Color DefaultTyreSetGreenBackColor = Color.FromArgb(230, 255, 230);

        /// <summary>
        /// The default blue background color of tyre set items.
        /// </summary>
        public static readonly Color DefaultTyreSetBlueBackColor = Color.FromArgb(192, 255, 255);

        /// <summary>
        /// The default color of custom diff previous value foreground
        /// </summary>
        static readonly Color DefaultCustomDiffPrevValueForeColor = Color.Red;

        /// <summary>
        /// The default color of custom diff previous value background
        /// <remarks>(empty -> use theme color by default)</remarks>
        /// </summary>
        static readonly Color DefaultCustomDiffPrevValueBackColor = Color.Empty;

        /// <summary>
        /// The default color of custom diff comparison value foreground
        /// </summary>
        static readonly Color DefaultCustomDiffCompareForeColor = Color.Red;

        /// <summary>
        /// The default color of custom diff comparison value background
        /// </summary>
        static readonly Color DefaultCustomDiffCompareBackColor = Color.Yellow;

        /// <summary>
        /// The default color for opening search results.
        /// </summary>
        static readonly Color DefaultSearchHighlightBackColor = Color.LightSalmon;

        #endregion

        #region Current theme

        /// <summary>
        /// Gets the current theme.
        /// </summary>
        public static ThemeStyle CurrentTheme { get; private set; } = ThemeStyle.VS2026_Light;

        /// <summary>
        /// Checks if the current theme is v2.
        /// </summary>
        public static bool IsCurrentThemeV2 => CurrentTheme == ThemeStyle.VS2026_Light;

        /// <summary>
        /// Gets a value indicating if the current theme is dark.
        /// </summary>
        public static bool IsDark => CurrentTheme == ThemeStyle.VS2026_Dark || CurrentTheme == ThemeStyle.VS2026_DarkNavy;

        /// <summary>
        /// Gets the background color of the current theme.
        /// </summary>
        public static Color CurrentThemeBackColor { get; private set; } = ColorVS2015Light.Light;

        /// <summary>
        /// Gets the current text color of the current theme.
        /// </summary>
        public static Color CurrentThemeForeColor { get; private set; } = Color.Black;

        /// <summary>
        /// Gets the current text color when a control is disabled.
        /// </summary>
        public static Color CurrentThemeDisableForeColor { get; private set; } = Color.Gray;

        /// <summary>
        /// Gets the current alternative border color.
        /// </summary>
        public static Color CurrentThemeBorderColor { get; private set; } = ColorVS2015Light.LightDark;

        /// <summary>
        /// Gets the current alternative background color.
        /// </summary>
        public static Color CurrentThemeAltBackColor { get; private set; } = ColorVS2015Light.DarkLight;

        /// <summary>
        /// Gets the color to indicate a search highlighting.
        /// </summary>
        public static Color CurrentThemeSearchHighlightColor { get; private set; } = DefaultSearchHighlightBackColor;

        /// <summary>
        /// Gets the color to indicate an error highlighting.
        /// </summary>
        public static Color CurrentThemeErrorHighlightColor { get; private set; } = Color.Tomato;

        /// <summary>
        /// Gets the color of a grid header.
        /// </summary>
        public static Color CurrentThemeWinformGridHeaderColor { get; private set; } = Color.WhiteSmoke;

        /// <summary>
        /// Gets the color of a grid.
        /// </summary>
        public static Color CurrentThemeWinformGridColor { get; private set; } = Color.FromArgb(230, 230, 230);

        /// <summary>
        /// Gets the color of a disabled grid cell.
        /// </summary>
        public static Color CurrentThemeWinformGridDisabledCellColor { get; private set; } = Color.LightGray;

        /// <summary>
        /// Gets the error color of the current theme.
        /// </summary>
        public static Color CurrentThemeErrorColor { get; private set; } = Color.Red;

        /// <summary>
        /// Gets the attention color of the current theme.
        /// </summary>
        public static Color CurrentThemeAttentionColor { get; private set; } = Color.Orange;

        /// <summary>
        /// Gets the color of the current theme for a valid state.
        /// </summary>
        public static Color CurrentThemeOkColor { get; private set; } = Color.LightGreen;

        /// <summary>
        /// Gets the last update color used for dragging a selection (on valid touch tyre or line)
        /// </summary>
        public static Color CurrentThemeLastUpdateForeColor { get; private set; } = Color.DarkBlue;

        /// <summary>
        /// Gets the URL color of the current theme.
        /// </summary>
        public static Color CurrentThemeLinkColor { get; private set; } = Color.FromArgb(0, 80, 152);

        /// <summary>
        /// Gets the color for overriden actions like remarks and observer mode.
        /// </summary>
        public static Color ApplicationAccentColor { get; private set; } = Color.FromArgb(0, 122, 204);

        /// <summary>
        /// Gets the custom current context's forecolor of the current theme
        /// </summary>
        public static Color CurrentThemeCurrentContextForeColor { get; private set; } = Color.Red;

        /// <summary>
        /// Gets the custom statusbar offline backcolor of the current theme
        /// </summary>
        public static Color CurrentThemeStatusBarOfflineBackColor { get; private set; } = Color.Red;

        /// <summary>
        /// Gets the custom forecolor of the diff previous values.
        /// indicating if values are different from previous revision
        /// </summary>
        public static Color CurrentThemeIsDifferentFromPreviousForeColor { get; private set; } = Color.Red;

        /// <summary>
        /// Gets the alternative border color of the current theme.
        /// </summary>
        public static Color CurrentThemeAltBorderColor { get; private set; } = Color.Gray;

        /// <summary>
        /// Gets the backcolor color for selection of the current theme
        /// </summary>
        public static Color CurrentThemeSelectionBackColor { get; private set; } = SystemColors.Highlight;

        /// <summary>
        /// Gets the forecolor color for selection of the current theme
        /// </summary>
        public static Color CurrentThemeSelectionForeColor { get; private set; } = SystemColors.HighlightText;

        /// <summary>
        /// Gets the color for comparison A.
        /// </summary>
        public static Color CurrentThemeCompareAColor { get; private set; } = Color.Blue;

        /// <summary>
        /// Gets the color for comparison B.
        /// </summary>
        public static Color CurrentThemeCompareBColor { get; private set; } = Color.Red;

        /// <summary>
        /// Gets the color for comparison C.
        /// </summary>
        public static Color CurrentThemeCompareCColor { get; private set; } = Color.Green;

        /// <summary>
        /// Gets the default item background color.
        /// </summary>
        public static Color CurrentThemeDefaultItemBackColor { get; private set; } = Color.LightGreen;

        /// <summary>
        /// Gets the most recent item background color.
        /// </summary>
        public static Color CurrentThemeMostRecentItemBackColor { get; private set; } = Color.LightBlue;

        /// <summary>
        /// Gets the new item background color.
        /// </summary>
        public static Color CurrentThemeNewItemBackColor { get; private set; } = Color.LightGreen;

        /// <summary>
        /// Gets the draft item background color.
        /// </summary>
        public static Color CurrentThemeDraftItemBackColor { get; private set; } = Color.Orange;

        /// <summary>
        /// Gets the obsolete item background color.
        /// </summary>
        public static Color CurrentThemeObsoleteItemBackColor { get; private set; } = Color.Gainsboro;

        /// <summary>
        /// Gets the obsolete item's foreground color.
        /// </summary>
        public static Color CurrentThemeObsoleteItemForeColor { get; private set; } = Color.Black;

        /// <summary>
        /// The backcolor to indicate an item only has a partial revision in a history.
        /// </summary>
        public static Color CurrentThemePartialItem { get; private set; } = Color.Blue;

        /// <summary>
        /// The foreground color to distinguish group revision fields from normal revision fields
        /// </summary>
        public static Color CurrentThemeGroupRevisionForeColor { get; private set; } = Color.Green;

        /// <summary>
        /// The foreground color to distinguish fields missing revision from normal fields
        /// </summary>
        public static Color CurrentThemeMissingRevisionBackColor { get; private set; } = Color.LightSalmon;

        /// <summary>
        /// The foreground color to distinguish fields that live in group revision but that are missing
        /// </summary>
        public static Color CurrentThemeMissingGroupRevisionBackColor { get; private set; } = Color.Orange;

        /// <summary>
        /// The color for any xy spectrum curves.
        /// </summary>
        public static Color CurrentThemeCurveColor { get; private set; } = Color.OrangeRed;

        /// <summary>
        /// The color for maturity progress bars at low values.
        /// </summary>
        public static Color CurrentThemeMaturityProgressBarStartColor { get; private set; } = Color.LimeGreen;

        /// <summary>
        /// The color for maturity progress bars at high values.
        /// </summary>
        public static Color CurrentThemeMaturityProgressBarEndColor { get; private set; } = Color.LightGreen;
        #endregion

        /// <summary>
        /// Gets the foreground color of <see cref="DiffPrevValueControl"/> differing from previous revision value.
        /// </summary>
        public static Color CurrentThemeDiffPrevValueForeColor { get; private set; } = DefaultCustomDiffPrevValueForeColor;

        /// <summary>
        /// Gets the background color of <see cref="DiffPrevValueControl"/> for differing value different from the previous revision value.
        /// </summary>
        public static Color CurrentThemeDiffPrevValueBackColor { get; private set; } = DefaultCustomDiffPrevValueBackColor;

        /// <summary>
        /// Gets the foreground color of <see cref="Atom.Mvp.Form.Wizards.SerialNumberInstallWizard"/> comparison value that is different compared to the specified value.
        /// </summary>
        public static Color CurrentThemeDiffCompareForeColor { get; private set; } = DefaultCustomDiffCompareForeColor;

        /// <summary>
        /// Gets the background color of <see cref="Atom.Mvp.Form.Wizards.SerialNumberInstallWizard"/> comparison value that is different compared to the specified value.
        /// </summary>
        public static Color CurrentThemeDiffCompareBackColor { get; private set; } = DefaultCustomDiffCompareBackColor;

        /// <summary>
        /// Gets the background color of <see cref="Atom.Mvp.Form.Views.TeamDBView"/>
        /// </summary>
        public static Color CurrentThemeTeamDBViewBackColor { get; private set; } = ColorVS2015Light.Light;

        /// <summary>
        /// Gets the color of the raffers  <see cref="Atom.Mvp.Form.Controls.Tyre.ITireControl"/> on active tire positions.
        /// </summary>
        public static Color CurrentThemeTireActiveMountingDirectionRaftersColor { get; private set; } = Color.Yellow;

        /// <summary>
        /// Gets the color of the raffers <see cref="Atom.Mvp.Form.Controls.Tyre.ITireControl"/> on inactive tire positions.
        /// </summary>
        public static Color CurrentThemeTireInactiveMountingDirectionRaftersColor { get; private set; } = Color.Gray;

        /// <summary>
        /// Gets the foreground color of the <see cref="Atom.Mvp.Form.Controls.Tyre.ITireControl"/> when the cold blead pressure is set.
        /// </summary>
        public static Color CurrentThemeColdBleedForeColor { get; private set; } = Color.Blue;

        /// <summary>
        /// Gets the foreground color of the <see cref="Atom.Mvp.Form.Controls.Tyre.ITireControl"/> when the hot blead pressure is set.
        /// </summary>
        public static Color CurrentThemeHotBleedForeColor { get; private set; } = Color.Red;

        /// <summary>
        /// Gets the background color of the <see cref="Atom.Mvp.Form.Controls.Tyre.ITireControl"/> in the main positions of the tire control.
        /// </summary>
        public static Color CurrentThemeTireControlMainBackColor { get; private set; } = Color.DimGray;

        /// <summary>
        /// Gets the background color of the <see cref="Atom.Mvp.Form.Controls.Tyre.ITireControl"/> in the spare positions of the tire control.
        /// </summary>
        public static Color CurrentThemeTireControlSpareBackColor { get; private set; } = Color.DarkGray;

        /// <summary>
        /// Gets the default backcolor color of <see cref="Atom.Mvp.Form.Controls.Tyre.ITireControl"/>
        /// </summary>
        public static Color CurrentThemeTyreDefaultBackColor { get; private set; } = SystemColors.Control;

        /// <summary>
        /// Gets the forecolor color of linked fields of <see cref="Atom.Mvp.Form.Wizards.SerialNumberInstallWizard"/>
        /// </summary>
        public static Color CurrentThemeRevisionLinkedFieldForeColor { get; private set; } = Color.Blue;

        /// <summary>
        /// Gets the backcolor of the statusbar in the top right corner on wizard's checkrule page with state 'IsExceeded' 
        /// </summary>
        public static Color CurrentThemeCheckRuleExceedBackColor { get; private set; } = Color.Orange;

        /// <summary>
        /// Gets the forecolor for reseted checkrule values (values are green for IsExceeded-state by default)
        /// </summary>
        public static Color CurrentThemeColorResetedCheckRuleExceedForeColor { get; private set; } = Color.MediumBlue;

        /// <summary>
        /// Gets the forecolor for reseted checkrule values (values are red by default if it doesn't fullfill condition)
        /// </summary>
        public static Color CurrentThemeColorResetedCheckRuleForeColor { get; private set; } = Color.DarkBlue;

        /// <summary>
        /// Gets the forecolor tyres having a missmatch of brandCode, rubber compound or tyre type/subtype
        /// </summary>
        public static Color CurrentThemeMountingTireSetMissmatchForeColor { get; private set; } = Color.Silver;

        /// <summary>
        /// Gets the backcolor of tyres having a missmatch of brandCode, rubber compound or tyre type/subtype
        /// </summary>
        public static Color CurrentThemeMountingTireSetMissmatchBackColor { get; private set; } = Color.Orange;

        /// <summary>
        /// Gets the duration/distance times color 
        /// if expiration time is expired 
        /// if a warning or error limit is exceeded
        /// </summary>
        public static Color CurrentThemeExpiredBackColor { get; private set; } = Color.Orange;

        /// <summary>
        /// Gets the duration/distance times back color if a warning or error limit is exceeded
        /// </summary>
        public static Color CurrentThemeExceededTimeOrDistanceLimitBackColor {  get; private set; } = Color.Firebrick;

        /// <summary>
        /// Gets the duration/distance times if a warning or error limit is exceeded but for the last revision
        /// </summary>
        public static Color CurrentThemeLastRevisionAndExceededTimeOrDistanceLimitForeColor { get; private set; } = Color.White;

        /// <summary>
        /// Gets the duration/distance times if a warning or error limit is exceeded but for a revision not last of a serial number
        /// </summary>
        public static Color CurrentThemeNotLastRevisionAndExceededTimeOrDistanceLimitForeColor { get; private set; } = Color.LightGray;

        /// <summary>
        /// Gets the backcolor when the state of servial number is not use
        /// </summary>
        public static Color CurrentThemeNotUsableBackColor { get; private set; } = Color.Silver;

        /// <summary>
        /// Gets the backcolor for wheel components not matching the rim and measuring device in the <see cref="Atom.Mvp.Form.Controls.Wheel.WheelMountingControl"/> and the <see cref="Atom.Mvp.Form.Views.WheelsListView"/>.
        /// </summary>
        public static Color CurrentThemeNotMatchingPartBackColor { get; private set; } = Color.LightGoldenrodYellow;

        /// <summary>
        /// The backcolor used to indicate a part is missing or has not been installed yet.
        /// </summary>
        public static Color CurrentThemeMissingComponentBackColor { get; private set; } = Color.LightSkyBlue;

        /// <summary>
        /// Gets the empty box grid color of <see cref="Atom.Mvp.Form.Controls.DataGrids.GridItemControl"/>
        /// </summary>
        public static Color CurrentThemeEmptyGridColor { get; private set; } = Color.DarkGray;

        /// <summary>
        /// Gets the forecolor of the history grid header of <see cref="Atom.Mvp.Form.Controls.DataGrids.AssemblyGridItemControl"/>
        /// </summary>
        public static Color CurrentThemeHistoryGridHeaderForeColor { get; private set; } = Color.DarkSlateBlue;

        /// <summary>
        /// Gets the foreground color used to indicate the current location of a/multiple serial number(s) of a state material when a serial number is not used and therefore has no current location.
        /// </summary>
        public static Color CurrentThemeCurrentLocationUnknownForeColor { get; private set; } = Color.Silver;

        #region ProgressBar

        /// <summary>
        /// Gets the low color of a progressbar. This high color will be used to colorize the progressbar that will indicate the degradation status of other components.
        /// </summary>
        public static Color CurrentThemeColorProgressBarLow { get; private set; } = Color.Silver;

        /// <summary>
        /// Gets the high color of a progressbar. This high color will be used to colorize the progressbar that will indicate the degradation status of other components.
        /// </summary>
        public static Color CurrentThemeColorProgressBarHigh { get; private set; } = Color.LightSkyBlue;

        #endregion ProgressBar

        /// <summary>
        /// Gets the color used to indicate a revision in the GanttView.
        /// </summary>
        public static Color CurrentThemeGanttTaskRevisionColor { get; private set; } = Color.Gray;

        /// <summary>
        /// Gets the color used to indicate a field to be removed or a revision or a control group to be removed in the GanttView.
        /// </summary>
        public static Color CurrentThemeGanttTaskRevisionToRemoveColor { get; private set; } = Color.Red;

        /// <summary>
        /// Gets the backcolot of the measure values grid of the MeasureValuesRevisionControl.
        /// </summary>
        public static Color CurrentThemeMeasureValueWarningBackColor { get; private set; } = Color.Orange;

        /// <summary>
        /// Gets the backcolot of the measure values grid of the MeasureValuesRevisionControl for outof spec measure values
        /// </summary>
        public static Color CurrentThemeMeasureValueOverrunBackColor { get; private set; } = Color.Tomato;

        /// <summary>
        /// Gets the backcolo used to indicate the progress of a measure value during checking against limits for the MeasureValuesRevisionControl.
        /// </summary>
        public static Color CurrentThemeMeasureValueProgressNormal { get; private set; } = Color.LimeGreen;

        #region Lifetime Duration & Distance Progress Bars

        /// <summary>
        /// Gets the low color of a Lifetime Duration or Distance progress bar. 
        /// </summary>
        public static Color CurrentThemeLifetimeProgressLow { get; private set; } = Color.LimeGreen;

        /// <summary>
        /// Gets the high color of a Lifetime Duration or Distance progress bar.
        /// </summary>
        public static Color CurrentThemeLifetimeProgressHigh { get; private set; } = Color.Red;

        #endregion Lifetime Duration & Distance Progress Bars

        #region Python Editor

        /// <summary>
        /// Gets the color of strings in a python script
        /// </summary>
        public static Color CurrentThemePythonString { get; private set; } = Color.Red;

        /// <summary>
        /// Gets the color of keywords in a python script
        /// </summary>
        public static Color CurrentThemePythonKeyword { get; private set; } = Color.Blue;

        /// <summary>
        /// Gets the color of comments in a python script
        /// </summary>
        public static Color CurrentThemePythonComment { get; private set; } = Color.ForestGreen;

        /// <summary>
        /// Gets the color of python methods in a python script
        /// </summary>
        public static Color CurrentThemePythonPythonMethod { get; private set; } = Color.Magenta;

        /// <summary>
        /// Gets the color of TeamDB methods in a python script
        /// </summary>
        public static Color CurrentThemePythonTeamDbMethod { get; private set; } = Color.DarkGoldenrod;

        #endregion

        /// <summary>
        /// Gets the default color of a milestone category
        /// </summary>
        public static Color CurrentThemeMilestoneCategoryDefaultColor { get; private set; } = Color.LightSteelBlue;

        /// <summary>
        /// Gets the color highlighting the fieldissue of select line or tyre InspectionView
        /// </summary>
        public static Color CurrentThemeFieldIssueSelectionHighlightColor { get; private set; } = Color.Yellow;

        /// <summary>
        /// Gets the background color of a selected line.
        /// </summary>
        public static Color CurrentThemeSelectedLineBackColor { get; private set; } = Color.SkyBlue;

        /// <summary>
        /// Gets the color that indicates that the runplan of a microtest lab is not current
        /// </summary>
        public static Color CurrentThemeNotCurrentRunPlanForeColor { get; private set; } = Color.Gray;

        /// <summary>
        /// The color of the KPI Marker for the KPI View
        /// </summary>
        public static Color CurrentThemeKpiViewDefaultMarkerColor { get; private set; } = Color.SkyBlue;

        /// <summary>
        /// The color of the session marker for the KPI View
        /// </summary>
        public static Color CurrentThemeKpiViewSessiontMarkerColor { get; private set; } = Color.LimeGreen;

        /// <summary>
        /// Gets the color that is used for the background color in the footer summary cell.
        /// </summary>
        public static Color CurrentThemeFooterCellSummaryBackgroundColor { get; private set; } = Color.FromArgb(255, 255, 255);

        /// <summary>
        /// Gets the color that is used for the border color in the footer summary cell.
        /// </summary>
        public static Color CurrentThemeFooterCellSummaryBorderColor { get; private set; } = Color.FromArgb(230, 230, 230);

        /// <summary>
        /// Gets the backcolor to emphasize a difference against a reference
        /// </summary>
        public static Color CurrentThemeColorLightGreen { get; private set; } = Color.LightGreen;

        /// <summary>
        /// Initialize the theme helper before usage.
        /// </summary>
        /// <param name="theme">The requested theme.</param>
        public static void Init(ThemeStyle theme)
        {
            // This is stored first; IsDark and IsCurrentThemeV2 derive from it. IsCurrentThemeV2
            // is true only for VS2026_Light, so VS2026_LightMinColors counts as neither v2 nor
            // dark.
            CurrentTheme = theme;

            // The colours below come from the skin DevExpress has active right now, not from the
            // theme argument. The DevExpress skin must therefore be switched before Init runs;
            // otherwise the window, text, selection, border and link colours belong to the
            // previous skin.
            Skin skin = CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel);
            CurrentThemeBackColor = skin.Colors.GetColor(CommonColors.Window);
            CurrentThemeForeColor = skin.Colors.GetColor(CommonColors.WindowText);
            // A window text colour whose red, green and blue are all 40 or less is snapped to pure
            // black. For example, (30, 30, 30) becomes Color.Black, while (41, 0, 0) or (30, 30,
            // 41) is kept as the skin gives it. Light text from a dark skin has channels well
            // above 40 and is left alone.
            if (CurrentThemeForeColor.R <= 40
             && CurrentThemeForeColor.G <= 40
             && CurrentThemeForeColor.B <= 40)
            { // useful for custom skins that use black form-skin TextBorder for example
                CurrentThemeForeColor = Color.Black;
            }
            CurrentThemeAltBackColor = skin.Colors.GetColor(CommonColors.Control);
            CurrentThemeSelectionBackColor = skin.Colors.GetColor(CommonColors.Highlight);
            CurrentThemeSelectionForeColor = skin.Colors.GetColor(CommonColors.HighlightText);
            // The border colour comes from the text-border skin element's uniform border, not from
            // the skin colour table used above.
            CurrentThemeBorderColor = skin.Elements[CommonSkins.SkinTextBorder].Border.All;
            // The link colour comes from DevExpress for the same active look and feel the skin was
            // taken from, so it follows the skin rather than the theme argument.
            CurrentThemeLinkColor = CommonColors.GetHyperlinkColor(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel);

            #region Theme specific color sets

            // Only the two dark themes get this palette; the light themes and Default take the
            // else branch. The else branch assigns nothing but the selection colour, so the values
            // set here stay in place if Init is later called with a light theme in the same
            // process.
            if (theme == ThemeStyle.VS2026_Dark || theme == ThemeStyle.VS2026_DarkNavy)
            {
                CurrentThemeCompareAColor = Color.LightSkyBlue;
                CurrentThemeCompareBColor = Color.Tomato;
                CurrentThemeCompareCColor = Color.LightGreen;

                // SetThemeDataGridView reads these grid colours. Init with the dark theme must
                // therefore run before any DataGridView is themed, or dark grids get the light
                // defaults such as (230, 230, 230) grid lines.
                CurrentThemeWinformGridHeaderColor = Color.FromArgb(40, 40, 40);
                CurrentThemeWinformGridColor = Color.FromArgb(56, 56, 56);
                CurrentThemeWinformGridDisabledCellColor = Color.Gray;
                // This replaces the skin highlight read above. Selection back colour therefore
                // ends up fixed per theme family: SteelBlue for dark, LightSkyBlue otherwise.
                CurrentThemeSelectionBackColor = Color.SteelBlue;
                CurrentThemeAttentionColor = Color.DarkOrange;
                CurrentThemeOkColor = Color.Green;
                CurrentThemeLastUpdateForeColor = Color.DodgerBlue;

                CurrentThemeDefaultItemBackColor = Color.SeaGreen;
                CurrentThemeMostRecentItemBackColor = Color.DodgerBlue;
                CurrentThemeNewItemBackColor = Color.SeaGreen;
                CurrentThemeMissingRevisionBackColor = Color.DarkSalmon;
                CurrentThemePartialItem = Color.DodgerBlue;

                CurrentThemePythonString = Color.Tomato;
                CurrentThemePythonKeyword = Color.LightSkyBlue;
                CurrentThemePythonComment = Color.DarkSeaGreen;
                CurrentThemePythonTeamDbMethod = Color.SandyBrown;

                CurrentThemeCheckRuleExceedBackColor = Color.Chocolate;
                CurrentThemeRevisionLinkedFieldForeColor = Color.LightSkyBlue;
                CurrentThemeColorResetedCheckRuleExceedForeColor = Color.DodgerBlue;
                CurrentThemeColorResetedCheckRuleForeColor = Color.CornflowerBlue;
                CurrentThemeMountingTireSetMissmatchBackColor = Color.Chocolate;
                CurrentThemeExpiredBackColor = Color.Chocolate;
                CurrentThemeNotMatchingPartBackColor = Color.FromArgb(181, 159, 0);
                CurrentThemeMissingComponentBackColor = Color.CornflowerBlue;
                CurrentThemeNotUsableBackColor = Color.DarkGray;
                CurrentThemeEmptyGridColor =  Color.Gray;

                CurrentThemeCurrentContextForeColor = Color.Tomato;
                CurrentThemeColdBleedForeColor = Color.DodgerBlue;
                CurrentThemeHistoryGridHeaderForeColor = Color.MediumSlateBlue;

                CurrentThemeFooterCellSummaryBackgroundColor = Color.FromArgb(44, 44, 44);
                CurrentThemeFooterCellSummaryBorderColor = Color.FromArgb(56, 56, 56);

                // This matches the back colour that SetThemePropertyGrid and
                // SetThemePropertyGridControl give dark controls, so the TeamDB view and property
                // panels share one background.
                CurrentThemeTeamDBViewBackColor = ColorVS2015Dark.Dark;
            }
            else
            {
                // This replaces the skin highlight read above, so every non-dark theme, including
                // Default, selects with LightSkyBlue whatever the skin says.
                CurrentThemeSelectionBackColor = Color.LightSkyBlue;
            }

            #endregion
        }
        
        public static void SetThemePropertyGrid(PropertyGrid ctrl, ThemeStyle theme)
        {
            // A null control is ignored, so callers may pass an optional control without checking
            // it first.
            if (ctrl == null)
                return;

            // Default leaves the control exactly as it is. Enum values not listed below do the
            // same, because the switch has no default branch.
            switch (theme)
            {
                case ThemeStyle.Default:
                    return;
                case ThemeStyle.VS2026_Light:
                // VS2026_LightMinColors is painted exactly like VS2026_Light.
                case ThemeStyle.VS2026_LightMinColors:
                    {
                        // The light case sets only back, line and border colours. Category, view
                        // and help fore colours keep whatever the control already has.
                        ctrl.BackColor = ColorVS2015Light.Light;
                        ctrl.ViewBorderColor = ColorVS2015Light.Light;
                        ctrl.ViewBackColor = ColorVS2015Light.LightLight;
                        ctrl.LineColor = ColorVS2015Light.LightDark;
                        ctrl.HelpBackColor = ColorVS2015Light.LightLight;
                        ctrl.HelpBorderColor = ColorVS2015Light.Light;
                        break;
                    }
                case ThemeStyle.VS2026_Dark:
                case ThemeStyle.VS2026_DarkNavy:
                    {
                        // The dark case also sets category, view and help fore colours so text
                        // stays readable on the dark backgrounds.
                        ctrl.BackColor = ColorVS2015Dark.Dark;
                        ctrl.CategoryForeColor = ColorVS2015Dark.Light;
                        ctrl.LineColor = ColorVS2015Dark.DarkLight;
                        ctrl.ViewBackColor = ColorVS2015Dark.DarkDark;
                        ctrl.ViewForeColor = ColorVS2015Dark.Light;
                        ctrl.ViewBorderColor = ColorVS2015Dark.DarkLight;
                        ctrl.HelpBackColor = ColorVS2015Dark.DarkDark;
                        ctrl.HelpForeColor = ColorVS2015Dark.Light;
                        ctrl.HelpBorderColor = ColorVS2015Dark.DarkLight;
                        break;
                    }
            }
        }

        /// <summary>
        /// There is no null check here, so mainDockPanel must not be null unless the theme is
        /// Default.
        /// </summary>
        public static void SetDockPanelTheme(AtomMultiLayout mainDockPanel, ThemeStyle theme)
        {
            switch (theme)
            {
                // Default keeps whatever tab theme and tool strip renderer are already in place.
                case ThemeStyle.Default:
                    break;
                case ThemeStyle.VS2015_Light:
                case ThemeStyle.VS2026_Light:
                case ThemeStyle.VS2026_LightMinColors:
                    {
                        // VS2026_LightMinColors is stored on the panel as VS2026_Light, so reading
                        // mainDockPanel.Theme back does not tell the two apart.
                        mainDockPanel.Theme = ThemeStyle.VS2026_Light;
                        VS2026LightTheme vs2026LTheme = new();
                        mainDockPanel.TabLayout.Theme = vs2026LTheme;
                        // ToolStripManager.Renderer is process-wide, so every ToolStrip using the
                        // manager render mode switches to it. It is built from the same palette as
                        // the tab layout so strips and tabs match.
                        ToolStripManager.Renderer = new ToolStripVs2015LightRenderer(vs2026LTheme.ColorPalette);
                        break;
                    }
                case ThemeStyle.VS2015_Dark:
                case ThemeStyle.VS2026_Dark:
                case ThemeStyle.VS2026_DarkNavy:
                    {
                        // VS2026_DarkNavy collapses to VS2026_Dark on the panel in the same way,
                        // and shares the dark palette and renderer.
                        mainDockPanel.Theme = ThemeStyle.VS2026_Dark;
                        VS2026DarkTheme vs2026DTheme = new();
                        mainDockPanel.TabLayout.Theme = vs2026DTheme;
                        ToolStripManager.Renderer = new ToolStripVs2015DarkRenderer(vs2026DTheme.ColorPalette);
                        break;
                    }
            }
        }

        public static void SetThemeDataGridView(DataGridView ctrl, ThemeStyle theme)
        {
            if (ctrl == null)
                return;

            // This runs before the switch, so it also applies for Default. With header visual
            // styles on, WinForms draws headers in the system style and ignores the header back
            // colours set below.
            ctrl.EnableHeadersVisualStyles = false;

            switch (theme)
            {
                case ThemeStyle.Default:
                    return;
                case ThemeStyle.VS2026_Light:
                case ThemeStyle.VS2026_LightMinColors:
                    // The grid and header colours come from the values Init leaves behind. For a
                    // light theme these are the class defaults unless an earlier Init with a dark
                    // theme replaced them.
                    ctrl.GridColor = CurrentThemeWinformGridColor;
                    ctrl.ColumnHeadersDefaultCellStyle.BackColor = CurrentThemeWinformGridHeaderColor;
                    ctrl.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
                    ctrl.RowHeadersDefaultCellStyle.BackColor = CurrentThemeWinformGridHeaderColor;
                    ctrl.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
                    break;
                case ThemeStyle.VS2026_Dark:
                case ThemeStyle.VS2026_DarkNavy:
                    // The dark case sets the control-wide colours, both header styles, and the
                    // normal, alternating and default cell styles. Any style left unset would fall
                    // back to light system colours on a dark background.
                    ctrl.BackgroundColor = ColorVS2015Dark.DarkDark;
                    ctrl.GridColor = CurrentThemeWinformGridColor;
                    ctrl.ForeColor = ColorVS2015Dark.Light;
                    ctrl.ColumnHeadersDefaultCellStyle.BackColor = CurrentThemeWinformGridHeaderColor;
                    ctrl.ColumnHeadersDefaultCellStyle.ForeColor = ColorVS2015Dark.LightLight;
                    ctrl.ColumnHeadersDefaultCellStyle.SelectionBackColor = ColorVS2015Dark.DarkLight;
                    ctrl.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
                    ctrl.RowHeadersDefaultCellStyle.BackColor = CurrentThemeWinformGridHeaderColor;
                    ctrl.RowHeadersDefaultCellStyle.ForeColor = ColorVS2015Dark.LightLight;
                    // Row headers and cells select with DarkBlue, while column headers select with
                    // DarkLight.
                    ctrl.RowHeadersDefaultCellStyle.SelectionBackColor = ColorVS2015Dark.DarkBlue;
                    ctrl.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
                    ctrl.RowsDefaultCellStyle.BackColor = ColorVS2015Dark.Dark;
                    ctrl.RowsDefaultCellStyle.ForeColor = ColorVS2015Dark.Light;
                    ctrl.RowsDefaultCellStyle.SelectionBackColor = ColorVS2015Dark.DarkBlue;
                    // Alternating rows use DarkLight, so every second row is one step lighter than
                    // the Dark used for ordinary rows.
                    ctrl.AlternatingRowsDefaultCellStyle.BackColor = ColorVS2015Dark.DarkLight;
                    ctrl.AlternatingRowsDefaultCellStyle.ForeColor = ColorVS2015Dark.Light;
                    ctrl.RowsDefaultCellStyle.SelectionBackColor = ColorVS2015Dark.DarkBlue;
                    ctrl.DefaultCellStyle.BackColor = ColorVS2015Dark.Dark;
                    ctrl.DefaultCellStyle.ForeColor = ColorVS2015Dark.Light;
                    ctrl.DefaultCellStyle.SelectionBackColor = ColorVS2015Dark.DarkBlue;
                    break;
            }
        }

        public static void SetThemeTreeview(TreeView ctrl, ThemeStyle theme)
        {
            // A null control is ignored.
            if (ctrl == null)
                return;

            switch (theme)
            {
                case ThemeStyle.Default:
                    return;
                case ThemeStyle.VS2026_Light:
                case ThemeStyle.VS2026_LightMinColors:
                    {
                        // Light themes throw NotSupportedException, so only Default or a dark
                        // theme may be passed here.
                        throw new NotSupportedException();
                    }
                case ThemeStyle.VS2026_Dark:
                case ThemeStyle.VS2026_DarkNavy:
                    {
                        ctrl.BackColor = ColorVS2015Dark.DarkDark; 
                        ctrl.ForeColor = ColorVS2015Dark.Light;
                        // The line colour equals the back colour, so connecting lines are drawn in
                        // the background colour and do not show.
                        ctrl.LineColor = ColorVS2015Dark.DarkDark;
                        break;
                    }
            }
        }

        public static void SetThemePropertyGridControl(PropertyGridControl ctrl, ThemeStyle theme)
        {
            // A null control is ignored.
            if (ctrl == null)
                return;

            // Only BackColor is set on this control. Default and unlisted enum values leave it
            // untouched.
            switch (theme)
            {
                case ThemeStyle.Default:
                    return;
                case ThemeStyle.VS2026_Light:
                case ThemeStyle.VS2026_LightMinColors:
                    ctrl.BackColor = ColorVS2015Light.Light;
                    break;
                case ThemeStyle.VS2026_Dark:
                case ThemeStyle.VS2026_DarkNavy:
                    ctrl.BackColor = ColorVS2015Dark.Dark;
                    break;
            }
        }

        public static void SetCustomColors(
          Color customDiffPrevValueForeColor,
          Color customDiffPrevValueBackColor,
          Color customDiffCompareForeColor,
          Color customDiffCompareBackColor,
          Color customSearchHighlightBackColor)
        {
            // Color.Empty means "not customised" and selects the built-in default. Init never
            // writes these five properties, so custom colours survive a theme change and the call
            // order against Init does not matter.
            CurrentThemeDiffPrevValueForeColor = customDiffPrevValueForeColor.IsEmpty ? DefaultCustomDiffPrevValueForeColor : customDiffPrevValueForeColor;
            // The built-in default here is itself Color.Empty, so an empty argument leaves this
            // property empty rather than giving it a visible colour.
            CurrentThemeDiffPrevValueBackColor = customDiffPrevValueBackColor.IsEmpty ? DefaultCustomDiffPrevValueBackColor : customDiffPrevValueBackColor;
            CurrentThemeDiffCompareForeColor = customDiffCompareForeColor.IsEmpty ? DefaultCustomDiffCompareForeColor : customDiffCompareForeColor;
            CurrentThemeDiffCompareBackColor = customDiffCompareBackColor.IsEmpty ? DefaultCustomDiffCompareBackColor : customDiffCompareBackColor;
            CurrentThemeSearchHighlightColor = customSearchHighlightBackColor.IsEmpty ? DefaultSearchHighlightBackColor : customSearchHighlightBackColor;
        }

        public static void SetApplicationAccentColor(Color applicationAccentColor)
        {
            // The colour is stored as given, with no Color.Empty fallback unlike SetCustomColors.
            // Init never writes it, so it survives a theme change.
            ApplicationAccentColor = applicationAccentColor;
        }
    }
}
