/*
 * Hosts one SessionControl per session item in a ProjectValue and keeps those children in step
 * with it. Refresh removes children whose session ID is gone, adds controls for new items, pushes
 * each item into its matching child and restacks the children top to bottom in item order. Theme,
 * colors, scroll and tag-edit settings are stored here and copied to every existing child and to
 * each new one. Child lap, run, session and tag events are re-raised from this control.
 * BeginUpdate and EndUpdate suppress Refresh until the batch ends, and then one Refresh runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Atom.Mvp;
using Atom.Mvp.Form.Themes;

namespace LapMonitor.Views.Controls
{
    public class ProjectControl : Control
    {
        #region Variaveis globais

        /// <summary>
        /// Set only through SetValue; Refresh dereferences it, so a non-null value must be supplied
        /// before the first Refresh.
        /// </summary>
        private ProjectValue _value;
        /// <summary>
        /// A single flag, not a counter: after nested BeginUpdate calls, the first EndUpdate ends
        /// the batch.
        /// </summary>
        private bool _isInUpdate;
        private Color _onColor;
        private Color _offColor;
        private bool _scrollAlwaysAtEnd;
        private bool _allowEditTag;
        private ThemeStyle _theme;
        private IContainer components;

        #endregion

        #region Constructor

        public ProjectControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the value right after building the control; no children are created until
        /// Refresh.
        /// </summary>
        public ProjectControl(ref ProjectValue value) : this()
        {
            SetValue(ref value);
        }

        #endregion

        #region Events

        /// <summary>
        /// LapClicked, RunClicked and SessionClicked are raised with this control as sender, while
        /// EditTag passes on the child that raised it.
        /// </summary>
        public event EventHandler<LapClickedEventArgs> LapClicked;
        public event EventHandler<RunClickedEventArgs> RunClicked;
        public event EventHandler<SessionClickedEventArgs> SessionClicked;
        public event EventHandler<LapClickedEventArgs> EditTag;

        #endregion

        #region Properties

        public ThemeStyle Theme
        {
            get => _theme;
            set
            {
                _theme = value;
                // The background gets the same dark color whatever theme is given; the value
                // itself only reaches SessionControl children.
                BackColor = ColorVS2015Dark.DarkDark;
                // Only existing children are updated here; AddSessionCtrl applies the stored theme
                // to children added later.
                foreach (Control control in Controls)
                {
                    if (!(control is SessionControl))
                    {
                        continue;
                    }
                    ((SessionControl)control).Theme = value;
                }
            }
        }

        public ProjectValue Value
        {
            get => _value;
        }

        public Color OnColor
        {
            get => _onColor;
            set
            {
                _onColor = value;
                foreach (Control control in Controls)
                {
                    if (!(control is SessionControl))
                    {
                        continue;
                    }
                    ((SessionControl)control).OnColor = value;
                }
            }
        }

        public Color OffColor
        {
            get => _offColor;
            set
            {
                _offColor = value;
                foreach (Control control in Controls)
                {
                    if (!(control is SessionControl))
                    {
                        continue;
                    }
                    ((SessionControl)control).OffColor = value;
                }
            }
        }

        public bool ScrollAlwaysAtEnd
        {
            get => _scrollAlwaysAtEnd;
            set
            {
                _scrollAlwaysAtEnd = value;
                foreach (Control control in Controls)
                {
                    if (!(control is SessionControl))
                    {
                        continue;
                    }
                    ((SessionControl)control).ScrollAlwaysAtEnd = value;
                }
            }
        }

        public bool AllowEditTag
        {
            get => _allowEditTag;
            set
            {
                _allowEditTag = value;
                foreach (Control control in Controls)
                {
                    if (!(control is SessionControl))
                    {
                        continue;
                    }
                    ((SessionControl)control).AllowEditTag = value;
                }
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Detaches this control's handlers from each SessionControl child and disposes that child;
        /// Dispose calls this.
        /// </summary>
        public void ReleaseMemory()
        {
            if (Controls != null)
            {
                foreach (var ctrl in Controls.OfType<SessionControl>())
                {
                    if (ctrl != null)
                    {
                        ctrl.LapClicked -= LapCtrlClick;
                        ctrl.RunClicked -= NewCtrlRunClicked;
                        ctrl.SessionClicked -= SessionCtrlClick;
                        ctrl.EditTag -= NewCtrlEditTag;
                        ctrl.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Only the object reference is stored. Later changes to that object's SessionItems appear
        /// on the next Refresh, but assigning a different object to the caller's variable
        /// afterwards does not.
        /// </summary>
        public void SetValue(ref ProjectValue value)
        {
            _value = value;
        }

        public override void Refresh()
        {
            // Skipped entirely during a BeginUpdate/EndUpdate batch, including the base repaint.
            if (!_isInUpdate)
            {
                // Children are brought in line with the data before each one is refreshed, so the
                // repaint uses current session data.
                UpdateSessions();

                foreach (Control ctr in Controls)
                {
                    ctr.Refresh();
                }

                base.Refresh();
            }
        }

        public void BeginUpdate()
        {
            // Each existing SessionControl enters its own update mode as well.
            _isInUpdate = true;

            foreach (var ctr in this.Controls)
            {
                var ctrl = ctr as SessionControl;

                if (ctrl != null)
                {
                    ctrl.BeginUpdate();
                }
            }
        }

        public void EndUpdate()
        {
            _isInUpdate = false;

            foreach (var ctr in this.Controls)
            {
                var ctrl = ctr as SessionControl;

                if (ctrl != null)
                {
                    ctrl.EndUpdate();
                }
            }

            // One Refresh applies everything changed during the batch; it runs because the flag
            // was cleared first.
            Refresh();
        }
        #endregion

        #region Private methods
        private void UpdateSessions()
        {
            // Removal comes first because AddSessionCtrl skips an item whose name is already
            // shown, so a stale child with the same name but an old ID must be gone before new
            // controls are added. Restacking runs last so it sees the final set of children.
            RemoveOldSession();
            AddNewSession();
            UpdateSessionsValue();
            RedefineLocation();
        }

        private void AddNewSession()
        {
            var newSession = new List<SessionItem>();
            //Find new session.
            foreach (var s in Value.SessionItems)
            {
                // Matching is by SessionId; an item counts as new when no child has its ID.
                var find = false;

                foreach (var c in Controls)
                {
                    if (c is SessionControl)
                    {
                        var sesCtr = (SessionControl)c;

                        if (s.SessionId == sesCtr.SessionId)
                        {
                            find = true;
                        }
                    }
                }

                if (!find)
                {
                    newSession.Add(s);
                }
            }

            for (int i = 0; i < newSession.Count; i++)
            {
                // Copied to a local because a list element cannot be passed by ref.
                var si = newSession[i];
                AddSessionCtrl(ref si);
            }
        }

        private void UpdateSessionsValue()
        {
            for (int n = 0; n < Value.SessionItems.Count; n++)
            {
                var si = Value.SessionItems[n];

                // Every child with the item's ID receives the item, each call passing it by
                // reference.
                for (int i = 0; i < Controls.Count; i++)
                {
                    if (Controls[i] is SessionControl)
                    {
                        var s = (SessionControl)Controls[i];

                        if (s.SessionId == si.SessionId)
                        {
                            s.SetValue(ref si);
                        }
                    }
                }
            }
        }

        private void RemoveOldSession()
        {
            //Old session.
            var oldSession = new List<Control>();
            // Candidates are gathered first and removed afterwards, so Controls is not changed
            // while it is being enumerated.
            foreach (var c in Controls)
            {
                if (c is SessionControl)
                {
                    var sesCtrl = (SessionControl)c;
                    var find = false;

                    foreach (var s in Value.SessionItems)
                    {
                        // A child survives when any item shares the ID held in its Value.
                        if (s.SessionId == sesCtrl.Value.SessionId)
                        {
                            find = true;
                        }
                    }

                    if (!find)
                    {
                        oldSession.Add((Control)c);
                    }
                }
            }

            foreach (var c in oldSession)
            {
                Controls.Remove(c);
            }
        }

        /// <summary>
        /// Each session whose name matches the nth item is placed at a Y of n times its own
        /// height. With 20 px controls, the third item (n=2) sits at 40 px.
        /// </summary>
        private void RedefineLocation()
        {
            int counter = 0;
            foreach (var item in Value.SessionItems)
            {
                foreach (Control c in Controls)
                {
                    if (c is SessionControl)
                    {
                        var sessionCtrl = (SessionControl)c;

                        if (item.SessionName == sessionCtrl.Value.SessionName)
                        {
                            // X is kept, so only the vertical position changes.
                            sessionCtrl.Location = new Point(sessionCtrl.Location.X, c.Height * counter);
                        }
                    }
                }

                // Advances for every item even when no child matches, so positions follow item
                // order: if the second item has no control, the third still sits at twice its
                // height.
                counter++;
            }
        }

        private void AddSessionCtrl(ref SessionItem item)
        {
            // Checks by SessionName, so an item with a new ID but a name already shown gets no
            // control.
            var find = ContainsSessionCtrl(item.SessionName);

            if (!find)
            {
                var session = new SessionControl(ref item);
                // Placed below the lowest existing child; RedefineLocation may move it later in
                // the same Refresh.
                session.Location = new Point(0, GetPositionAvailableY());
                session.Width = Width;
                // Width starts equal to this control's width, and the left and right anchors keep
                // the child stretched as this control resizes.
                session.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                session.BackColor = Color.FromArgb(255, 48, 48, 48);
                session.ForeColor = Color.FromArgb(255, 220, 220, 200);
                // The stored settings are copied so that a new child matches the children already
                // present.
                session.OnColor = OnColor;
                session.OffColor = OffColor;
                session.ScrollAlwaysAtEnd = ScrollAlwaysAtEnd;
                session.AllowEditTag = AllowEditTag;

                Controls.Add(session);

                // Handlers attached here are removed in ReleaseMemory.
                session.LapClicked += LapCtrlClick;
                session.RunClicked += NewCtrlRunClicked;
                session.SessionClicked += SessionCtrlClick;
                session.EditTag += NewCtrlEditTag;

                session.Theme = Theme;
            }
        }

        private void NewCtrlEditTag(object sender, LapClickedEventArgs e)
        {
            if (EditTag != null)
            {
                // Raised with the child as sender, not this control.
                EditTag(sender, e);
            }
        }

        private void SessionCtrlClick(object sender, SessionClickedEventArgs e)
        {
            if (SessionClicked != null)
            {
                SessionClicked(this, e);
            }
        }

        private void NewCtrlRunClicked(object sender, RunClickedEventArgs e)
        {
            if (RunClicked != null)
            {
                RunClicked(this, e);
            }
        }

        private void LapCtrlClick(object sender, LapClickedEventArgs e)
        {
            if (LapClicked != null)
            {
                LapClicked(this, e);
            }
        }

        private bool ContainsSessionCtrl(string sessionName)
        {
            foreach (var c in Controls)
            {
                if (c is SessionControl)
                {
                    // The first child with an equal SessionName ends the search.
                    if (((SessionControl)c).SessionName == sessionName)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the bottom edge of the child with the greatest Y (the later child on ties), or 0
        /// when there are no children; children of every type count. Children at Y 0 and 20, both
        /// 20 px tall, give 40.
        /// </summary>
        private int GetPositionAvailableY()
        {
            var y = 0;
            var maxHeightCtrl = 0;
            foreach (Control c in Controls)
            {
                if (c.Location.Y >= y)
                {
                    y = c.Location.Y;
                    maxHeightCtrl = c.Height;
                }
            }
            return y + maxHeightCtrl;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "ProjectControl";
            Size = new Size(152, 150);
            ResumeLayout(false);
        }
        #endregion


        #region protected methods
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes and disposes the session children before the base disposes the
                // rest.
                ReleaseMemory();
                // components is never assigned in InitializeComponent, hence the null-conditional
                // call.
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }

    //Event args.
    public class LapClickedEventArgs : EventArgs
    {
        #region Variaveis globais
        private int _lapNumber;
        private bool _enabled;
        private string _sessionName;
        #endregion

        /// <summary>
        /// Values are fixed at construction and only exposed through getters.
        /// </summary>
        public LapClickedEventArgs(string sessionName, int lapNumber, bool enabled)
        {
            _sessionName = sessionName;
            _lapNumber = lapNumber;
            _enabled = enabled;
        }

        public string SessionName => _sessionName;

        public int LapNumber => _lapNumber;

        public bool Enabled => _enabled;
    }

    public class RunClickedEventArgs : EventArgs
    {
        #region Variaveis globais
        private int _runNumber;
        private bool _enabled;
        private string _sessionName;
        #endregion

        /// <summary>
        /// Same shape as LapClickedEventArgs, with a run number in place of the lap number.
        /// </summary>
        public RunClickedEventArgs(string sessionName, int runNumber, bool enabled)
        {
            _sessionName = sessionName;
            _runNumber = runNumber;
            _enabled = enabled;
        }

        public string SessionName => _sessionName;

        public int RunNumber => _runNumber;

        public bool Enabled => _enabled;
    }

    public class SessionClickedEventArgs : EventArgs
    {
        #region Variaveis globais
        private bool _enabled;
        private string _sessionName;
        #endregion

        /// <summary>
        /// Carries only the session name and the enabled state.
        /// </summary>
        public SessionClickedEventArgs(string sessionName, bool enabled)
        {
            _sessionName = sessionName;
            _enabled = enabled;
        }

        public string SessionName => _sessionName;

        public bool Enabled => _enabled;
    }

    public class ProjectValue
    {
        /// <summary>
        /// Created once and readonly, so SessionItems is never null; its contents are what
        /// ProjectControl synchronises its children against.
        /// </summary>
        private readonly SessionItemCollection _sessionItems;

        public ProjectValue()
        {
            _sessionItems = new SessionItemCollection();
        }

        public SessionItemCollection SessionItems => _sessionItems;
    }
}
