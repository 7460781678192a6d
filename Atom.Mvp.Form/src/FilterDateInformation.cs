/*
 * Serializable, cloneable pair of a date and a FilterDateCondition that a date filter is built
 * from.
 */
using System;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Binary serialization writes both private fields, so renaming them changes the serialized
    /// form.
    /// </summary>
    [Serializable]
    public class FilterDateInformation : ICloneable
    {
        DateTime _filterDate;
        FilterDateCondition _filterDateCondition;
        public FilterDateInformation()
        {
        }

        public DateTime FilterDate
        {
            get
            {
                return _filterDate;
            }

            set
            {
                _filterDate = value;
            }
        }
        public FilterDateCondition FilterDateCondition
        {
            get
            {
                return _filterDateCondition;
            }

            set
            {
                _filterDateCondition = value;
            }
        }

        /// <summary>
        /// Builds the copy through the property setters; DateTime is a value type, so later changes
        /// to one date never affect the other.
        /// </summary>
        public object Clone()
        {
            return new FilterDateInformation
            {
                FilterDate = FilterDate,
                FilterDateCondition = this.FilterDateCondition
            };
        }
    }
}
