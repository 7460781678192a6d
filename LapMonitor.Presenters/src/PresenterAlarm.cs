/*
 * Mirrors the alarm tree held by SrvAlarm as a tree of AlarmNode objects for the view, and
 * forwards the view's edits (move, rename, delete, enable, alarm sets) to SrvAlarm. Refresh
 * rebuilds everything: permissions, alarm set list, read-only state and a new node tree built by
 * CollectData. MVP messages subscribed in the constructor drive partial updates that delete,
 * re-add or re-read single nodes or subtrees. All these paths share _alarmNodes, where UpdateNode
 * creates or reuses one node per alarm id. GetPermissions sets _isPermission, which UpdateNode
 * reads, so Refresh calls it before building nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Schema;
using Atom.Core;
using Atom.Mvp;
using Atom.Mvp.Form;
using LapMonitor.IViews;
using LapMonitor.ObjectData;
using LapMonitor.ObjectData.Helpers;
using LapMonitor.StaticData;
using LapMonitor.Resources;

namespace LapMonitor.Presenters
{
    public sealed class PresenterAlarm : PresenterApp<IViewAlarm>, IPresenterAlarm
    {
        /// <summary>
        /// Index from alarm id to its displayed node, for groups and tags alike; every update path
        /// finds nodes here, so a node missing from it is neither refreshed nor removed by Delete.
        /// </summary>
        private readonly Dictionary<Guid,AlarmNode> _alarmNodes = new Dictionary<Guid, AlarmNode>();
        /// <summary>
        /// Root alarm id as of the last Refresh; Add(Guid, Guid) uses it as the parent when a
        /// message gives Guid.Empty.
        /// </summary>
        private Guid _rootId;
        /// <summary>
        /// Last result of the AlarmConfiguration license check, written only by GetPermissions;
        /// while false, UpdateNode shows status 0 and every node as enabled.
        /// </summary>
        private bool _isPermission;
        private BindingList<AlarmNode> _treeDataSource;
        public PresenterAlarm(IViewAlarm view) : base(view)
        {
            View.ListLayoutDisplayName = ViewManager.LayoutManager.ListLayoutDisplayName;
            
            SubscribeMvpMsg(MvpMessages.RefreshView);
            SubscribeMvpMsg(MvpMessages.RefreshOnlySelectedItemView);
            SubscribeMvpMsg(MvpMessages.SelectedAddItem);
            SubscribeMvpMsg(MvpMessages.AlarmAddItem);
            SubscribeMvpMsg(MvpMessages.AlarmDeleteItem);
            SubscribeMvpMsg(MvpMessages.AlarmMoveItem);
            SubscribeMvpMsg(MvpMessages.LayoutChangeItem);
            SubscribeMvpMsg(MvpMessages.ListLayoutDisplayNameChanged);
            SubscribeMvpMsg(MvpMessages.SelectedCreateItem);
            SubscribeMvpMsg(MvpMessages.DataChanged);
        }

        /// <summary>
        /// Holds the Nodes list of the root node built by CollectData, so the root alarm itself is
        /// not an entry; its children are the top level.
        /// </summary>
        public BindingList<AlarmNode> TreeDataSource => _treeDataSource;

        private void SetTreeDataSource(BindingList<AlarmNode>value)
        {
            _treeDataSource = value;
        }


        /// <summary>
        /// Only forwards the move; the nodes here change on a later AlarmMoveItem message or
        /// Refresh, not in this call.
        /// </summary>
        public void MoveAlarm(Guid alarmId , Guid parentGroupId)
        {
            SrvAlarm.MoveAlarm(alarmId,parentGroupId,false);
        }

        public void ChangeAlarmLayoutLink(Guid alarmId, Guid layoutId)
        {
            SrvAlarm.ChangeAlarmLayoutLink(alarmId,layoutId);
        }

        public void TreeOnSelect(Guid alarmId)
        {
            SrvAlarm.SelectedAlarmId = alarmId;
        }

        public void CreateAlarm(Guid groupId)
        {
            SrvAlarm.CreateAlarm(groupId);
        }

        /// <summary>
        /// Unlike the other tree actions here, this one rebuilds the whole tree at once with
        /// Refresh.
        /// </summary>
        public void AddAllChannels(Guid groupId)
        {
            SrvAlarm.AddAllChannels(groupId);
            Refresh();
        }

        public void NodeNameChanged(Guid id, string newName)
        {
            SrvAlarm.RenameItem(id, newName);
        }

        public void DeleteNode(Guid id)
        {
            SrvAlarm.DeleteAlarm(id, false);
        }

        public void AddGroup(Guid parentId)
        {            
            SrvAlarm.AddGroup(parentId);
        }

        public void ChangeAlarmEnable(Guid alarmId)
        {            
            SrvAlarm.ChangeAlarmEnable(alarmId);
        }

        public void AlarmSetSelected(string name)
        {
            // Skips the full rebuild when the view reports the set that is already selected.
            if (SrvAlarm.SelectedAlarmSet != name)
            {
                SrvAlarm.SelectedAlarmSet = name;
                Refresh();
            }
        }

        public void AddAlarmSet()
        {            
            InputBox inputBox = new InputBox { Text = Messages.Enter_the_alarmset_name };

            if (inputBox.ShowDialog() == DialogResult.OK)
            {
                // The new set is selected and the tree rebuilt only when the dialog ends with OK
                // and SrvAlarm accepts the name; otherwise nothing changes.
                if (SrvAlarm.AddAlarmSet(inputBox.InputText, true, false))
                {
                    SrvAlarm.SelectedAlarmSet = inputBox.InputText;
                    Refresh();
                }
            }
        }

        public void RemoveAlarmSet(string name)
        {            
            // Removal runs inside the confirmation callback and only when the user confirms;
            // declining leaves sets and tree untouched.
            View.ShowConfirmationMessage(string.Format(Messages.Delete_the_alarm_set, name),
                isDelete =>
                {
                    if (isDelete)
                    {
                        // The sets and the tree are shown anew, with the base set selected when
                        // the removed set was the selected one.
                        SrvAlarm.RemoveAlarmSet(name,false);
                        Refresh();
                    }
                });
        }

        public override void Refresh()
        {
            // Must come before the tree is built, because this call sets _isPermission, which
            // decides the status and enabled state of every node.
            Dictionary<int, bool> permissions = GetPermissions(new[] { (int)LapMonitorPermissions.AlarmConfiguration }, null);
            View.SetPermissions(permissions);

            List<string> alarmSets = SrvAlarm.GetAlarmSets();
            View.SetAlarmSets(alarmSets);

            // A selected set that no longer appears in the list is replaced by null before the
            // view is told which set to select.
            if (!alarmSets.Contains(SrvAlarm.SelectedAlarmSet))
            {
                SrvAlarm.SelectedAlarmSet = null;
            }

            View.SelectAlarmSet(SrvAlarm.SelectedAlarmSet);
            View.SetReadOnly(SrvProject.ProjectMng.IsReadOnly);
            // Removing a set is allowed only in a writable project and never for the main set.
            View.EnableRemoveAlarmSet(!SrvProject.ProjectMng.IsReadOnly && !SrvAlarm.IsMainAlarmSet(SrvAlarm.SelectedAlarmSet));


            Alarm tree = SrvAlarm.AlarmsTree;
            _rootId = tree.Id;            
            //Обновление дерева набора тревог

            View.SelectAlarm(SrvAlarm.SelectedAlarmId);
            // Clearing the index makes CollectData create a new node for every alarm instead of
            // reusing nodes from the old data source.
            _alarmNodes.Clear();            
            SetTreeDataSource(CollectData(tree, Guid.Empty).Nodes);

            View.RefreshAllTree();
            // Selects again after RefreshAllTree, since the rebuild replaced every node object.
            View.SelectAlarm(SrvAlarm.SelectedAlarmId);
        }


        /// <inheritdoc />
        public override void OnMvpMsgreceived(string message,object args)
        {
            // Any exception from a handler is logged as a warning and swallowed, so a failed
            // partial update leaves the tree as far as it got.
            try
            {
                switch (message)
                {
                    case MvpMessages.RefreshView:
                        Refresh();
                        break;
                    case MvpMessages.AlarmDeleteItem:
                        if (args is Guid deleteId)
                        {
                            Delete(deleteId);
                        }
                        break;
                    case MvpMessages.AlarmAddItem:
                        // The tuple is (alarm id, new parent id); Add builds that node and its
                        // whole subtree under the parent.
                        if (args is Tuple<Guid, Guid> result)
                        {
                            Add(result.Item1, result.Item2);
                        }
                        break;
                    case MvpMessages.AlarmMoveItem:
                        // A move is a delete of the old node followed by a re-add under the new
                        // parent.
                        if (args is Tuple<Guid, Guid> moveResult)
                        {
                            Refresh(moveResult.Item1, moveResult.Item2);
                        }
                        break;
                    case MvpMessages.SelectedCreateItem:
                        if (args is Guid createId)
                        {
                            Alarm tmpCreateAlarm = SrvAlarm.GetAlarm(createId);
                            Add(tmpCreateAlarm);
                        }
                        break;
                    // Without a Guid argument, or with an unknown id, the whole tree from the root
                    // is re-read; nodes are updated in place and not attached to any parent here.
                    case MvpMessages.SelectedAddItem:

                        Alarm tmpAlarm = SrvAlarm.AlarmsTree;
                        if (args is Guid tmpAddId)
                        {
                            tmpAlarm = SrvAlarm.GetAlarm(tmpAddId) ?? SrvAlarm.AlarmsTree;
                        }
                        RefreshWithChildren(tmpAlarm);
                        break;
                    case MvpMessages.RefreshOnlySelectedItemView:
                        // Re-reads one node only; an id SrvAlarm does not know gives null and is
                        // ignored by Add(Alarm).
                        if (args is Guid selectOnlyId)
                        {                            
                            Alarm refreshOnlyTmp = SrvAlarm.GetAlarm(selectOnlyId);
                            Add(refreshOnlyTmp);
                        }
                        break;
                    case MvpMessages.LayoutChangeItem:
                        if (args is Guid changeItemId)
                        {
                            View.SelectAlarm(changeItemId);
                        }
                        break;
                    case MvpMessages.ListLayoutDisplayNameChanged:
                        if (args is Dictionary<Guid, string> nameDict)
                        {
                            View.ListLayoutDisplayName = nameDict;
                        }
                        break;
                    case MvpMessages.DataChanged:
                        Refresh();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.Warn(@"OnMvpMsgreceived:" + e.Message);
            }
        }

        /// <summary>
        /// Only AlarmConfiguration is recognised; other ids are skipped and absent from the result,
        /// and empty input returns an empty dictionary without touching _isPermission.
        /// </summary>
        public override Dictionary<int, bool> GetPermissions(IEnumerable<int> permissions, object context)
        {
            Dictionary<int, bool> result = new Dictionary<int, bool>();

            if (permissions.IsNullOrEmpty())
            {
                return result;
            }

            foreach (int permission in permissions)
            {
                switch ( permission )
                {
                    case (int) LapMonitorPermissions.AlarmConfiguration:
                        _isPermission = LicenseInformation.Instance.GetPermission(LapMonitorPermissions.AlarmConfiguration);
                        result[(int)LapMonitorPermissions.AlarmConfiguration] = _isPermission;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Обновление узла на экране, если тревога найдена
        /// </summary>
        /// <param name="tmpAlarm">Данные алармов о группах и тегах</param>
        private void Add(Alarm tmpAlarm)
        {
            // Passes Guid.Empty as parent, so an existing node keeps its ParentId; the node is not
            // linked into any parent's list.
            if(tmpAlarm != null)
                UpdateNode(tmpAlarm);
        }
        /// <summary>
        /// Обновление узла и всех вложенных узлов на экране
        /// </summary>
        /// <param name="tmpNewAlarm">Данные алармов о группах и тегах</param>
        private void RefreshWithChildren(Alarm tmpNewAlarm)
        {
            // Batches the updates of the alarm and its descendants between BeginUpdate and
            // EndUpdate on the view.
            View.BeginUpdate();
            UpdateNode(tmpNewAlarm);
            foreach (Alarm group in tmpNewAlarm.Items.Flatten(x => x.Items))
            {
                UpdateNode(group);
            }
            View.EndUpdate();
        }

        /// <summary>
        /// Updates or creates the node for the alarm under the given parent, links it to that
        /// parent if the parent is indexed, then recurses into the children. Example: moving group
        /// G holding tag T under P runs UpdateNode(G, P), P.Add(G), then Add(T, G), which links T
        /// to G.
        /// </summary>
        private void Add(Guid tmpOldId, Guid tmpNewParentId)
        {
            try
            {
                Alarm mainAlarmCreateAdd = SrvAlarm.GetAlarm(tmpOldId);
                if (mainAlarmCreateAdd != null)
                {
                    if (tmpNewParentId == Guid.Empty)
                    {
                        // Guid.Empty means top level, so the node is placed under the root node
                        // and gets a non-empty ParentId.
                        tmpNewParentId = _rootId;
                    }

                    AlarmNode newGroup = UpdateNode(mainAlarmCreateAdd, tmpNewParentId);

                    //Если предок найден, то добавляем в него этот узел
                    if (newGroup != null && _alarmNodes.TryGetValue(tmpNewParentId, out AlarmNode parent))
                    {
                        parent.Add(newGroup);
                    }

                    //Создаем узлы на экране
                    foreach (Alarm child in mainAlarmCreateAdd.Items)
                    {
                        
                        // UpdateNode never returns null, and newGroup.Id is the alarm's own id, so
                        // each child is linked to the node just built.
                        Add(child.Id, newGroup.Id);
                    }
                }                    
                
            }
            catch (Exception e)
            {
                Logger.Warn(MethodBase.GetCurrentMethod().Name + ": " + e.Message);
            }
        }

        private void Delete(Guid id)
        {
            try
            {
                // An id not in the index is ignored, so deleting an unknown or already deleted
                // node does nothing.
                if (_alarmNodes.TryGetValue(id, out AlarmNode node))
                {
                    // Children are copied first because the recursive calls below remove them
                    // through parentNode.Remove, which may change node.Nodes during enumeration.
                    List<AlarmNode> childrenToRemove = new List<AlarmNode>();
                    foreach (AlarmNode childNodeVia in node.Nodes)
                    {
                        childrenToRemove.Add(childNodeVia); 
                    }

                    foreach (AlarmNode childNode in childrenToRemove)
                    {
                        Delete(childNode.Id);
                    }

                    // Удаляем узел из словаря по id
                    _alarmNodes.Remove(id);

                    // Удаляем его из родительского узла, если родитель есть
                    if (node.ParentId == Guid.Empty)//если основная группа удаляем на экране если дочерняя то на глубину
                    {                        
                        // A node without a ParentId is taken as top level and removed from the
                        // node of the current AlarmsTree root.
                        if (_alarmNodes.TryGetValue(SrvAlarm.AlarmsTree.Id, out AlarmNode nodeTree))
                        {
                            nodeTree.Remove(node);
                        }
                    }
                    else
                    {
                        if (_alarmNodes.TryGetValue(node.ParentId, out AlarmNode parentNode))
                        {
                            parentNode.Remove(node);
                        }
                    }


                }
            }
            catch (Exception e)
            {
                Logger.Warn(MethodBase.GetCurrentMethod().Name + ": " + e.Message);
            }
        }

        /// <summary>
        /// Delete drops the ids of the node and its subtree from the index, so Add then builds new
        /// node objects for all of them.
        /// </summary>
        private void Refresh(Guid tmpOldId, Guid tmpNewParentId)
        {
            Delete(tmpOldId);
            Add(tmpOldId, tmpNewParentId);
        }

        /// <summary>
        /// Собирает узел вместе со всеми дочерними узлами.
        /// </summary>
        /// <param name="tmpAlarm">Данные алармов о группах и тегах</param>
        private AlarmNode CollectData(Alarm tmpAlarm, Guid parentId)
        {
            // Depth first: each node gets its alarm's parent id, the root gets Guid.Empty. Only
            // Refresh calls this, right after clearing the index, so every node is new and
            // receives its children once.
            AlarmNode node = UpdateNode(tmpAlarm, parentId);

            foreach (Alarm item in tmpAlarm.Items)
            {
                // Рекурсивно добавляем дочерний узел
                AlarmNode child = CollectData(item, tmpAlarm.Id);
                node.Nodes.Add(child);
            }

            return node; // Возвращаем ссылку на новый узел
        }

        private AlarmNode UpdateNode(Alarm tmpAlarm)
        {
            return UpdateNode(tmpAlarm, Guid.Empty);
        }

        private AlarmNode UpdateNode(Alarm tmpAlarm, Guid parentId)
        {
            AlarmNode node;
            
            // A known id reuses its node, so properties change in place on the object the view is
            // already bound to.
            if (!_alarmNodes.TryGetValue(tmpAlarm.Id, out node))
            {
                node = new AlarmNode();
                _alarmNodes.Add(tmpAlarm.Id, node);
            }
                        
            AlarmResult alarmResult = SrvAlarm.GetResultAlarm(tmpAlarm.Id);

            int status = 0;
            // Status stays 0 when there is no result or no permission.
            if (alarmResult != null && _isPermission)
            {
                status = (int)alarmResult.Status;
            }

            AlarmDataType nodeType = AlarmDataType.Tag;

            if (tmpAlarm.IsGroup)
            {
                nodeType = AlarmDataType.Group;
            }            
            
            // Заполняем узел значениями
            node.Status = status;
            node.Id = tmpAlarm.Id;
            // Guid.Empty keeps the node's previous ParentId, so single-node refreshes do not
            // detach it from its place.
            node.ParentId = parentId != Guid.Empty ? parentId : node.ParentId;
            node.Name = tmpAlarm.Name;        
            node.AlarmType = nodeType;
            // Without permission every node shows as enabled; with it, the alarm's own Enabled
            // flag applies.
            node.IsEnable = !_isPermission || tmpAlarm.Enabled;
            node.LinkedLayoutId = tmpAlarm.LinkedLayoutId;
            
            UpdateAlarmImageIndex(node);
            
            return node;
        }

        /// <summary>
        /// Groups get 1 to 3, enabled tags 4 to 6 by status, disabled tags always 7, and any
        /// unmatched status leaves 0. Example: an enabled tag with StateChange gets 5, a disabled
        /// tag with Error gets 7.
        /// </summary>
        private void UpdateAlarmImageIndex(AlarmNode node)
        {
            int tempImage = 0;

            if (node.AlarmType == AlarmDataType.Group)
            {
                tempImage = node.Status switch
                {
                    (int)AlarmResultStatus.Inactive => 1,
                    (int)AlarmResultStatus.Normal => 1,
                    (int)AlarmResultStatus.StateChange => 2,
                    (int)AlarmResultStatus.Error => 3,

                    _ => tempImage
                };
            }
            else
            {
                if (node.IsEnable)
                {
                    tempImage = node.Status switch
                    {
                        (int)AlarmResultStatus.Inactive => 4,
                        (int)AlarmResultStatus.Normal => 4,
                        (int)AlarmResultStatus.StateChange => 5,
                        (int)AlarmResultStatus.Error => 6,

                        _ => tempImage
                    };
                }
                else
                {
                    tempImage = 7;
                }
            }

            // Assigns only on change; while the view is not loaded, change notifications are
            // suspended around the assignment and resumed in finally even if the setter throws.
            if (node.ImageIndex != tempImage)
            {
                bool update = View.IsViewLoaded;
                try
                {
                    if (!update)
                    {
                        node.SuspendPropertyChanged();
                    }
                    node.ImageIndex = tempImage;
                }
                finally
                {
                    if (!update)
                    {
                        node.ResumePropertyChanged();
                    }
                }
            }
        }
    }
}
