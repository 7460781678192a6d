/*
 * Exports objects of one type to a semicolon-separated text file, using reflection to choose and
 * order the columns. GetListExportableProperties keeps each public property that carries a
 * BrowsableAttribute set to true. It reads each kept property's PropertyOrder and DisplayName
 * attributes and sorts the result by order through CompareTo. Write then emits a header of display
 * names, followed by one line per object with each column's value read by property name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Atom.Core;
using PropertyOrder = Atom.Core.Editors.PropertyOrderAttribute;

namespace LapMonitor.ObjectData;


    public class ExportPropertyInformation : IComparable
    {
        private readonly int _propertyOrder;
        private readonly string _propertyName;
        private readonly string _displayName;

        public ExportPropertyInformation(int order, string propertyName, string displayName)
        {
            _propertyOrder = order;
            _propertyName = propertyName;
            _displayName = displayName;
        }

        public int Order
        {
            get { return _propertyOrder; }
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        public string DisplayName
        {
            // Falls back to the property name when no DisplayNameAttribute was found or its text
            // was empty.
            get { return string.IsNullOrEmpty(_displayName) ? _propertyName : _displayName; }
        }

        public static List<ExportPropertyInformation> GetListExportableProperties(Type t)
        {
            List<ExportPropertyInformation> properties = new List<ExportPropertyInformation>();

            foreach (PropertyInfo pInfo in t.GetProperties())
            {
                object[] oArray = pInfo.GetCustomAttributes(typeof (BrowsableAttribute), true);
                // Properties with no BrowsableAttribute at all are skipped, not treated as
                // browsable.
                if (oArray.Length > 0)
                {
                    BrowsableAttribute browsable = oArray[0] as BrowsableAttribute;
                    if (browsable != null && browsable.Browsable)
                    {
                        // Order defaults to 0, so properties without PropertyOrder sort before any
                        // with a positive order.
                        int order = 0;
                        string propertyName = pInfo.Name;
                        string displayName = string.Empty;
                        oArray = pInfo.GetCustomAttributes(typeof (PropertyOrder), true);
                        if (oArray.Length > 0)
                        {
                            PropertyOrder att = oArray[0] as PropertyOrder;
                            if (att != null)
                            {
                                order = att.Order;
                            }
                        }

                        oArray = pInfo.GetCustomAttributes(typeof (DisplayNameAttribute), true);
                        if (oArray.Length > 0)
                        {
                            DisplayNameAttribute att = oArray[0] as DisplayNameAttribute;
                            if (att != null)
                            {
                                displayName = att.DisplayName;
                            }
                        }

                        properties.Add(new ExportPropertyInformation(order, propertyName, displayName));
                    }
                }
            }

            // List.Sort is not stable, so properties sharing an order value have no fixed relative
            // position.
            properties.Sort();

            return properties;
        }


        public static void Write(Type typeOfObject, List<object> listOfObject, string filePath)
        {
            List<ExportPropertyInformation> listOfPropertyInformations = GetListExportableProperties(typeOfObject);
            StreamWriter writer = null;
            try
            {
                // The false flag overwrites any existing file at filePath.
                writer = new StreamWriter(filePath, false);

                string lineText = string.Empty;
                foreach (ExportPropertyInformation propInfo in listOfPropertyInformations)
                {
                    // Every cell, including the last, is followed by ';'; e.g. display names Speed
                    // and Lap give the header 'Speed;Lap;'.
                    lineText += propInfo.DisplayName + ";";
                }
                writer.WriteLine(lineText);
                
                foreach (object o in listOfObject)
                {
                    lineText = string.Empty;
                    foreach (ExportPropertyInformation propInfo in listOfPropertyInformations)
                    {
                        object obj = ReflexionTools.GetPropertyValue(o, propInfo.PropertyName);
                        // A null property value becomes an empty cell, so every line keeps the
                        // same number of columns.
                        string value = obj != null ? obj.ToString() : string.Empty;
                        lineText += value + ";";
                    }
                    writer.WriteLine(lineText);
                }
            }
            catch (Exception)
            {
                // Ne pas gérer l'erreur
                throw;
            }
            finally
            {
                // The writer is closed on both success and failure; exceptions still reach the
                // caller through the rethrow.
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        public int CompareTo(object obj)
        {
            ExportPropertyInformation other = obj as ExportPropertyInformation;
            if (other != null)
            {
                return _propertyOrder.CompareTo(other._propertyOrder);
            }

            // Any argument that is not an ExportPropertyInformation, null included, makes this
            // instance compare as smaller.
            return -1;
        }
    }
