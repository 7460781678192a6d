namespace LapMonitor.StaticData
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// Defines the <see cref="LocalRes"/>
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode()]
    public class LocalRes
    {
        /// <summary>
        /// Defines the resourceMan
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Defines the resourceCulture
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalRes"/> class.
        /// </summary>
        internal LocalRes()
        {
        }

        /// <summary>
        /// Gets the ResourceManager
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager tempManager = new ResourceManager("LapMonitor.StaticData.LocalRes", typeof(LocalRes).Assembly);
                    resourceMan = tempManager;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the Culture
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Gets the AppName
        /// </summary>
        public static string AppName
        {
            get
            {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AlertColorDescription
        /// </summary>
        public static string Config_AlertColorDescription
        {
            get
            {
                return ResourceManager.GetString("Config_AlertColorDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AlertColorName
        /// </summary>
        public static string Config_AlertColorName
        {
            get
            {
                return ResourceManager.GetString("Config_AlertColorName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AlertPopupEnabledDescription
        /// </summary>
        public static string Config_AlertPopupEnabledDescription
        {
            get
            {
                return ResourceManager.GetString("Config_AlertPopupEnabledDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AlertPopupEnabledName
        /// </summary>
        public static string Config_AlertPopupEnabledName
        {
            get
            {
                return ResourceManager.GetString("Config_AlertPopupEnabledName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AlwaysShowLastLapDescription
        /// </summary>
        public static string Config_AlwaysShowLastLapDescription
        {
            get
            {
                return ResourceManager.GetString("Config_AlwaysShowLastLapDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AlwaysShowLastLapName
        /// </summary>
        public static string Config_AlwaysShowLastLapName
        {
            get
            {
                return ResourceManager.GetString("Config_AlwaysShowLastLapName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AskUserToOpenAsReadOnlyDescription
        /// </summary>
        public static string Config_AskUserToOpenAsReadOnlyDescription
        {
            get
            {
                return ResourceManager.GetString("Config_AskUserToOpenAsReadOnlyDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AskUserToOpenAsReadOnlyName
        /// </summary>
        public static string Config_AskUserToOpenAsReadOnlyName
        {
            get
            {
                return ResourceManager.GetString("Config_AskUserToOpenAsReadOnlyName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AxisTypeDescription
        /// </summary>
        public static string Config_AxisTypeDescription
        {
            get
            {
                return ResourceManager.GetString("Config_AxisTypeDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_AxisTypeName
        /// </summary>
        public static string Config_AxisTypeName
        {
            get
            {
                return ResourceManager.GetString("Config_AxisTypeName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CategoryConsumption
        /// </summary>
        public static string Config_CategoryConsumption
        {
            get
            {
                return ResourceManager.GetString("Config_CategoryConsumption", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CategoryFilterSpecialValue
        /// </summary>
        public static string Config_CategoryFilterSpecialValue
        {
            get
            {
                return ResourceManager.GetString("Config_CategoryFilterSpecialValue", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CategoryGlobalHScale
        /// </summary>
        public static string Config_CategoryGlobalHScale
        {
            get
            {
                return ResourceManager.GetString("Config_CategoryGlobalHScale", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CategoryGraphic
        /// </summary>
        public static string Config_CategoryGraphic
        {
            get
            {
                return ResourceManager.GetString("Config_CategoryGraphic", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CategoryMisc
        /// </summary>
        public static string Config_CategoryMisc
        {
            get
            {
                return ResourceManager.GetString("Config_CategoryMisc", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CategoryProjectType
        /// </summary>
        public static string Config_CategoryProjectType
        {
            get
            {
                return ResourceManager.GetString("Config_CategoryProjectType", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CategorySecondarySessions
        /// </summary>
        public static string Config_CategorySecondarySessions
        {
            get
            {
                return ResourceManager.GetString("Config_CategorySecondarySessions", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CategorySpecialChannels
        /// </summary>
        public static string Config_CategorySpecialChannels
        {
            get
            {
                return ResourceManager.GetString("Config_CategorySpecialChannels", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelAbsoluteLapDefDescription
        /// </summary>
        public static string Config_ChannelAbsoluteLapDefDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelAbsoluteLapDefDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelAbsoluteLapDefName
        /// </summary>
        public static string Config_ChannelAbsoluteLapDefName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelAbsoluteLapDefName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelCommentDefDescription
        /// </summary>
        public static string Config_ChannelCommentDefDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelCommentDefDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelCommentDefName
        /// </summary>
        public static string Config_ChannelCommentDefName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelCommentDefName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoFuelConsumptionDescription
        /// </summary>
        public static string Config_ChannelConsoFuelConsumptionDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoFuelConsumptionDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoFuelConsumptionName
        /// </summary>
        public static string Config_ChannelConsoFuelConsumptionName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoFuelConsumptionName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoLapConsoDescription
        /// </summary>
        public static string Config_ChannelConsoLapConsoDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoLapConsoDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoLapConsoName
        /// </summary>
        public static string Config_ChannelConsoLapConsoName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoLapConsoName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoLevelTotalEndDescription
        /// </summary>
        public static string Config_ChannelConsoLevelTotalEndDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoLevelTotalEndDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoLevelTotalEndName
        /// </summary>
        public static string Config_ChannelConsoLevelTotalEndName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoLevelTotalEndName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoMapEngineMaxDescription
        /// </summary>
        public static string Config_ChannelConsoMapEngineMaxDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoMapEngineMaxDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoMapEngineMaxName
        /// </summary>
        public static string Config_ChannelConsoMapEngineMaxName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoMapEngineMaxName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoMapEngineMinDecription
        /// </summary>
        public static string Config_ChannelConsoMapEngineMinDecription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoMapEngineMinDecription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelConsoMapEngineMinName
        /// </summary>
        public static string Config_ChannelConsoMapEngineMinName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelConsoMapEngineMinName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelDateTimeDefDescription
        /// </summary>
        public static string Config_ChannelDateTimeDefDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelDateTimeDefDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelDateTimeDefName
        /// </summary>
        public static string Config_ChannelDateTimeDefName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelDateTimeDefName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelLapInRunDefDescription
        /// </summary>
        public static string Config_ChannelLapInRunDefDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelLapInRunDefDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelLapInRunDefName
        /// </summary>
        public static string Config_ChannelLapInRunDefName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelLapInRunDefName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelRunDefDescription
        /// </summary>
        public static string Config_ChannelRunDefDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelRunDefDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelRunDefName
        /// </summary>
        public static string Config_ChannelRunDefName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelRunDefName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelTimeDefDescription
        /// </summary>
        public static string Config_ChannelTimeDefDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelTimeDefDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ChannelTimeDefName
        /// </summary>
        public static string Config_ChannelTimeDefName
        {
            get
            {
                return ResourceManager.GetString("Config_ChannelTimeDefName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CommentBoxDescription
        /// </summary>
        public static string Config_CommentBoxDescription
        {
            get
            {
                return ResourceManager.GetString("Config_CommentBoxDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CommentBoxName
        /// </summary>
        public static string Config_CommentBoxName
        {
            get
            {
                return ResourceManager.GetString("Config_CommentBoxName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CommentInDescription
        /// </summary>
        public static string Config_CommentInDescription
        {
            get
            {
                return ResourceManager.GetString("Config_CommentInDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CommentInName
        /// </summary>
        public static string Config_CommentInName
        {
            get
            {
                return ResourceManager.GetString("Config_CommentInName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CommentOutDescription
        /// </summary>
        public static string Config_CommentOutDescription
        {
            get
            {
                return ResourceManager.GetString("Config_CommentOutDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CommentOutName
        /// </summary>
        public static string Config_CommentOutName
        {
            get
            {
                return ResourceManager.GetString("Config_CommentOutName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CommentTestDescription
        /// </summary>
        public static string Config_CommentTestDescription
        {
            get
            {
                return ResourceManager.GetString("Config_CommentTestDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CommentTestName
        /// </summary>
        public static string Config_CommentTestName
        {
            get
            {
                return ResourceManager.GetString("Config_CommentTestName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CurrentProjectDescription
        /// </summary>
        public static string Config_CurrentProjectDescription
        {
            get
            {
                return ResourceManager.GetString("Config_CurrentProjectDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_CurrentProjectName
        /// </summary>
        public static string Config_CurrentProjectName
        {
            get
            {
                return ResourceManager.GetString("Config_CurrentProjectName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_DefaultColorDescription
        /// </summary>
        public static string Config_DefaultColorDescription
        {
            get
            {
                return ResourceManager.GetString("Config_DefaultColorDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_DefaultColorName
        /// </summary>
        public static string Config_DefaultColorName
        {
            get
            {
                return ResourceManager.GetString("Config_DefaultColorName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_DisplayLinesOnSecondarySessionsDescription
        /// </summary>
        public static string Config_DisplayLinesOnSecondarySessionsDescription
        {
            get
            {
                return ResourceManager.GetString("Config_DisplayLinesOnSecondarySessionsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_DisplayLinesOnSecondarySessionsName
        /// </summary>
        public static string Config_DisplayLinesOnSecondarySessionsName
        {
            get
            {
                return ResourceManager.GetString("Config_DisplayLinesOnSecondarySessionsName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_DisplayPointsOnSecondarySessionsDescription
        /// </summary>
        public static string Config_DisplayPointsOnSecondarySessionsDescription
        {
            get
            {
                return ResourceManager.GetString("Config_DisplayPointsOnSecondarySessionsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_DisplayPointsOnSecondarySessionsName
        /// </summary>
        public static string Config_DisplayPointsOnSecondarySessionsName
        {
            get
            {
                return ResourceManager.GetString("Config_DisplayPointsOnSecondarySessionsName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleEnableDescription
        /// </summary>
        public static string Config_GlobalHScaleEnableDescription
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleEnableDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleEnableName
        /// </summary>
        public static string Config_GlobalHScaleEnableName
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleEnableName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleMaxDescription
        /// </summary>
        public static string Config_GlobalHScaleMaxDescription
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleMaxDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleMaxName
        /// </summary>
        public static string Config_GlobalHScaleMaxName
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleMaxName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleMinDescription
        /// </summary>
        public static string Config_GlobalHScaleMinDescription
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleMinDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleMinName
        /// </summary>
        public static string Config_GlobalHScaleMinName
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleMinName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleTimeMaxDescription
        /// </summary>
        public static string Config_GlobalHScaleTimeMaxDescription
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleTimeMaxDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleTimeMaxName
        /// </summary>
        public static string Config_GlobalHScaleTimeMaxName
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleTimeMaxName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleTimeMinDescription
        /// </summary>
        public static string Config_GlobalHScaleTimeMinDescription
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleTimeMinDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_GlobalHScaleTimeMinName
        /// </summary>
        public static string Config_GlobalHScaleTimeMinName
        {
            get
            {
                return ResourceManager.GetString("Config_GlobalHScaleTimeMinName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_IgnoreRunsDescription
        /// </summary>
        public static string Config_IgnoreRunsDescription
        {
            get
            {
                return ResourceManager.GetString("Config_IgnoreRunsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_IgnoreRunsName
        /// </summary>
        public static string Config_IgnoreRunsName
        {
            get
            {
                return ResourceManager.GetString("Config_IgnoreRunsName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_IsNightColorModeDescription
        /// </summary>
        public static string Config_IsNightColorModeDescription
        {
            get
            {
                return ResourceManager.GetString("Config_IsNightColorModeDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_IsNightColorModeName
        /// </summary>
        public static string Config_IsNightColorModeName
        {
            get
            {
                return ResourceManager.GetString("Config_IsNightColorModeName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_LanguageDescription
        /// </summary>
        public static string Config_LanguageDescription
        {
            get
            {
                return ResourceManager.GetString("Config_LanguageDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_LanguageName
        /// </summary>
        public static string Config_LanguageName
        {
            get
            {
                return ResourceManager.GetString("Config_LanguageName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_MoveMeanColorDescription
        /// </summary>
        public static string Config_MoveMeanColorDescription
        {
            get
            {
                return ResourceManager.GetString("Config_MoveMeanColorDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_MoveMeanColorName
        /// </summary>
        public static string Config_MoveMeanColorName
        {
            get
            {
                return ResourceManager.GetString("Config_MoveMeanColorName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ProjectTypeDescription
        /// </summary>
        public static string Config_ProjectTypeDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ProjectTypeDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ProjectTypeName
        /// </summary>
        public static string Config_ProjectTypeName
        {
            get
            {
                return ResourceManager.GetString("Config_ProjectTypeName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ShowGraphLegendsDescription
        /// </summary>
        public static string Config_ShowGraphLegendsDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ShowGraphLegendsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ShowGraphLegendsName
        /// </summary>
        public static string Config_ShowGraphLegendsName
        {
            get
            {
                return ResourceManager.GetString("Config_ShowGraphLegendsName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ShowNotProcessedPointsDescription
        /// </summary>
        public static string Config_ShowNotProcessedPointsDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ShowNotProcessedPointsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ShowNotProcessedPointsName
        /// </summary>
        public static string Config_ShowNotProcessedPointsName
        {
            get
            {
                return ResourceManager.GetString("Config_ShowNotProcessedPointsName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ShowRunsDescription
        /// </summary>
        public static string Config_ShowRunsDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ShowRunsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ShowRunsName
        /// </summary>
        public static string Config_ShowRunsName
        {
            get
            {
                return ResourceManager.GetString("Config_ShowRunsName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ShowTagsDescription
        /// </summary>
        public static string Config_ShowTagsDescription
        {
            get
            {
                return ResourceManager.GetString("Config_ShowTagsDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_ShowTagsName
        /// </summary>
        public static string Config_ShowTagsName
        {
            get
            {
                return ResourceManager.GetString("Config_ShowTagsName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_TimeOfTheDayAxisDescription
        /// </summary>
        public static string Config_TimeOfTheDayAxisDescription
        {
            get
            {
                return ResourceManager.GetString("Config_TimeOfTheDayAxisDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_TimeOfTheDayAxisName
        /// </summary>
        public static string Config_TimeOfTheDayAxisName
        {
            get
            {
                return ResourceManager.GetString("Config_TimeOfTheDayAxisName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_UseAllSessionsForDefaultScaleDescription
        /// </summary>
        public static string Config_UseAllSessionsForDefaultScaleDescription
        {
            get
            {
                return ResourceManager.GetString("Config_UseAllSessionsForDefaultScaleDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_UseAllSessionsForDefaultScaleName
        /// </summary>
        public static string Config_UseAllSessionsForDefaultScaleName
        {
            get
            {
                return ResourceManager.GetString("Config_UseAllSessionsForDefaultScaleName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_WarningColorDescription
        /// </summary>
        public static string Config_WarningColorDescription
        {
            get
            {
                return ResourceManager.GetString("Config_WarningColorDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_WarningColorName
        /// </summary>
        public static string Config_WarningColorName
        {
            get
            {
                return ResourceManager.GetString("Config_WarningColorName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_WarningPopupEnabledDescription
        /// </summary>
        public static string Config_WarningPopupEnabledDescription
        {
            get
            {
                return ResourceManager.GetString("Config_WarningPopupEnabledDescription", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the Config_WarningPopupEnabledName
        /// </summary>
        public static string Config_WarningPopupEnabledName
        {
            get
            {
                return ResourceManager.GetString("Config_WarningPopupEnabledName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the AlarmsFileName
        /// </summary>
        public static string AlarmsFileName
        {
            get
            {
                return ResourceManager.GetString("AlarmsFileName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the ErrorCreateProject
        /// </summary>
        public static string ErrorCreateProject
        {
            get
            {
                return ResourceManager.GetString("ErrorCreateProject", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the ErrorCreateProjectReason
        /// </summary>
        public static string ErrorCreateProjectReason
        {
            get
            {
                return ResourceManager.GetString("ErrorCreateProjectReason", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the ErrorOpenMvopByInfo
        /// </summary>
        public static string ErrorOpenMvopByInfo
        {
            get
            {
                return ResourceManager.GetString("ErrorOpenMvopByInfo", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the ErrorOpenMvopByInfoReadOnly
        /// </summary>
        public static string ErrorOpenMvopByInfoReadOnly
        {
            get
            {
                return ResourceManager.GetString("ErrorOpenMvopByInfoReadOnly", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the ExtensionProject
        /// </summary>
        public static string ExtensionProject
        {
            get
            {
                return ResourceManager.GetString("ExtensionProject", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the FeedBackLoaded
        /// </summary>
        public static string FeedBackLoaded
        {
            get
            {
                return ResourceManager.GetString("FeedBackLoaded", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the FileZonesCfg
        /// </summary>
        public static string FileZonesCfg
        {
            get
            {
                return ResourceManager.GetString("FileZonesCfg", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the FilterFileName
        /// </summary>
        public static string FilterFileName
        {
            get
            {
                return ResourceManager.GetString("FilterFileName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the MainSessionFileName
        /// </summary>
        public static string MainSessionFileName
        {
            get
            {
                return ResourceManager.GetString("MainSessionFileName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the PrintPresetsFileName
        /// </summary>
        public static string PrintPresetsFileName
        {
            get
            {
                return ResourceManager.GetString("PrintPresetsFileName", resourceCulture);
            }
        }

        /// <summary>
        /// Gets the ShareFileName
        /// </summary>
        public static string ShareFileName
        {
            get
            {
                return ResourceManager.GetString("ShareFileName", resourceCulture);
            }
        }
    }
}
