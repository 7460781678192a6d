/*
 * Represents one node of an alarm tree as a bindable object. It holds the node's own data and
 * exposes its children, the Nodes list, through IBindingList, so a data-bound control can treat
 * the node itself as a list. Every list member forwards to Nodes through a cast to the non-generic
 * interface, and ListChanged subscriptions are attached directly to Nodes. Only ImageIndex and
 * IsEnable raise PropertyChanged, and only when their value actually changes.
 * SuspendPropertyChanged and ResumePropertyChanged gate that event around batches of updates.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace LapMonitor.IViews;

#pragma warning disable CA1720, CA2227

public class AlarmNode : INotifyPropertyChanged, IBindingList
{
    private int _imageIndex;
    private bool _isEnable;

    /// <summary>
    /// Chains to the parameterless constructor first, so Nodes exists before the properties are
    /// set; ParentId and Name keep their defaults. Setting IsEnable here notifies nobody, because
    /// no handler can be attached yet.
    /// </summary>
    public AlarmNode(Guid id, AlarmDataType type, bool isEnable, Guid layoutId) : this()
    {
        Id = id;
        AlarmType = type;
        IsEnable = isEnable;
        LinkedLayoutId = layoutId;
    }

    public AlarmNode()
    {
        Nodes = [];
    }

    /// <summary>
    /// Gate for PropertyChanged, starting open. While it is closed, ImageIndex and IsEnable still
    /// store new values but raise no event.
    /// </summary>
    private bool _propertyChangedEnabled = true;

    /// <summary>
    /// Children of this node, created once in the constructor; the get-only property cannot be
    /// replaced afterwards.
    /// </summary>
    public BindingList<AlarmNode> Nodes { get; }

    public int ImageIndex
    {
        get => _imageIndex;
        set
        {
            // Assigning the same value returns early, so repeated assignments raise no event.
            if (_imageIndex == value)
            {
                return;
            }

            _imageIndex = value;

            if (_propertyChangedEnabled)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageIndex)));
            }
        }
    }

    public int Status { get; set; }
    public string Name { get; set; }
    public AlarmDataType AlarmType { get; set; }
    public Guid Id { get; set; }
    public Guid ParentId { get; set; }

    public bool IsEnable
    {
        get => _isEnable;
        set
        {
            if (_isEnable == value)
            {
                return;
            }

            _isEnable = value;

            if (_propertyChangedEnabled)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEnable)));
            }
        }
    }

    public Guid LinkedLayoutId { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Handlers go straight onto Nodes, so they fire for changes in the child list, and the sender
    /// they see is that BindingList, not this node.
    /// </summary>
    public event ListChangedEventHandler ListChanged
    {
        add => ((IBindingList)Nodes).ListChanged += value;
        remove => ((IBindingList)Nodes).ListChanged -= value;
    }

    /// <summary>
    /// Each capability and state property below reports the value from Nodes, so support for
    /// adding, sorting and searching follows BindingList's own settings.
    /// </summary>
    public bool AllowNew => ((IBindingList)Nodes).AllowNew;
    public bool AllowEdit => ((IBindingList)Nodes).AllowEdit;
    public bool AllowRemove => ((IBindingList)Nodes).AllowRemove;
    public bool SupportsChangeNotification => ((IBindingList)Nodes).SupportsChangeNotification;
    public bool SupportsSearching => ((IBindingList)Nodes).SupportsSearching;
    public bool SupportsSorting => ((IBindingList)Nodes).SupportsSorting;
    public bool IsSorted => ((IBindingList)Nodes).IsSorted;
    public PropertyDescriptor SortProperty => ((IBindingList)Nodes).SortProperty;
    public ListSortDirection SortDirection => ((IBindingList)Nodes).SortDirection;
    public bool IsReadOnly => ((IList)Nodes).IsReadOnly;
    public bool IsFixedSize => ((IList)Nodes).IsFixedSize;
    public int Count => ((ICollection)Nodes).Count;
    public object SyncRoot => ((ICollection)Nodes).SyncRoot;
    public bool IsSynchronized => ((ICollection)Nodes).IsSynchronized;

    /// <summary>
    /// Typed as object through IList, so the child list itself checks that a value set here is an
    /// AlarmNode.
    /// </summary>
    public object this[int index]
    {
        get => ((IList)Nodes)[index];
        set => ((IList)Nodes)[index] = value;
    }

    #region Public Methods 

    /// <summary>
    /// Nodes creates the new child; AlarmNode's public parameterless constructor is what allows
    /// BindingList to build one.
    /// </summary>
    public object AddNew()
    {
        return ((IBindingList)Nodes).AddNew();
    }

    public void AddIndex(PropertyDescriptor property)
    {
        ((IBindingList)Nodes).AddIndex(property);
    }

    public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
    {
        ((IBindingList)Nodes).ApplySort(property, direction);
    }

    public int Find(PropertyDescriptor property, object key)
    {
        return ((IBindingList)Nodes).Find(property, key);
    }

    public void RemoveIndex(PropertyDescriptor property)
    {
        ((IBindingList)Nodes).RemoveIndex(property);
    }

    public void RemoveSort()
    {
        ((IBindingList)Nodes).RemoveSort();
    }

    public int Add(object value)
    {
        return ((IList)Nodes).Add(value);
    }

    public bool Contains(object value)
    {
        return ((IList)Nodes).Contains(value);
    }

    public void Clear()
    {
        ((IList)Nodes).Clear();
    }

    public int IndexOf(object value)
    {
        return ((IList)Nodes).IndexOf(value);
    }

    public void Insert(int index, object value)
    {
        ((IList)Nodes).Insert(index, value);
    }

    public void Remove(object value)
    {
        ((IList)Nodes).Remove(value);
    }

    public void RemoveAt(int index)
    {
        ((IList)Nodes).RemoveAt(index);
    }

    public void CopyTo(Array array, int index)
    {
        ((ICollection)Nodes).CopyTo(array, index);
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return ((System.Collections.IEnumerable)Nodes).GetEnumerator();
    }

    /// <summary>
    /// Calls do not nest: one ResumePropertyChanged reopens the gate after any number of suspends.
    /// </summary>
    public void SuspendPropertyChanged()
    {
        _propertyChangedEnabled = false;
    }

    /// <summary>
    /// Only reopens the gate: changes made while suspended are not replayed as events.
    /// </summary>
    public void ResumePropertyChanged()
    {
        _propertyChangedEnabled = true;
    }

    #endregion
}
