/*
 * Keeps one shared map from layout Guid to name, created lazily on first access to Instance. The
 * Instance getter and both ListLayout accessors take the same lock. Reads and writes copy entries
 * between the caller's dictionary and a private one, so callers never hold the stored map.
 */
using DevExpress.XtraEditors;

namespace LapMonitor.ObjectData;

public class LayoutIdList
{
    private static LayoutIdList? _instance;
    private readonly Dictionary<Guid, string> _layouts;
    /// <summary>
    /// Guards both creating the single instance and every access to _layouts.
    /// </summary>
    private static readonly object Lock = new();

    private LayoutIdList()
    {
        _layouts = [];
    }
    
    public static LayoutIdList Instance
    {
        get
        {
            lock (Lock)
            {
                if (_instance == null)
                {
                    _instance = new LayoutIdList();
                }
                
                return _instance;
            }
        }
    }
    
    public Dictionary<Guid, string> ListLayout
    {
        get
        {
            // A new dictionary is built on each read, so edits to it reach the stored map only
            // when assigned back.
            Dictionary<Guid, string> layouts = [];
            lock (Lock)
            {
                foreach (KeyValuePair<Guid, string> layout in _layouts)
                {
                    layouts.Add(new Guid(layout.Key.ToByteArray()), layout.Value);
                }
            }

            return layouts;
        }
        set
        {
            lock (Lock)
            {
                // Replaces the whole map rather than merging with it.
                _layouts.Clear();
                foreach (KeyValuePair<Guid, string> layout in value)
                {
                    _layouts.Add( new Guid(layout.Key.ToByteArray()), layout.Value);
                }
            }
        }
    }
}
