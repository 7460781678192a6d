/*
 * Builds the filter dialog of a FilterListControl in code and fills it from the owner's
 * FilterPersistenceData. The owner's Show* flags decide which rows appear, but every input control
 * is created either way so ApplyAndClose can always read them. OK writes every field back into the
 * persistence object, then has the owner apply the filter, raise its change notification and
 * refresh its filter button, in that order. Reset leaves the dialog fields alone and asks the
 * owner to reset its filter instead.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Atom.Mvp.Form
{
    /// <summary>
    /// Dialog of a FilterListControl: name text, date condition and the "show ..." switches the
    /// control offers. OK stores them in the control's FilterPersistenceData and applies the
    /// filter; Reset clears the filter.
    /// </summary>
    public class FilterListControlForm<T, TK, TC> : System.Windows.Forms.Form
        where T : class
        where TK : struct
        where TC : Component
    {
        private readonly FilterListControl<T, TK, TC> _owner;
        private readonly TextBox _text;
        private readonly ComboBox _dateCondition;
        private readonly DateTimePicker _date;
        private readonly CheckBox _obsolete;
        private readonly CheckBox _grpRev;
        private readonly CheckBox _partial;
        private readonly CheckBox _draft;
        private readonly CheckBox _onlyUnused;
        private readonly NumericUpDown _lastN;

        public FilterListControlForm(FilterListControl<T, TK, TC> owner)
        {
            _owner = owner;
            // With no stored data the form starts from a fresh object, so every field shows its
            // default.
            FilterListControlPersistenceData data = owner.FilterPersistenceData ?? new FilterListControlPersistenceData();

            Text = "Filter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);

            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };

            _text = new TextBox { Width = 240, Text = data.FilterText ?? string.Empty };
            AddRow(layout, "Name contains:", _text);

            _dateCondition = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };
            // The enum values themselves are the items, so ApplyAndClose can read SelectedItem
            // back with a type test.
            _dateCondition.Items.AddRange(new object[] { FilterDateCondition.None, FilterDateCondition.Eq, FilterDateCondition.GtEq, FilterDateCondition.LtEq });
            _dateCondition.SelectedItem = data.FilterDate?.FilterDateCondition ?? FilterDateCondition.None;
            _date = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 240 };
            // The stored date is copied only when it is later than the picker's minimum, because
            // DateTimePicker rejects values below its MinDate; otherwise the picker keeps its own
            // default.
            if (data.FilterDate != null && data.FilterDate.FilterDate > DateTimePicker.MinimumDateTime)
            {
                _date.Value = data.FilterDate.FilterDate;
            }
            // Without date search the two controls exist but are never added, so ApplyAndClose
            // still reads them.
            if (owner.ShowDateSearch)
            {
                AddRow(layout, "Date:", _dateCondition);
                AddRow(layout, string.Empty, _date);
            }

            // Offers not shown still keep their stored Checked value, so OK writes that value back
            // unchanged.
            _obsolete = AddCheck(layout, owner.ShowAssemblyObsolete, "Show obsolete items", data.FilterAssemblyObsolete);
            _grpRev = AddCheck(layout, owner.ShowGrpRev, "Show group revisions", data.FilterGrpRev);
            _partial = AddCheck(layout, owner.ShowPartialAssembly, "Show partial items", data.FilterPartialAssembly);
            _draft = AddCheck(layout, owner.ShowDraftAssembly, "Show draft items", data.FilterDraftAssembly);
            _onlyUnused = AddCheck(layout, owner.ShowOnlyUnusedGrpRev, "Show only unused group revisions", data.FilterOnlyUnusedGrpRev);

            // Negative stored counts are shown as 0, which the label defines as no limit.
            _lastN = new NumericUpDown { Minimum = 0, Maximum = 100000, Width = 80, Value = Math.Max(0, data.FilterLastN) };
            AddRow(layout, "Last N (0 = all):", _lastN);

            // RightToLeft flow puts the first added button on the right: Cancel, then OK, then
            // Reset.
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, WrapContents = false, Dock = DockStyle.Fill };
            // Its DialogResult closes the form without touching the owner; CancelButton maps
            // Escape to it.
            var btCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, MinimumSize = new Size(80, 25) };
            // OK has no DialogResult so the click runs ApplyAndClose first; AcceptButton sends
            // Enter to the same handler.
            var btOk = new Button { Text = "OK", MinimumSize = new Size(80, 25) };
            var btReset = new Button { Text = "Reset", MinimumSize = new Size(80, 25) };
            btOk.Click += (sender, e) => ApplyAndClose();
            btReset.Click += (sender, e) => ResetAndClose();
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOk);
            buttons.Controls.Add(btReset);
            layout.Controls.Add(buttons);
            layout.SetColumnSpan(buttons, 2);

            Controls.Add(layout);
            AcceptButton = btOk;
            CancelButton = btCancel;
        }

        private static void AddRow(TableLayoutPanel layout, string label, Control control)
        {
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(control);
        }

        private static CheckBox AddCheck(TableLayoutPanel layout, bool offered, string text, bool value)
        {
            var check = new CheckBox { Text = text, AutoSize = true, Checked = value, Visible = offered };
            if (offered)
            {
                // An empty label fills the first column so the check box lines up under the input
                // controls of the second column.
                layout.Controls.Add(new Label { AutoSize = true });
                layout.Controls.Add(check);
            }
            return check;
        }

        private void ApplyAndClose()
        {
            // Changes the existing persistence object in place when there is one, then assigns it
            // back to the owner.
            FilterListControlPersistenceData data = _owner.FilterPersistenceData ?? new FilterListControlPersistenceData();
            data.FilterText = _text.Text;
            FilterDateCondition condition = _dateCondition.SelectedItem is FilterDateCondition c ? c : FilterDateCondition.None;
            // A date is saved only when date search is offered and a condition other than None is
            // chosen; otherwise any stored date is replaced by a None condition. The time part is
            // dropped with Date.
            data.FilterDate = _owner.ShowDateSearch && condition != FilterDateCondition.None
                ? new FilterDateInformation { FilterDate = _date.Value.Date, FilterDateCondition = condition }
                : new FilterDateInformation { FilterDateCondition = FilterDateCondition.None };
            data.FilterAssemblyObsolete = _obsolete.Checked;
            data.FilterGrpRev = _grpRev.Checked;
            data.FilterPartialAssembly = _partial.Checked;
            data.FilterDraftAssembly = _draft.Checked;
            data.FilterOnlyUnusedGrpRev = _onlyUnused.Checked;
            // Safe cast because the spinner range is 0 to 100000.
            data.FilterLastN = (int)_lastN.Value;
            _owner.FilterPersistenceData = data;

            // Data is stored before ApplyFilter runs, and the change notification and button
            // refresh follow the new filter.
            _owner.ApplyFilter();
            _owner.OnFilterChanged();
            _owner.RefreshFilterButton();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ResetAndClose()
        {
            _owner.ResetFilter();
            _owner.OnFilterChanged();
            _owner.RefreshFilterButton();
            // Reset also returns OK, so a caller cannot tell reset from apply by the dialog result
            // alone.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
