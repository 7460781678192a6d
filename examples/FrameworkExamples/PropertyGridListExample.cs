using System.ComponentModel;
using System.Xml.Serialization;
using Atom.Core;
using Atom.Core.Data;
using Atom.Mvp;
using Atom.Mvp.Form.Lib.PropertyGridList;

namespace LapMonitor.Examples
{
  /// <summary>
  /// The property-grid list of Atom.Mvp.Form: lap tags listed on the left, edited in the property
  /// grid on the right, kept in an XML file. The example adds a tag, edits and saves it,
  /// duplicates it, deletes the copy, then reads the file back.
  /// </summary>
  public static class PropertyGridListExample
  {
    public static bool Run(ExampleOptions options, TextWriter output)
    {
      string path = Path.Combine(options.Dir, "LapTags.xml");
      File.Delete(path);
      var store = new LapTagStore(path);
      var view = new LapTagListView();
      var presenter = new LapTagListPresenter(view, store);
      view.Show(ViewMode.NonModal);
      presenter.Refresh();
      ExampleOptions.Pump(TimeSpan.FromSeconds(Math.Max(0.2, options.HoldSeconds)));

      // Add: the new tag is listed, selected and shown in the grid; its values are edited there.
      presenter.ViewAddItem();
      var tag = (LapTag)view.Items.Single();
      tag.Name = "Braking T1";
      tag.Channel = "BrakePressure";
      tag.Max = 120;
      presenter.ViewPropertyValueChanged();
      presenter.ViewSaveItem();
      output.WriteLine("Added and saved: " + string.Join(", ", store.Read().Select(t => t.ToString())));

      // Duplicate the selected tag (what the Duplicate button does once confirmed).
      presenter.ViewDuplicateItem();
      output.WriteLine("Duplicated: " + string.Join(", ", store.Read().Select(t => t.ToString())));
      ExampleOptions.Pump(TimeSpan.FromMilliseconds(200));

      // Select the copy and delete it (what the Delete button does once confirmed).
      var copy = view.ListItems.Single(i => i.Text.EndsWith("(copy)"));
      view.SelectItem(copy);
      ExampleOptions.Pump(TimeSpan.FromMilliseconds(200));
      presenter.ViewDeleteItem();
      ExampleOptions.Pump(TimeSpan.FromSeconds(Math.Max(0.2, options.HoldSeconds)));

      List<LapTag> saved = store.Read();
      output.WriteLine("Deleted the copy; read back from " + path + ": " + string.Join(", ", saved.Select(t => t.ToString())));
      output.WriteLine("Listed: " + string.Join(", ", view.ListItems.Select(i => i.Text)));
      presenter.CloseView();
      view.Dispose();
      bool ok = saved.Count == 1 && saved[0].Name == "Braking T1" && saved[0].Max == 120;
      output.WriteLine(ok ? "OK: add, save, duplicate and delete went to the file" : "FAILED");
      return ok;
    }
  }

  /// <summary>A lap tag: a named range of one channel.</summary>
  public class LapTag : ICloneable
  {
    [Browsable(false)]
    public Guid Id { get; set; } = Guid.NewGuid();

    public string Name { get; set; }

    public string Channel { get; set; }

    public double Min { get; set; }

    public double Max { get; set; }

    public object Clone() => MemberwiseClone();

    public override string ToString() => Name + " [" + Channel + " " + Min + ".." + Max + "]";
  }

  [XmlRoot("LapTags")]
  public class LapTagFile
  {
    public List<LapTag> Tags { get; set; } = new List<LapTag>();
  }

  /// <summary>The tags in memory, written to and read from an XML file (FileXml).</summary>
  public sealed class LapTagStore
  {
    private readonly string _path;

    public LapTagStore(string path)
    {
      _path = path;
      Tags = Read();
    }

    public List<LapTag> Tags { get; }

    public List<LapTag> Read() => new FileXml<LapTagFile>(false) { FilePath = _path }.Read()?.Tags ?? new List<LapTag>();

    public void Save() => new FileXml<LapTagFile>(false) { FilePath = _path }.Write(new LapTagFile { Tags = Tags });
  }

  public class LapTagListView : ViewPropertyGridBase<CoupleGuidText>, IViewPropertyGridList
  {
    /// <summary>The items listed on the left.</summary>
    public List<CoupleGuidText> ListItems => ((IEnumerable<CoupleGuidText>)Find<DevExpress.XtraTreeList.TreeList>().DataSource).ToList();

    private T Find<T>() where T : class
    {
      var field = typeof(ViewPropertyGridBase<CoupleGuidText>).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
        .First(f => typeof(T).IsAssignableFrom(f.FieldType));
      return (T)field.GetValue(this);
    }
  }

  /// <summary>
  /// The presenter of the list: each abstract member maps onto the store. One CoupleGuidText is
  /// kept per tag, so the view finds the item to select by reference.
  /// </summary>
  public sealed class LapTagListPresenter : PresenterPropertyGridList<LapTagListView>
  {
    private readonly LapTagStore _store;
    private readonly Dictionary<Guid, CoupleGuidText> _listItems = new Dictionary<Guid, CoupleGuidText>();

    public LapTagListPresenter(LapTagListView view, LapTagStore store)
      : base(view)
    {
      _store = store;
    }

    protected override List<Guid> AllowedModules => new List<Guid>();

    protected override string ViewTitle => "Lap tags";

    protected override Guid GetModuleId() => Guid.Empty;

    protected override object GetItem(Guid itemId) => _store.Tags.FirstOrDefault(t => t.Id == itemId);

    protected override object CreateNewItem() => new LapTag { Name = "New tag" };

    protected override void AddItemDataManager(object item) => _store.Tags.Add((LapTag)item);

    protected override void DeleteItemDataManager(object item) => _store.Tags.Remove((LapTag)item);

    protected override CoupleGuidText ItemToCoupleGuidText(object item)
    {
      var tag = (LapTag)item;
      if (!_listItems.TryGetValue(tag.Id, out var listItem))
      {
        listItem = new CoupleGuidText(tag.Id, tag.Name);
        _listItems.Add(tag.Id, listItem);
      }
      listItem.Text = tag.Name;
      return listItem;
    }

    protected override List<CoupleGuidText> InternalLoadItemList() => _store.Tags.Select(ItemToCoupleGuidText).ToList();

    protected override void InternalDeleteItem()
    {
      foreach (object item in SelectedItems)
      {
        _store.Tags.Remove((LapTag)item);
      }
      _store.Save();
      LoadItemList(null);
    }

    protected override void InternalSaveItem(List<object> items)
    {
      // Saved items are already in the store; duplicates arrive here new.
      foreach (LapTag tag in items.Cast<LapTag>().Where(t => !_store.Tags.Contains(t)))
      {
        _store.Tags.Add(tag);
      }
      _store.Save();
      LoadItemList(ItemToCoupleGuidText(items[0]));
    }

    protected override void ModifyDuplicateItem(ref object item)
    {
      var tag = (LapTag)item;
      tag.Id = Guid.NewGuid();
      tag.Name += " (copy)";
    }
  }
}
