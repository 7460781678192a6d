/*
 * Names a channel and the values that cause telemetry data to be ignored, with attributes that
 * describe both properties to a property grid. IgnoreValues is edited with the standard string
 * collection editor, and ToString shows the channel name in pickers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace LapMonitor.ObjectData;

    public class IgnoreChannelConfig:ICloneable
    {
        public IgnoreChannelConfig()
        {
            // Starts with an empty list, so the collection editor and callers get a list rather
            // than null.
            IgnoreValues = new List<string>();
        }

        [Category("Telemetry Filter")]
        [Description("Datasource name used to filter the laps.")]
        [DisplayName("Datasource name used to filter the laps.")]
        [Browsable(true)]
        public string ChannelName { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Telemetry Filter")]
        [Description("List of possible values expected to find for the datasource used to ignore data from the telemetry. If empty the lap will be ignored if the associated datasource is empty.")]
        [DisplayName("Value expected to ignore the line")]
        [Browsable(true)]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, " +
            " System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public List<string> IgnoreValues { get; set; }

        /// <summary>
        /// Permet le bon affichage dans le tagname picker
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ChannelName;
        }

        public object Clone()
        {
            // Copies IgnoreValues into a new list, so adding to or removing from the clone's list
            // leaves the original untouched; a null list stays null.
            return new IgnoreChannelConfig
                       {
                           ChannelName = ChannelName,
                           IgnoreValues = IgnoreValues != null ? new List<string>(IgnoreValues) : null
                       };
        }
    }
