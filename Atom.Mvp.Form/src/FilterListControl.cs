/*
 * Filters an in-memory collection against the settings in a FilterListControlPersistenceData
 * object and fills one or more WinForms or DevExpress controls with the result, keeping each
 * control's previous selection when it is still in the filtered data. The data comes in through
 * DataSource and the settings through FilterPersistenceData; setting either one runs ApplyFilter.
 * ApplyFilter chains text, date, flag, last-N and list-selection filters, then fills each control
 * on its form's UI thread. Item values are read only through the accessor delegates given to the
 * constructor overloads, and each overload turns on the matching Show* flag, so a flag or last-N
 * filter runs only when its accessor was given. Clicking the associated filter button opens a
 * modal FilterListControlForm that edits the same settings object. ResetFilter restores the
 * unfiltered data and clears those settings, and Dispose detaches the button handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Atom.Core;
using DevExpress.XtraBars;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Filters the data source of a list of controls, using the filter settings edited in a dialog opened by the associated filter button.
    /// </summary>
    public class FilterListControl<T, TK, TC> : IDisposable
        where T : class
        where TK : struct
        where TC : Component
    {
        // Define functions, i.e. expressions to obtain values inside objects
        // e.g.: model => model.CreationTime; returns the creation time of the model object
        private readonly Func<T, DateTime> dateSearchPropertyName;          // Property name of the date serach (date)
        /// <summary>
        /// Used by the text filter, the list-selection filter, the blank-label check and the image
        /// combo captions; every constructor overload requires it.
        /// </summary>
        private readonly Func<T, string> displayNameProperty;               // Property name of the display name of the filtered datasource
        /// <summary>
        /// Null unless an overload that takes it was used; ApplyFilter calls it only when
        /// showAssemblyObsolete is true, and the same overloads set that flag.
        /// </summary>
        private readonly Func<T, bool> obsoleteProperty;                    // Property name of the isObsolete datasource
        /// <summary>
        /// Like the obsolete accessor, this is called only when its matching show flag was set by
        /// the overload that supplied it.
        /// </summary>
        private readonly Func<T, bool> grpRevProperty;                      // Property name of the isInGrpRev datasource
        private readonly Func<T, bool> partialAssemblyProperty;             // Property name of the IsPartialAssemblyProperty datasource
        private readonly Func<T, bool> draftAssemblyProperty;               // Property name of the IsDraftAssemblyProperty datasource
        /// <summary>
        /// Keys identify items when a selection is restored. A key equal to default(TK) marks an
        /// item with no key: image combos give it an empty caption, and last-N ranking leaves it
        /// out.
        /// </summary>
        private readonly Func<T, TK> keyNameProperty;                       // Property name of the key of the datasource
        private readonly Func<T, bool> unusedGrpRevProperty;                // Property name of the IsUnusedGrpRevProperty datasource
        /// <summary>
        /// Optional; when it is null, the text filter matches on display names only.
        /// </summary>
        private readonly Func<T, string> extraTagsProperty;                 // Property name of the ExtraTags datasource (tags)
        /// <summary>
        /// Only the widest overload sets it. SetNonGenericDataSource calls it for image combo
        /// items, so it must be set when a RepositoryItemImageComboBox is among the controls and no
        /// SetDataSource callback is assigned.
        /// </summary>
        private readonly Func<T, int> imageProperty;                        // Property name of the Image property for the image index of the item

        /// <summary>
        /// Its InvokeRequired value decides whether ApplyFilter moves control updates onto the UI
        /// thread.
        /// </summary>
        private readonly Control sourceForm;                                // Source form (that opens this filter dialog)
        /// <summary>
        /// Unique per instance, because a new GUID is appended to a string-table prefix. It is the
        /// key passed to ScopeManager around control updates.
        /// </summary>
        private readonly string guiScopeId;                                 // Scope ID
        /// <summary>
        /// Every control in this list receives the same filtered result. Dispose sets it to null,
        /// so later ApplyFilter calls skip filtering.
        /// </summary>
        private List<TC> listControl;                                       // The controls whose data source is filtered
        private FilterButton filterButton;                                  // The associated button
        /// <summary>
        /// These flags are set to true only by the constructor overloads that supply the matching
        /// accessor. ApplyFilter checks them before calling an accessor, so a flag or last-N filter
        /// whose accessor was not given never runs.
        /// </summary>
        private bool showDateSearch;                                        // Status flag for date searches
        private bool showAssemblyObsolete;                                  // Status flag for obsolete assemblies
        private bool showGrpRev;                                            // Status flag for grouprevs
        private bool showPartialAssembly;                                   // Status flag for partial assemblies
        private bool showDraftAssembly;                                     // Status flag for draft assemblies
        private bool showOnlyUnusedGrpRev;                                  // Status flag for unusedgrouprevs
        /// <summary>
        /// Starts null. Until it is assigned, through FilterPersistenceData or by ShowDialog,
        /// ApplyFilter only refreshes the button.
        /// </summary>
        private FilterListControlPersistenceData persistenceData;           // Persistent status data

        /// <summary>
        /// Kept unfiltered. Each ApplyFilter starts again from it, so filters never build up across
        /// calls.
        /// </summary>
        private IEnumerable<T>? dataSource;                                  // Source data for the control
        /// <summary>
        /// Only decides which icon the filter button shows.
        /// </summary>
        private bool globalFilter;                                          // Whether the global filters are enabled
        /// <summary>
        /// Backing delegate of FilterChanged, updated by the compare-and-swap loops in the event
        /// accessors.
        /// </summary>
        private EventHandler filterChangedEventHandler;                     // Event handler for applying filters
        /// <summary>
        /// When assigned, it replaces all per-control filling in SetNonGenericDataSource and is
        /// called once per control in listControl.
        /// </summary>
        private Action<IEnumerable<T>> setDataSource;                       // Callback for setting the datasource, arguments are the data.
        private object? tag;                                                // Tag

        /// <summary>
        /// Constructor for FilterListControl
        /// </summary>
        public FilterListControl(
            Control sourceForm,
            List<TC> listControl,
            FilterButton filterButton,
            Func<T, string> displayNameProperty,
            Func<T, TK> keyNameProperty)
        {
            // Generate scope ID
            this.guiScopeId = StringTable.Get(484210052) + Guid.NewGuid();

            // Assign control properties
            this.sourceForm = sourceForm;
            // The list is held by reference, so controls the caller adds to it later are included
            // in the next ApplyFilter.
            this.listControl = listControl;
            this.filterButton = filterButton;

            // Set callback for the button's click
            this.filterButton.ItemClick += this.FilterButton_ItemClick;

            // Store property accessors
            this.displayNameProperty = displayNameProperty;
            // Only the display name and key are stored here, and every Show* flag stays false, so
            // the flag and last-N filters are skipped for an instance built this way.
            this.keyNameProperty = keyNameProperty;
        }

        /// <summary>
        /// Adds the date accessor and turns on ShowDateSearch, which the last-N filter needs.
        /// </summary>
        public FilterListControl(
            // Control parameters (set directly)
            Control sourceForm,
            List<TC> listControl,
            FilterButton filterButton,
            // Property accessors
            Func<T, string> displayNameProperty,
            Func<T, TK> keyNameProperty,
            Func<T, DateTime> dateSearchPropertyName
        )
            : this(
                sourceForm,
                listControl,
                filterButton,
                displayNameProperty,
                keyNameProperty)
        {
            // Store date propery
            this.dateSearchPropertyName = dateSearchPropertyName;

            // Set status flags
            this.showDateSearch = true;
        }

        /// <summary>
        /// Adds obsolete filtering on top of the date overload.
        /// </summary>
        public FilterListControl(
            // Control parameters (set directly)
            Control sourceForm,
            List<TC> listControl,
            FilterButton filterButton,
            // Property accessors
            Func<T, string> displayNameProperty,
            Func<T, TK> keyNameProperty,
            Func<T, DateTime> dateSearchPropertyName,
            Func<T, bool> obsoleteProperty
        )
            : this(
                sourceForm,
                listControl,
                filterButton,
                displayNameProperty,
                keyNameProperty,
                dateSearchPropertyName)
        {
            this.obsoleteProperty = obsoleteProperty;
            this.showAssemblyObsolete = true;
        }

        /// <summary>
        /// Adds the group-revision, partial and draft accessors, which turns on their three
        /// exclusion filters.
        /// </summary>
        public FilterListControl(
            // Control parameters (set directly)
            Control sourceForm,
            List<TC> listControl,
            FilterButton filterButton,
            // Property accessors
            Func<T, string> displayNameProperty,
            Func<T, TK> keyNameProperty,
            Func<T, DateTime> dateSearchPropertyName,
            Func<T, bool> obsoleteProperty,
            Func<T, bool> grpRevProperty,
            Func<T, bool> partialAssemblyProperty,
            Func<T, bool> draftAssemblyProperty
        )
            : this(
                sourceForm,
                listControl,
                filterButton,
                displayNameProperty,
                keyNameProperty,
                dateSearchPropertyName,
                obsoleteProperty)
        {
            // Store accessors
            this.grpRevProperty = grpRevProperty;
            this.partialAssemblyProperty = partialAssemblyProperty;
            this.draftAssemblyProperty = draftAssemblyProperty;
            
            // Set status flags
            showGrpRev = true;
            showPartialAssembly = true;
            showDraftAssembly = true;
        }

        /// <summary>
        /// Adds the accessor used when FilterOnlyUnusedGrpRev is on.
        /// </summary>
        public FilterListControl(
            // Control parameters (set directly)
            Control sourceForm,
            List<TC> listControl,
            FilterButton filterButton,
            // Property accessors
            Func<T, string> displayNameProperty,
            Func<T, TK> keyNameProperty,
            Func<T, DateTime> dateSearchPropertyName,
            Func<T, bool> obsoleteProperty,
            Func<T, bool> grpRevProperty,
            Func<T, bool> partialAssemblyProperty,
            Func<T, bool> draftAssemblyProperty,
            Func<T, bool> unusedGrpRevProperty
        )
            : this(
                sourceForm,
                listControl,
                filterButton,
                displayNameProperty,
                keyNameProperty,
                dateSearchPropertyName,
                obsoleteProperty,
                grpRevProperty,
                partialAssemblyProperty,
                draftAssemblyProperty)
        {
            // Store accessors and status flags
            this.unusedGrpRevProperty = unusedGrpRevProperty;
            showOnlyUnusedGrpRev = true;
        }

        /// <summary>
        /// Widest overload. It adds the image index and extra tags accessors but sets no further
        /// flag. Its parameter order puts imageProperty before the date accessor, unlike the order
        /// passed down the chain.
        /// </summary>
        public FilterListControl(
            // Control parameters (set directly)
            Control sourceForm,
            List<TC> listControl,
            FilterButton filterButton,
            // Property accessors
            Func<T, string> displayNameProperty,
            Func<T, TK> keyNameProperty,
            Func<T, int> imageProperty,
            Func<T, DateTime> dateSearchPropertyName,
            Func<T, bool> obsoleteProperty,
            Func<T, bool> grpRevProperty,
            Func<T, bool> partialAssemblyProperty,
            Func<T, bool> draftAssemblyProperty,
            Func<T, bool> unusedGrpRevProperty,
            Func<T, string> extraTagsProperty
        )
            : this(
                sourceForm,
                listControl,
                filterButton,
                displayNameProperty,
                keyNameProperty,
                dateSearchPropertyName,
                obsoleteProperty,
                grpRevProperty,
                partialAssemblyProperty,
                draftAssemblyProperty,
                unusedGrpRevProperty
            )
        {
            // Store accessors
            this.extraTagsProperty = extraTagsProperty;
            this.imageProperty = imageProperty;
        }

        // Create event handler for applying filters
        public event EventHandler FilterChanged
        {
            // Reads the current delegate, combines the new handler into it and publishes the
            // result with CompareExchange. If another thread changed the field in between, the
            // returned value differs from the one read, and the loop retries with it, so no
            // subscription is lost.
            add
            {
                EventHandler eventHandler = this.filterChangedEventHandler;
                EventHandler chosenHandler;

                do
                {
                    chosenHandler = eventHandler;
                    EventHandler newHandler = (EventHandler) Delegate.Combine(chosenHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref this.filterChangedEventHandler, newHandler, chosenHandler);
                } while (eventHandler != chosenHandler);
            }

            // Same retry loop as add, using Delegate.Remove; removing a handler that was never
            // added leaves the delegate unchanged.
            remove
            {
                EventHandler eventHandler = this.filterChangedEventHandler;
                EventHandler chosenHandler;

                do
                {
                    chosenHandler = eventHandler;
                    EventHandler newHandler = (EventHandler) Delegate.Remove(chosenHandler, value);
                    eventHandler = Interlocked.CompareExchange(ref this.filterChangedEventHandler, newHandler, chosenHandler);
                } while (eventHandler != chosenHandler);
            }
        }

        /// <summary>
        /// default(TK) acts as the no-key marker, for example 0 when TK is int.
        /// SetNonGenericDataSource and FilterLastNRevisions compare item keys against it.
        /// </summary>
        public TK GetDefaultKeyValue
        {
            get
            {
                return default(TK);
            }
        }

        /// <summary>
        /// Source data for the filter control
        /// </summary>
        public IEnumerable<T>? DataSource
        {
            get { return this.dataSource; }
            // Assigning the data reapplies the current filters at once. Assigning null makes
            // ApplyFilter only refresh the button and leaves the controls' contents as they were.
            set
            {
                this.dataSource = value;
                this.ApplyFilter();
            }
        }

        /// <summary>
        /// The GuiScopeId associated with this FilterListControl
        /// </summary>
        public string GuiScopeId
        {
            get { return this.guiScopeId; }
        }

        /// <summary>
        /// The Show* getters are read-only because the flags are fixed by the constructor overload
        /// chosen.
        /// </summary>
        public bool ShowDateSearch
        {
            get { return this.showDateSearch; }
        }

        public bool ShowAssemblyObsolete
        {
            get { return this.showAssemblyObsolete; }
        }

        public bool ShowGrpRev
        {
            get { return this.showGrpRev; }
        }

        public bool ShowPartialAssembly
        {
            get { return this.showPartialAssembly; }
        }

        public bool ShowDraftAssembly
        {
            get { return this.showDraftAssembly; }
        }

        public bool ShowOnlyUnusedGrpRev
        {
            get { return showOnlyUnusedGrpRev; }
        }

        /// <summary>
        /// Gets whether a filter is currently applied to this control.
        /// </summary>
        public bool HasFilterOn
        {
            // Reads persistenceData directly, so it throws when no settings object is assigned;
            // RefreshFilterButton checks for null before calling it.
            get { return persistenceData.HasFilterOn; }
        }

        public Func<T, DateTime> DateSearchPropertyName
        {
            get { return this.dateSearchPropertyName; }
        }

        public Func<T, string> DisplayNameProperty
        {
            get { return this.displayNameProperty; }
        }

        public Func<T, bool> ObsoleteProperty
        {
            get { return this.obsoleteProperty; }
        }

        public Func<T, bool> GrpRevProperty
        {
            get { return this.grpRevProperty; }
        }

        public Func<T, bool> PartialAssemblyProperty
        {
            get { return this.partialAssemblyProperty; }
        }

        public Func<T, bool> DraftAssemblyProperty
        {
            get { return this.draftAssemblyProperty; }
        }

        public Func<T, TK> KeyNameProperty
        {
            get { return this.keyNameProperty; }
        }

        public Func<T, bool> UnusedGrpRevProperty
        {
            get { return unusedGrpRevProperty; }
        }

        public Func<T, string> ExtraTagsProperty
        {
            get { return this.extraTagsProperty; }
        }

        public Func<T, int> ImageProperty
        {
            get { return this.imageProperty; }
        }

        /// <summary>
        /// When set, SetNonGenericDataSource hands every filtered list to this callback instead of
        /// assigning it to the control.
        /// </summary>
        public Action<IEnumerable<T>> SetDataSource
        {
            get { return this.setDataSource; }
            set { this.setDataSource = value; }
        }

        public FilterListControlPersistenceData FilterPersistenceData
        {
            get { return persistenceData; }
            // Replacing the settings reapplies them at once; ShowDialog relies on this to apply
            // the defaults of a newly created object.
            set
            {
                this.persistenceData = value;
                this.ApplyFilter();
            }
        }

        /// <summary>
        /// Gets whether the DataSource has an empty or null value.
        /// </summary>
        public bool HasEmptyLabel
        {
            // Returns false for a null or empty source; otherwise returns true when any item's
            // display name is null or empty. ApplyFilter uses it to keep such a blank entry
            // visible after filtering.
            get { return dataSource.IsNullOrEmpty() ? false : dataSource.Any(a => this.displayNameProperty(a) == null || this.displayNameProperty(a) == string.Empty); }
        }

        public object? Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public bool IsGlobalFiltersEnable
        {
            // Setter only. On a change it updates the button icon and raises FilterChanged but
            // does not rerun ApplyFilter; assigning the current value does nothing.
            set
            {
                if (globalFilter != value)
                {
                    globalFilter = value;
                    this.RefreshFilterButton();
                    OnFilterChanged();
                }
            }
        }

        public FilterButton AssociatedFilterButton
        {
            get { return this.filterButton; }
        }

        /// <summary>
        /// Drops the list and data references and detaches the click handler. The controls are not
        /// disposed here, and persistenceData keeps its settings.
        /// </summary>
        public void Dispose()
        {
            this.listControl = null;
            this.dataSource = null;
            this.filterButton.ItemClick -= this.FilterButton_ItemClick;
            this.filterButton = null;
        }

        /// <summary>
        /// Applies the current filter to the control
        /// </summary>
        public void ApplyFilter()
        {
            // Any exception raised while filtering or filling the controls is caught and
            // discarded, so the caller sees no error and the controls keep whatever was assigned
            // before it.
            try
            {
                // DoActionScope is held for the whole method and disposed when it returns.
                using var actionScope = new DoActionScope();

                // All three must be present, because without controls, data or settings there is
                // nothing to filter; otherwise only the button is refreshed.
                if (listControl != null && dataSource != null && persistenceData != null)
                {
                    // This local shadows the field. Every filter below builds a new list, so the
                    // field itself is never changed.
                    IEnumerable<T> dataSource = this.dataSource;
                    IList<T> newDataSource;

                    // Apply text filter
                    if (!string.IsNullOrWhiteSpace(persistenceData.FilterText))
                    {
                        // Matching uses the lower-cased display name, then the lower-cased extra
                        // tags, and an item passes if either matches. The Contains check drops
                        // duplicates, so [A, A, B] filtered by a text matching A gives [A].
                        List<T> filteredData = new List<T>();

                        // Filter using display values (fall back to extra tags if display values do not match)
                        foreach (T item in dataSource.Where(a =>
                                StringTools.IsMatch(displayNameProperty(a)?.ToLowerInvariant(), persistenceData.FilterText, true, false, false) ||
                                (extraTagsProperty != null ? StringTools.IsMatch(extraTagsProperty(a)?.ToLowerInvariant() ?? string.Empty, persistenceData.FilterText, true, false, false) : false
                                )))
                        {
                            if (!filteredData.Contains(item))
                            {
                                filteredData.Add(item);
                            }
                        }

                        newDataSource = filteredData;
                    }
                    else
                    {
                        newDataSource = new List<T>(dataSource);   // create a new list to prevent that original list being cleared the next time an item is added to newDataSource
                    }

                    // Filter by date
                    if (persistenceData.FilterDate != null)
                    {
                        // Item dates are cut to midnight with .Date before comparing, so Eq
                        // matches any time on the filter day, such as 14:30. A condition other
                        // than Eq, GtEq or LtEq leaves the list unchanged. Unlike the last-N
                        // filter, this block does not check showDateSearch.
                        if (persistenceData.FilterDate.FilterDateCondition == FilterDateCondition.Eq)
                        {
                            newDataSource = newDataSource.Where(a => dateSearchPropertyName(a).Date == persistenceData.FilterDate.FilterDate).ToList();
                        }
                        else if (persistenceData.FilterDate.FilterDateCondition == FilterDateCondition.GtEq)
                        {
                            newDataSource = newDataSource.Where(a => dateSearchPropertyName(a).Date >= persistenceData.FilterDate.FilterDate).ToList();
                        }
                        else if (persistenceData.FilterDate.FilterDateCondition == FilterDateCondition.LtEq)
                        {
                            newDataSource = newDataSource.Where(a => dateSearchPropertyName(a).Date <= persistenceData.FilterDate.FilterDate).ToList();
                        }
                    }

                    // Exclude obsoletes
                    if (showAssemblyObsolete && !persistenceData.FilterAssemblyObsolete)
                    {
                        // The saved Filter* flags mean include. When FilterAssemblyObsolete is
                        // false, items whose obsolete accessor returns true are removed. The next
                        // three filters follow the same pattern with their own flags.
                        newDataSource = newDataSource.Where(a => !obsoleteProperty(a)).ToList();
                    }

                    // Exclude GrpRevs
                    if (showGrpRev && !persistenceData.FilterGrpRev)
                    {
                        newDataSource = newDataSource.Where(a => !grpRevProperty(a)).ToList();
                    }

                    // Exclude partial assemblies
                    if (showPartialAssembly && !persistenceData.FilterPartialAssembly)
                    {
                        newDataSource = newDataSource.Where(a => !partialAssemblyProperty(a)).ToList();
                    }

                    // Exclude draft assemblies
                    if (showDraftAssembly && !persistenceData.FilterDraftAssembly)
                    {
                        newDataSource = newDataSource.Where(a => !draftAssemblyProperty(a)).ToList();
                    }

                    // Exclude GrpRevs that are not in use
                    if (showOnlyUnusedGrpRev && persistenceData.FilterOnlyUnusedGrpRev)
                    {
                        // This filter works the other way round from those above: when
                        // FilterOnlyUnusedGrpRev is true, only items the accessor reports as
                        // unused remain.
                        newDataSource = newDataSource.Where(a => unusedGrpRevProperty(a)).ToList();
                    }

                    // Last N revisons
                    if (showDateSearch && persistenceData.FilterLastN > 0)
                    {
                        // Runs after the flag filters, so the N latest are picked from what
                        // remains. With FilterLastN 2 and five remaining dated items, only the two
                        // newest stay.
                        newDataSource = this.FilterLastNRevisions(newDataSource);
                    }

                    // Filter via the control's listbox
                    if (persistenceData.FilterList != null)
                    {
                        // A non-empty FilterList keeps items whose display name exactly equals one
                        // of its entries. If nothing matches, the list is left as it was rather
                        // than emptied.
                        if (persistenceData.FilterList.Count > 0)
                        {
                            //Create a new list if the filters have been selected or deselected
                            List<T> resultList = new List<T>();

                            // Show elements selected in the list
                            foreach (string selectedString in persistenceData.FilterList)
                            {
                                // Entries are processed in FilterList order, so the result follows
                                // that order; selections [B, A] put B's items before A's.
                                IEnumerable<T> results = newDataSource.Where(a => this.displayNameProperty(a) == selectedString);

                                // add selected results to list (if not already listed)
                                if (!results.IsNullOrEmpty())
                                {
                                    foreach (T result in results)
                                    {
                                        if (!resultList.Contains(result))
                                        {
                                            resultList.Add(result);
                                        }
                                    }
                                }
                            }

                            //If the filter list contained something, use that, if not show everything still in the data source
                            newDataSource = !resultList.IsNullOrEmpty() ? resultList : newDataSource;
                        }

                        // Clear list if nothing is selected
                        else if (persistenceData.FilterNotSelectList.Count > 0)
                        {
                            // An empty FilterList together with a non-empty FilterNotSelectList
                            // empties the result. This in-place Clear is why newDataSource must be
                            // a separate list from the source.
                            newDataSource.Clear();
                        }
                    }

                    // Initialise methodinvokers to apply filters to dataSource
                    foreach (TC control in listControl)
                    {
                        // Store current value of control
                        object currentValue = this.GetNonGenericValue(control);

                        // Create function to populate control with filtered data
                        MethodInvoker methodInvoker = delegate()
                        {
                            // If the source has an item with a blank display name and filtering
                            // removed every such item, the first one is put back at index 0, so
                            // the control still offers an empty choice. newDataSource is shared by
                            // all controls, so this insert happens at most once, and later
                            // controls find the item already present.
                            if (this.HasEmptyLabel && !newDataSource.Any(a => string.IsNullOrEmpty(this.displayNameProperty(a))))
                            {
                                T item = this.dataSource.FirstOrDefault(a => string.IsNullOrEmpty(this.displayNameProperty(a)));

                                if (item != null)
                                {
                                    newDataSource.Insert(0, item);
                                }
                            }

                            // Each control gets its own copy, so later changes to newDataSource do
                            // not alter lists already assigned.
                            this.SetNonGenericDataSource(control, newDataSource.ToList());
                        };

                        // Invoke function on form
                        using (var gs = ScopeManager.Instance.GetScope(this.GuiScopeId))
                        {
                            // Filling runs on sourceForm's UI thread. Invoke waits for it to
                            // finish, so resetInvoker below always sees the control already
                            // refilled.
                            if (this.sourceForm.InvokeRequired)
                            {
                                this.sourceForm.Invoke(methodInvoker);
                            }
                            else
                            {
                                methodInvoker();
                            }
                        }

                        // Reset control's value if the value is not still in filtered list
                        MethodInvoker resetInvoker = delegate()
                        {
                            // currentValue was read before refilling. Its key is looked up in the
                            // filtered list to decide whether the previous selection is still
                            // available.
                            if (currentValue != null)
                            {
                                TK currentKey = this.GetKeyFromGeneric(currentValue);

                                // For example, a selected key 42 that is still in newDataSource is
                                // selected again. If the filter removed it, the control's text is
                                // cleared and its index set to -1.
                                if (newDataSource.Any(a => this.keyNameProperty(a).Equals(currentKey)))
                                {
                                    // Load value, with new filters applied
                                    using (var gs = ScopeManager.Instance.GetScope(this.GuiScopeId))
                                    {
                                        this.SetNonGenericValue(control, currentValue);
                                    }
                                }
                                else
                                {
                                    // Reset to start of list
                                    this.ClearNonGenericValue(control);
                                    this.SetNonGenericSelectedIndex(control, -1);
                                }
                            }
                            else
                            {
                                // With no previous selection, the control is left with nothing
                                // selected.
                                using (var gs = ScopeManager.Instance.GetScope(this.GuiScopeId))
                                {
                                    this.SetNonGenericSelectedIndex(control, -1);
                                }
                            }
                        };

                        // Moved onto the UI thread the same way as the filling step.
                        if (this.sourceForm.InvokeRequired)
                        {
                            this.sourceForm.Invoke(resetInvoker);
                        }
                        else
                        {
                            resetInvoker();
                        }
                    }

                    // Refreshed once after all controls are updated, so the button reflects
                    // HasFilterOn for the settings just applied.
                    this.RefreshFilterButton();
                }
                else
                {
                    this.RefreshFilterButton();
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }


        /// <summary>
        /// Removes all filters set by the FilterListControl.
        /// </summary>
        public void ResetFilter()
        {
            // Unlike ApplyFilter, this updates controls directly without Invoke and has no
            // exception handler, so it must run on the UI thread with listControl still set, which
            // rules out calling it after Dispose.
            using var actionScope = new DoActionScope();

            // Reset the data source of each control
            foreach (TC control in listControl)
            {
                // Store current value of control
                object currentValue = this.GetNonGenericValue(control);

                // Set data source
                using (var gs = ScopeManager.Instance.GetScope(this.GuiScopeId))
                {
                    // The unfiltered data is assigned as a copy. When dataSource is null,
                    // SetNonGenericDataSource receives null and leaves the control unchanged.
                    this.SetNonGenericDataSource(control, dataSource != null ? dataSource.ToList() : null);
                }

                // Displayed list
                IEnumerable<T> displayedList = dataSource != null ? dataSource : new List<T>();

                // Reset control's value if the value is not still in filtered list
                if (currentValue != null)
                {
                    // Same restore rule as in ApplyFilter, but checked against the unfiltered
                    // data; a missing key only resets the index and does not clear the text.
                    TK currentKey = this.GetKeyFromGeneric(currentValue);

                    // Load value
                    if (displayedList.Any(a => this.keyNameProperty(a).Equals(currentKey)))
                    {
                        using (var gs = ScopeManager.Instance.GetScope(this.GuiScopeId))
                        {
                            this.SetNonGenericValue(control, currentValue);
                        }
                    }
                    else
                    {
                        // Reset to start of list
                        this.SetNonGenericSelectedIndex(control, -1);
                    }
                }
                else
                {
                    using (var gs = ScopeManager.Instance.GetScope(this.GuiScopeId))
                    {
                        this.SetNonGenericSelectedIndex(control, -1);
                    }
                }
            }

            // Settings are cleared after the controls are refilled. ClearFilterPersistenceData
            // raises FilterChanged but does not call ApplyFilter again.
            this.ClearFilterPersistenceData();
        }

        /// <summary>
        /// Show the dialog box of the Filter ListControl
        /// </summary>
        public void ShowDialog(BarItem parent)
        {
            // The first opening creates default settings, and the setter runs ApplyFilter with
            // them before the dialog appears.
            if (this.FilterPersistenceData == null)
            {
                this.FilterPersistenceData = new FilterListControlPersistenceData();
            }

            // The form receives this instance and is disposed when the modal dialog closes; the
            // dialog result is not checked here.
            using (FilterListControlForm<T, TK, TC> flform = new FilterListControlForm<T, TK, TC>(this))
            {
                flform.ShowDialog();
            }
        }

        private void FilterButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Opens the dialog, passing the clicked link's owner item.
            this.ShowDialog(e.Link.OwnerItem);
        }

        /// <summary>
        /// Raises FilterChanged on the calling thread, with this instance as sender.
        /// </summary>
        public void OnFilterChanged()
        {
            if (filterChangedEventHandler != null)
            {
                filterChangedEventHandler(this, EventArgs.Empty);
            }
        }

        // note: this only CHANGES THE FILTER BUTTON...
        public void RefreshFilterButton()
        {
            // The icon shows whether global filters are enabled, while the checked state shows
            // whether this instance's own settings filter anything. A disabled button is never
            // shown checked.
            MethodInvoker mi = new MethodInvoker(delegate()
                {
                    filterButton.ImageOptions.SvgImage = globalFilter ? Icons.filter : Icons.clearFilter;

                    if (persistenceData != null)
                    {
                        filterButton.Checked = filterButton.Enabled && this.HasFilterOn;
                    }
                });

            // Moved onto the UI thread through the form of the button's bar manager, not through
            // sourceForm.
            if (this.filterButton.Manager.Form.InvokeRequired)
            {
                this.filterButton.Manager.Form.Invoke(mi);
            }
            else
            {
                mi();
            }
        }

        /// <summary>
        /// Reads the current selection in a form GetKeyFromGeneric can turn into a key:
        /// SelectedValue for a ListControl, the selected item for a ComboBoxEdit, EditValue for a
        /// BarEditItem, and the row object of the first selected row for a GridView. Other control
        /// types return null, which callers treat as no selection.
        /// </summary>
        private object GetNonGenericValue(TC control)
        {
            if (control is System.Windows.Forms.ListControl)
            {
                return (control as System.Windows.Forms.ListControl).SelectedValue;
            }
            else if (control is DevExpress.XtraEditors.ComboBoxEdit)
            {
                return (control as DevExpress.XtraEditors.ComboBoxEdit).SelectedItem;
            }
            else if (control is DevExpress.XtraBars.BarEditItem)
            {
                return (control as DevExpress.XtraBars.BarEditItem).EditValue;
            }
            else if (control is DevExpress.XtraGrid.Views.Grid.GridView)
            {
                // With no selected row, the index becomes -1 and that value is passed to GetRow.
                int index = (control as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows().Length != 0
                    ? (control as DevExpress.XtraGrid.Views.Grid.GridView).GetSelectedRows()[0]
                    : -1;
                return (control as DevExpress.XtraGrid.Views.Grid.GridView).GetRow(index);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Counterpart of GetNonGenericValue. The value passed in comes from it, so its form
        /// matches the control type.
        /// </summary>
        private void SetNonGenericValue(TC control, object value)
        {
            // Clearing the index first removes the old selection before selecting by value.
            if (control is System.Windows.Forms.ListControl)
            {
                (control as System.Windows.Forms.ListControl).SelectedIndex = -1;
                (control as System.Windows.Forms.ListControl).SelectedValue = value;
            }
            else if (control is DevExpress.XtraEditors.ComboBoxEdit)
            {
                (control as DevExpress.XtraEditors.ComboBoxEdit).SelectedItem = value;
            }
            else if (control is DevExpress.XtraBars.BarEditItem)
            {
                (control as DevExpress.XtraBars.BarEditItem).EditValue = value;
            }
            else if (control is DevExpress.XtraGrid.Views.Grid.GridView)
            {
                // Requires the view's data source to be a List<T>, which is what ApplyFilter and
                // ResetFilter assign. The row whose key equals the key of value is found by
                // position and turned into a row handle before selecting; if no row matches, the
                // selection is left alone.
                int index = DevExpress.Mvvm.Native.LinqExtensions.IndexOf((List<T>)(control as DevExpress.XtraGrid.Views.Grid.GridView).DataSource, a => GetKeyFromGeneric(a).Equals(GetKeyFromGeneric(value)));

                if (index != -1)
                {
                    (control as DevExpress.XtraGrid.Views.Grid.GridView).SelectRow((control as DevExpress.XtraGrid.Views.Grid.GridView).GetRowHandle(index));
                }
            }
        }

        /// <summary>
        /// This class only passes -1. That clears ListControl and ComboBoxEdit selections and sets
        /// a BarEditItem's value to null; for a GridView, -1 does nothing.
        /// </summary>
        private void SetNonGenericSelectedIndex(TC control, int index)
        {
            if (control is System.Windows.Forms.ListControl)
            {
                (control as System.Windows.Forms.ListControl).SelectedIndex = index;
            }
            else if (control is DevExpress.XtraEditors.ComboBoxEdit)
            {
                (control as DevExpress.XtraEditors.ComboBoxEdit).SelectedIndex = index;
            }
            else if (control is DevExpress.XtraBars.BarEditItem)
            {
                BarEditItem barEdit = control as DevExpress.XtraBars.BarEditItem;

                if (barEdit != null)
                {
                    // A non-negative index picks the item at that position from the lookup's
                    // List<T> data source, so the index must be within that list.
                    if (index >= 0 && barEdit.Edit is DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit)
                    {
                        barEdit.EditValue = ((List<T>)(barEdit.Edit as DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit).DataSource)[index];
                    }
                    else if (index >= 0 && barEdit.Edit is DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit)
                    {
                        barEdit.EditValue = ((List<T>)(barEdit.Edit as DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit).DataSource)[index];
                    }
                    else
                    {
                        barEdit.EditValue = null;
                    }
                }
            }
            else if (control is DevExpress.XtraGrid.Views.Grid.GridView && index != -1)
            {
                (control as DevExpress.XtraGrid.Views.Grid.GridView).SelectRow((control as DevExpress.XtraGrid.Views.Grid.GridView).GetRowHandle(index));
            }
        }

        /// <summary>
        /// Anything that is not an IEnumerable&lt;T&gt;, including null, is ignored. Otherwise a
        /// SetDataSource callback takes precedence. Without it, only image combos, BarEditItems
        /// with a lookup or grid lookup editor, and GridViews are filled; other control types are
        /// left unchanged.
        /// </summary>
        private void SetNonGenericDataSource(TC control, object value)
        {
            var enumerable = value as IEnumerable<T>;

            if (enumerable != null)
            {
                if (this.SetDataSource != null)
                {
                    this.SetDataSource(enumerable);
                }
                else if (control is DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox)
                {
                    var repItemComboBox = control as DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox;

                    // BeginUpdate and EndUpdate wrap the rebuild, so the items are replaced in one
                    // batch.
                    repItemComboBox.BeginUpdate();
                    repItemComboBox.Items.Clear();

                    foreach (var item in enumerable)
                    {
                        TK defaultKeyValue = this.KeyNameProperty(item);

                        // Items keyed with default(TK) get an empty caption and image index -1,
                        // giving a blank entry; all others use their display name and image index.
                        if (defaultKeyValue.Equals(GetDefaultKeyValue))
                        {
                            repItemComboBox.Items.Add(string.Empty, item, -1);
                        }
                        else
                        {
                            repItemComboBox.Items.Add(this.DisplayNameProperty(item), item, this.ImageProperty(item));
                        }
                    }

                    repItemComboBox.EndUpdate();
                }
                else if (control is DevExpress.XtraBars.BarEditItem
                    && (control as DevExpress.XtraBars.BarEditItem).Edit is DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit)
                {
                    (control as DevExpress.XtraBars.BarEditItem).Edit.BeginUpdate();
                    ((control as DevExpress.XtraBars.BarEditItem).Edit as DevExpress.XtraEditors.Repository.RepositoryItemLookUpEditBase).DataSource = enumerable;
                    (control as DevExpress.XtraBars.BarEditItem).Edit.EndUpdate();
                }
                else if (control is DevExpress.XtraBars.BarEditItem
                    && (control as DevExpress.XtraBars.BarEditItem).Edit is DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit)
                {
                    (control as DevExpress.XtraBars.BarEditItem).Edit.BeginUpdate();
                    ((control as DevExpress.XtraBars.BarEditItem).Edit as DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit).DataSource = enumerable;
                    (control as DevExpress.XtraBars.BarEditItem).Edit.EndUpdate();
                }
                else if (control is DevExpress.XtraGrid.Views.Grid.GridView)
                {
                    (control as DevExpress.XtraGrid.Views.Grid.GridView).BeginUpdate();
                    ((control as DevExpress.XtraGrid.Views.Grid.GridView).GridControl).DataSource = enumerable;
                    (control as DevExpress.XtraGrid.Views.Grid.GridView).EndUpdate();
                }
            }
        }

        /// <summary>
        /// Only ListControl and ComboBoxEdit text is reset and other types are unaffected, so
        /// callers also reset the selected index.
        /// </summary>
        private void ClearNonGenericValue(TC control)
        {
            if (control is System.Windows.Forms.ListControl)
            {
                (control as System.Windows.Forms.ListControl).ResetText();
            }
            else if (control is DevExpress.XtraEditors.ComboBoxEdit)
            {
                (control as DevExpress.XtraEditors.ComboBoxEdit).ResetText();
            }
        }

        // gets the key out of a generic object; could be TK or T
        private TK GetKeyFromGeneric(object obj)
        {
            // straight return the key if supplied a key
            if (typeof(TC) == typeof(System.Windows.Forms.ListControl))
            {
                // The test checks that TC itself is exactly ListControl, not a derived type. The
                // value is then taken as the SelectedValue and cast straight to TK, which throws
                // if it is not a TK.
                return (TK) obj;
            }

            // if T supplied, try cast it directly and retreive the key value from the keyNameProperty
            T asT = obj as T;

            // Items from grids, bar edits and combo boxes arrive as T and give their key through
            // the accessor.
            if (asT != null)
            {
                return this.keyNameProperty(asT);
            }

            // Image combo items wrap a T in Value, as built by SetNonGenericDataSource.
            var comboBoxItem = obj as DevExpress.XtraEditors.Controls.ImageComboBoxItem;

            if (comboBoxItem != null)
            {
                var item = comboBoxItem.Value as T;

                if (item != null)
                {
                    return this.keyNameProperty(item);
                }
            }

            // if TK supplied, cast it straight to TK
            if (obj is TK)
            {
                // A boxed key is unboxed as it is; anything else falls through to the default key.
                TK key = (TK) obj;
                return key;
            }

            // failsafe
            return GetDefaultKeyValue;
        }

        /// <summary>
        /// Resets the filter settings in the FilterListControlPersistenceData.
        /// </summary>
        private void ClearFilterPersistenceData()
        {
            // With no settings object, nothing is reset and no event is raised.
            if (this.persistenceData != null)
            {
                // The defaults set here are: no date condition, no text or list selections, all
                // include flags true, unused-only off and last-N 0. With these values ApplyFilter
                // removes nothing.
                this.persistenceData.FilterDate = new FilterDateInformation()
                {
                    FilterDate = DateTime.MinValue,
                    FilterDateCondition = FilterDateCondition.None
                };
                this.persistenceData.FilterList = null;
                this.persistenceData.FilterNotSelectList = null;
                this.persistenceData.FilterText = null;
                this.persistenceData.FilterAssemblyObsolete = true;
                this.persistenceData.FilterGrpRev = true;
                this.persistenceData.FilterPartialAssembly = true;
                this.persistenceData.FilterDraftAssembly = true;
                this.persistenceData.FilterOnlyUnusedGrpRev = false;
                this.persistenceData.FilterLastN = 0;

                this.RefreshFilterButton();
                this.OnFilterChanged();
            }
        }

        // Filter out master data to get the latest N revisions of a part
        private IList<T> FilterLastNRevisions(IEnumerable<T>? masterData)
        {
            // A null input yields an empty list rather than null.
            if (masterData == null)
            {
                return new List<T>();
            }

            // If every item has the default key, the ranking is empty and the whole input is
            // returned unchanged.
            List<T> result;

            // ApplyFilter calls this only when n is greater than 0; n equal to 0 returns a copy of
            // the input.
            int n = persistenceData.FilterLastN;

            // if '0', return all the data
            if (n == 0)
            {
                return masterData.ToList();
            }

            // Items with the default key are left out, and the rest are ordered newest first by
            // the date accessor. For dates A=3, B=1, C=5 and n=2, this gives [C, A].
            result = masterData.Where(a => !object.Equals(this.KeyNameProperty(a), this.GetDefaultKeyValue)).OrderByDescending(a => this.dateSearchPropertyName(a)).ToList();

            // If the result is not empty, then perform necessary filtering to leave only the 'N' latest revisions
            if (!result.IsNullOrEmpty())
            {
                // list to hold the relevant parts
                List<T> relevantList = new List<T>();

                // Get the data in question; the first 'N' data in the result
                if (result.Count >= n)
                {
                    // The latest n are taken across the whole input, not per group. With n=5 and
                    // only three ranked items, the else branch keeps all three.
                    relevantList = result.Take(n).ToList();
                }
                else
                {
                    relevantList = result;
                }

                // Iterate thru every master data, if found in question, add in the list
                List<T> resultList = new List<T>();

                // Walking the input again keeps its original order, so the example yields [A, C].
                // Items with the default key are dropped here, and every copy of a kept item
                // stays.
                foreach (T item in masterData)
                {
                    if (relevantList.Contains(item))
                    {
                        resultList.Add(item);
                    }
                }

                return resultList;
            }

            // if the result is empty, exit
            return masterData.ToList();
        }
    }
}
