/*
 * A serializable reference to one graph in a layout, with a selection flag; every member is a
 * plain field behind a property.
 */
using System;
using Atom.Core;


namespace LapMonitor.ObjectData;


    [Serializable]
    public class GraphItem:ICloneable
    {
        private Guid _layoutId;
        private string _graphId;
        private string _graphName;
        private bool _isSelected;

        public Guid LayoutId
        {
            get { return _layoutId; }
            set { _layoutId = value; }
        }

        public string GraphId
        {
            get { return _graphId; }
            set { _graphId = value; }
        }

        public string GraphName
        {
            get { return _graphName; }
            set { _graphName = value; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        /// <summary>
        /// Copies the four fields into a new instance; they are a Guid, two strings and a bool, so
        /// the copy shares no mutable state with the original.
        /// </summary>
        public object Clone()
        {
            GraphItem item = new GraphItem
                                 {
                                     _layoutId = _layoutId, 
                                     _graphId = _graphId,
                                     _graphName = _graphName, 
                                     _isSelected = _isSelected
                                 };

            return item;
        }
    }
