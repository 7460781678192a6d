/*
 * Holds the saved state of a filter list control: selected and not-selected value lists, a free
 * text, a date condition, a last-N count, an unused-only switch and four inclusion flags.
 * HasFilterOn reports whether any setting differs from its neutral value. Clone copies the state
 * into a new instance. Equals and GetHashCode read the same fields, so instances that compare
 * equal also hash alike.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Atom.Core;
using Atom.Core.Persistence;

namespace Atom.Mvp.Form
{
    public class FilterListControlPersistenceData : AtomPersistenceData
    {
        #region Member Fields

        private List<String> filterList;
        private List<String> filterNotSelectList;
        /// <summary>
        /// The four inclusion flags start true; setting one to false filters that category out, and
        /// HasFilterOn then reports an active filter.
        /// </summary>
        private bool filterAssemblyObsolete = true;
        private bool filterGrpRev = true;
        private bool filterPartialAssembly = true;
        private bool filterDraftAssembly = true;
        private string filterText;
        private FilterDateInformation filterDate;
        private bool filterOnlyUnusedGrpRev;
        /// <summary>
        /// Zero means no limit; HasFilterOn treats any positive value as an active filter.
        /// </summary>
        private int filterLastN;

        #endregion

        #region Properties

        public List<String> FilterList { get => filterList; set => filterList = value; }
        public List<String> FilterNotSelectList
        {
            get { return filterNotSelectList; }
            set { filterNotSelectList = value; }
        }

        public bool FilterAssemblyObsolete { get => filterAssemblyObsolete; set => filterAssemblyObsolete = value; }
        public bool FilterGrpRev { get => filterGrpRev; set => filterGrpRev = value; }
        public bool FilterPartialAssembly { get => filterPartialAssembly; set => filterPartialAssembly = value; }
        public bool FilterDraftAssembly { get => filterDraftAssembly; set => filterDraftAssembly = value; }
        public bool FilterOnlyUnusedGrpRev
        {
            get => filterOnlyUnusedGrpRev;
            set => filterOnlyUnusedGrpRev = value;
        }

        public FilterDateInformation FilterDate { get => filterDate; set => filterDate = value; }

        public string FilterText
        {
            get => filterText;
            set => filterText = value;
        }

        public int FilterLastN
        {
            get => filterLastN;
            set => filterLastN = value;
        }

        public bool HasFilterOn
        {
            get
            {
                // filterList is not checked here, so selected items alone never make this true;
                // only not-selected items count. For example, a default instance with FilterLastN
                // set to 5 returns true, while one with only FilterList filled returns false.
                return
                    !string.IsNullOrEmpty(filterText) ||
                    (filterDate != null && filterDate.FilterDateCondition != FilterDateCondition.None) ||
                    !EnumerableTools.IsNullOrEmpty<string>(this.filterNotSelectList) ||
                    !this.FilterAssemblyObsolete ||
                    !this.FilterGrpRev ||
                    !this.FilterPartialAssembly ||
                    !this.FilterDraftAssembly ||
                    FilterOnlyUnusedGrpRev ||
                    filterLastN > 0;
            }
        }

        #endregion

        public override object Clone()
        {
            FilterListControlPersistenceData clone = new FilterListControlPersistenceData();
            clone.filterText = this.filterText;

            if (this.filterList != null)
            {
                // A new list is built so that adding to or removing from the clone's list leaves
                // the source untouched; a null source list leaves the clone's field null.
                clone.filterList = new List<String>(this.filterList);
            }
            if (this.filterNotSelectList != null)
            {
                clone.filterNotSelectList = new List<string>(this.filterNotSelectList);
            }

            // A null date stays null through the null-conditional call; otherwise the cast
            // requires the date's Clone to return a FilterDateInformation.
            clone.filterDate = (FilterDateInformation)this.filterDate?.Clone();
            clone.filterAssemblyObsolete = filterAssemblyObsolete;
            clone.filterGrpRev = filterGrpRev;
            clone.filterPartialAssembly = filterPartialAssembly;
            clone.filterDraftAssembly = filterDraftAssembly;
            clone.filterOnlyUnusedGrpRev = filterOnlyUnusedGrpRev;
            clone.filterLastN = filterLastN;

            return clone;
        }

        public override bool Equals(object obj)
        {
            var compareTo = obj as FilterListControlPersistenceData;
            if (compareTo != null)
            {
                // A null list is compared as an empty sequence, so a null list equals an empty
                // one. SequenceEqual is order-sensitive, so ["a","b"] does not equal ["b","a"].
                // The date is compared by its FilterDate and FilterDateCondition values rather
                // than by reference.
                return 
                    (compareTo.filterText == this.filterText
                    && (compareTo.filterList ?? Enumerable.Empty<string>()).SequenceEqual((this.filterList ?? new List<string>())) 
                    && (compareTo.filterNotSelectList ?? Enumerable.Empty<string>()).SequenceEqual((this.filterNotSelectList ?? new List<string>())))
                    && compareTo.filterAssemblyObsolete == filterAssemblyObsolete
                    && compareTo.filterGrpRev == filterGrpRev
                    && compareTo.filterPartialAssembly == filterPartialAssembly
                    && compareTo.filterDraftAssembly == filterDraftAssembly
                    && compareTo.filterOnlyUnusedGrpRev == filterOnlyUnusedGrpRev
                    && compareTo.filterLastN == filterLastN
                    && compareTo.filterDate?.FilterDate == filterDate?.FilterDate
                    && compareTo.filterDate?.FilterDateCondition == filterDate?.FilterDateCondition;
            }
            else
            {
                // Any other type, including null, falls back to the base class's equality.
                return base.Equals(obj);
            }
        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            // Both lists are added item by item in order, with null treated as empty, which
            // matches how Equals treats a null list as equal to an empty one.
            foreach (var item in filterList ?? Enumerable.Empty<string>())
            {
                hash.Add(item);
            }
            foreach (var item in filterNotSelectList ?? Enumerable.Empty<string>())
            {
                hash.Add(item);
            }
            hash.Add(filterText);
            // The date contributes its two compared values, not its reference, so equal dates held
            // in separate objects give the same hash.
            hash.Add(filterDate?.FilterDate);
            hash.Add(filterDate?.FilterDateCondition);
            hash.Add(filterAssemblyObsolete);
            hash.Add(filterGrpRev);
            hash.Add(filterPartialAssembly);
            hash.Add(filterDraftAssembly);
            hash.Add(filterOnlyUnusedGrpRev);
            hash.Add(filterLastN);
            return hash.ToHashCode();
        }
    }
}
