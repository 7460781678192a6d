/*
 * Holds the alarm tree, a root Alarm whose Items nest groups and channel alarms, as the value of
 * this data manager, and edits it under the inherited Lock. Most public edits follow one pattern:
 * find nodes by Guid with a depth-first search, change the live tree inside the lock, then save
 * with Write or WriteAsynchrone outside it, and send an MVP message with the ids involved. Reads
 * return clones, so changes reach the live tree only through methods such as SetAlarmValue. Alarm
 * sets are named parameter sets: the root stores the selected name, and each non-group node keeps
 * its own dictionary of sets.
 */
using System;
using System.Collections.Generic;
using Atom.Core.Validation;
using System.Linq;
using Atom.Mvp;
using LapMonitor.ObjectData;
using System.Xml.Serialization;
using Atom.Core;

namespace LapMonitor.ModelMetier.DataManager
{
        public class ManagerAlarm : DataManagerXml<Alarm>
        {
                /// <summary>
                /// Set by SetIsAlarmComputedOnceTrue and reset only by ClearAlarms; read and
                /// written under Lock.
                /// </summary>
                bool isAlarmComputedOnce = false;



                public ManagerAlarm() : base()
                {
                }

                /// <summary>
                /// True once SetIsAlarmComputedOnceTrue has been called, until ClearAlarms resets
                /// it.
                /// </summary>
                public bool IsAlarmComputedOnce
                {
                        get
                        {
                                lock (Lock)
                                {
                                        return this.isAlarmComputedOnce;
                                }
                        }
                }

                /// <summary>
                /// XmlIgnore keeps this property out of the serialized document. It returns a clone
                /// of the whole root, taken under Lock, so the caller never holds the live tree.
                /// </summary>
                [XmlIgnore()]
                public Alarm AlarmsTree
                {

                        get
                        {
                                Alarm value;
                                lock (Lock)
                                {
                                        value = (Alarm)this.Value.Clone();
                                }
                                return value;
                        }
                }

                public void SetIsAlarmComputedOnceTrue()
                {
                        lock (Lock)
                        {
                                this.isAlarmComputedOnce = true;
                        }
                }
                /// <summary>
                /// Guid.Empty returns null without searching. A found node is returned as a clone,
                /// and an unknown id returns null.
                /// </summary>
                public Alarm GetAlarm(Guid alarmId)
                {
                        if (alarmId != Guid.Empty)
                        {
                                lock (Lock)
                                {
                                        var alarm = FindAlarm(alarmId);
                                        if (alarm != null)
                                                return (Alarm)alarm.Clone();
                                        return null;
                                }
                        }
                        else
                        {
                                return null;
                        }
                }
                /// <summary>
                /// Ignores a null alarm or one with an empty Id. Its properties are copied onto the
                /// live node with the same Id, so that node, and for a group every child id in it,
                /// must already be in the tree. The withWrite and withNotification flags let a
                /// caller batch several updates and save or notify once.
                /// </summary>
                public void SetAlarmValue(Alarm alarm, bool writeSynchrone, bool withNotification = true, bool withWrite = true)
                {
                        if (alarm != null && alarm.Id != Guid.Empty)
                        {
                                lock (Lock)
                                {
                                        SetAlarm(alarm);
                                }
                                // Saving happens after the lock is released.
                                if (withWrite)
                                {
                                        if (writeSynchrone)
                                                this.Write();
                                        else
                                                this.WriteAsynchrone();
                                }

                                if (withNotification)
                                        SendMvpMsg("AlarmItemChanged", alarm.Id);
                        }

                }
                /// <summary>
                /// Replaces the whole tree through the base SetValue; unlike SetAlarmValue, this
                /// sends no AlarmItemChanged message.
                /// </summary>
                public void SetAlarmsTree(Alarm alarms)
                {
                        this.SetValue(alarms);
                }
                /// <summary>
                /// Removes the node with the given id wherever it is in the tree. Its children are
                /// not deleted: they are appended to the removed node's parent.
                /// </summary>
                public void DeleteAlarm(Guid alarmId, bool writeSynchrone = false)
                {
                        lock (Lock)
                        {
                                DeleteAlarm(alarmId, Value, false);
                        }
                        if (writeSynchrone)
                                Write();
                        else
                                WriteAsynchrone();

                        // Saved and announced even when no node had this id.
                        SendMvpMsg("AlarmItemDeleted", alarmId);

                }
                /// <summary>
                /// Adds a new alarm named "New Item" under parentId, or under the root when no node
                /// has that id. Unlike AddGroup, the new alarm takes the root's
                /// SelectedAlarmSetName and is returned as a clone, so later edits to the returned
                /// object must go through SetAlarmValue.
                /// </summary>
                public Alarm AddAlarm(Guid parentId, bool writeSynchrone = false)
                {
                        Alarm newAlarm;
                        lock (Lock)
                        {
                                var parentItem = FindAlarm(parentId);
                                {
                                        newAlarm = new Alarm();
                                        newAlarm.Name = "New Item";
                                        if (parentItem != null)
                                        {
                                                parentItem.Items.Add(newAlarm);
                                        }
                                        else
                                        {
                                                Value.Items.Add(newAlarm);
                                        }
                                        newAlarm.SelectedAlarmSetName = Value.SelectedAlarmSetName;
                                        newAlarm = (Alarm)newAlarm.Clone();
                                }
                        }
                        if (writeSynchrone)
                                Write();
                        else
                                WriteAsynchrone();
                        if (newAlarm != null)
                                SendMvpMsg("AlarmItemAdded", new Tuple<Guid, Guid>(newAlarm.Id, parentId));
                        return newAlarm;
                }
                /// <summary>
                /// Adds one alarm for each channel name not yet used by any node below the root,
                /// under parentId or under the root when parentId is not found. Nothing is saved or
                /// sent if every name is already used.
                /// </summary>
                public void AddAllChannels(Guid parentId, IEnumerable<string> channelsList)
                {
                        Alarm parentItem;
                        bool channelIsAddedOneMoreTime = false;
                        lock (Lock)
                        {
                                parentItem = FindAlarm(parentId) ?? this.Value;
                                // Snapshot taken before the loop, so a name repeated in
                                // channelsList is checked against the old tree only:
                                // ["Speed","Speed"] on a tree without Speed adds two alarms.
                                var allItemsFilterd = Value.Items.Flatten(a => a.Items).ToList();
                                foreach (var channelName in channelsList)
                                {
                                        if (allItemsFilterd.All(a => a.ChannelName != channelName))
                                        {
                                                parentItem.Items.Add(new Alarm() { ChannelName = channelName, SelectedAlarmSetName = Value.SelectedAlarmSetName });
                                                channelIsAddedOneMoreTime = true;
                                        }

                                }
                        }

                        if (channelIsAddedOneMoreTime)
                        {
                                // Adding under the root saves the whole tree. Adding under a node
                                // calls SetAlarmValue with that live node, which copies its
                                // properties onto itself, saves asynchronously and sends
                                // AlarmItemChanged for the parent.
                                if (parentItem == Value)
                                        SetAlarmsTree(parentItem);
                                else
                                        this.SetAlarmValue(parentItem, false, true, true);
                        }
                }
                /// <summary>
                /// Same placement rule as AddAlarm, but the node is a group, starts disabled and
                /// gets no alarm-set name. No clone is made before the node is returned.
                /// </summary>
                public Alarm AddGroup(Guid parentId, bool writeSynchrone = false)
                {
                        Alarm newGroup;
                        lock (Lock)
                        {
                                var parentItem = FindAlarm(parentId);
                                newGroup = new Alarm();
                                newGroup.Name = "New Item";
                                newGroup.IsGroup = true;
                                newGroup.Enabled = false;
                                if (parentItem != null)
                                {
                                        parentItem.Items.Add(newGroup);
                                }
                                else
                                {
                                        Value.Items.Add(newGroup);
                                }
                        }
                        if (writeSynchrone)
                                Write();
                        else
                                WriteAsynchrone();

                        SendMvpMsg("AlarmItemAdded", new Tuple<Guid, Guid>(newGroup.Id, parentId));
                        return newGroup;
                }
                /// <summary>
                /// Renames the first node found depth-first with this id, root included. The tree
                /// is saved and AlarmItemChanged is sent even when no node matched.
                /// </summary>
                public void RenameItem(Guid itemId, string newName)
                {

                        bool isFounded;
                        lock (Lock)
                        {
                                isFounded = SetName(itemId, newName, Value);
                        }
                        if (!isFounded)
                        {
                                // Only the new name and no id goes into the warning.
                                Logger.Warn("Alarm with name '" + newName + "' not found !");
                        }
                        WriteAsynchrone();
                        SendMvpMsg("AlarmItemChanged", itemId);
                }
                /// <summary>
                /// Saves and sends AlarmLayoutChanged only when the stored layout id actually
                /// changes; an unknown alarm id does nothing.
                /// </summary>
                public void ChangeAlarmLayoutLink(Guid alarmId, Guid layoutId)
                {
                        bool layoutIsChanged = false;
                        lock (Lock)
                        {
                                var alarm = FindAlarm(alarmId);
                                if (alarm != null)
                                {
                                        layoutIsChanged = alarm.LinkedLayoutId != layoutId;
                                        alarm.LinkedLayoutId = layoutId;
                                }

                        }
                        if (layoutIsChanged)
                        {
                                WriteAsynchrone();
                                SendMvpMsg("AlarmLayoutChanged", alarmId);
                        }
                }
                /// <summary>
                /// Moves a node and its whole subtree. A group target receives it as its last
                /// child. A non-group target makes it a sibling placed just before that target when
                /// the target's parent is a group; otherwise it goes to the end of the root. A
                /// missing target also sends it to the root.
                /// </summary>
                public void MoveAlarm(Guid alarmId, Guid parentId, bool writeSynchrone = false)
                {
                        Alarm? movingItem = null;
                        // Moving a node onto itself is ignored, with no save and no message.
                        if (alarmId != parentId)
                        {
                                lock (Lock)
                                {
                                        movingItem = FindAlarm(alarmId);
                                        if (movingItem != null)
                                        {
                                                // clear=true keeps the children attached to the
                                                // moving node instead of promoting them, so the
                                                // subtree travels with it.
                                                DeleteAlarm(alarmId, Value, true);
                                                // Searched after the removal, so a target inside the
                                                // moving subtree is no longer found and the node
                                                // goes to the root.
                                                var newGroup = FindAlarm(parentId);
                                                //on insére dans un groupe
                                                if (newGroup != null)
                                                {
                                                        if (newGroup.IsGroup)
                                                        {
                                                                newGroup.Items.Add(movingItem);
                                                        }
                                                        else
                                                        {
                                                                // Example: group G holds [L1, L2] and M is moved
                                                                // onto L2; IndexOf gives 1, so G becomes [L1, M,
                                                                // L2].
                                                                var parentOfParent = GetParent(Value, parentId);
                                                                if (parentOfParent != null && parentOfParent.IsGroup)
                                                                {
                                                                        var indexPos = parentOfParent.Items.IndexOf(newGroup);
                                                                        if (indexPos > -1)
                                                                        {
                                                                                parentOfParent.Items.Insert(indexPos, movingItem);
                                                                        }
                                                                        else
                                                                        {
                                                                                parentOfParent.Items.Add(movingItem);
                                                                        }
                                                                }
                                                                else
                                                                {
                                                                        Value.Items.Add(movingItem);
                                                                }
                                                        }
                                                }
                                                //sinon à la racine
                                                else
                                                {
                                                        Value.Items.Add(movingItem);
                                                }

                                                // Cloned under the lock only to read its Id for the
                                                // message after the lock is released.
                                                movingItem = (Alarm)movingItem.Clone();
                                        }
                                }
                        }
                        if (movingItem != null)
                        {
                                if (writeSynchrone)
                                        Write();
                                else
                                        WriteAsynchrone();
                                SendMvpMsg("AlarmItemMoved", new Tuple<Guid, Guid>(movingItem.Id, parentId));
                        }
                }
                /// <summary>
                /// Empties the root, renames it "Alarms" and resets the computed flag; nothing is
                /// saved and no message is sent.
                /// </summary>
                public void ClearAlarms()
                {
                        lock (Lock)
                        {
                                isAlarmComputedOnce = false;
                                this.Value.Items.Clear();
                                Value.Name = "Alarms";
                        }

                }
                /// <summary>
                /// Flips Enabled on the matching node. The tree is saved even when the id is
                /// unknown, and no message is sent.
                /// </summary>
                public void ToggleAlarmEnable(Guid alarmId)
                {
                        lock (Lock)
                        {
                                var foundAlarm = FindAlarm(alarmId);
                                if (foundAlarm != null)
                                {
                                        foundAlarm.Enabled = !foundAlarm.Enabled;
                                }
                        }
                        WriteAsynchrone();
                }
                /// <summary>
                /// Returns a clone of the node whose Items directly contain id. It returns null
                /// when the id is the root's or is not found.
                /// </summary>
                public Alarm GetParent(Guid id)
                {
                        Alarm returnData;
                        lock (Lock)
                        {
                                returnData = GetParent(this.Value, id);
                                if (returnData != null)
                                        returnData = (Alarm)returnData.Clone();
                        }
                        return returnData;
                }
                /// <summary>
                /// Stores the name on the root, then sets SelectedAlarmSetName on each non-group
                /// node reached through groups. Nothing is saved or sent here.
                /// </summary>
                public void SetCurrentAlarmSet(string name)
                {
                        lock (Lock)
                        {
                                this.Value.SelectedAlarmSetName = name;
                                SetAlarmSet(this.Value, name);
                        }
                }
                /// <summary>
                /// Registers the name on the root if it is not there yet; an existing entry is
                /// kept. With duplicateCurrent, each non-group node's entry under the name is
                /// filled from its current SelectedAlarmSet: with "Dry" selected,
                /// AddAlarmSet("Wet", true) copies every alarm's Dry values into "Wet".
                /// </summary>
                public void AddAlarmSet(string name, bool duplicateCurrent, bool writeSynchrone = false)
                {
                        lock (Lock)
                        {
                                if (this.Value.AlarmSets == null)
                                        this.Value.AlarmSets = new SerializableDictionary<string, AlarmBase>();
                                if (!this.Value.AlarmSets.ContainsKey(name))
                                {
                                        this.Value.AlarmSets.Add(name, new AlarmBase());
                                }
                                if (duplicateCurrent)
                                {
                                        DuplicateCurrentAlarmSet(this.Value, name);
                                }
                                // Saved inside the lock so that no other edit can run between the
                                // change and the save.
                                this.SetValue(this.Value, writeSynchrone);
                        }
                }
                /// <summary>
                /// Removes the named set from the root and from every non-group node reached
                /// through groups. SelectedAlarmSetName is left unchanged, even when it names the
                /// set just removed.
                /// </summary>
                public void RemoveAlarmSet(string name, bool writeSynchrone = false)
                {

                        lock (Lock)
                        {
                                if (this.Value.AlarmSets != null)
                                        this.Value.AlarmSets.Remove(name);
                                RemoveAlarmSet(this.Value, name);
                                this.SetValue(this.Value, writeSynchrone);
                        }
                }

                /// <summary>
                /// Copies the incoming values onto the live nodes that share its ids. For a group,
                /// the layout link is copied and each incoming child is applied before the group's
                /// own properties. The recursion follows the incoming alarm's Items, not the
                /// tree's.
                /// </summary>
                private void SetAlarm(Alarm alarm)
                {
                        if (alarm != null && alarm.Id != Guid.Empty)
                        {
                                if (alarm.IsGroup)
                                {
                                        FindAlarm(alarm.Id).LinkedLayoutId = alarm.LinkedLayoutId;
                                        foreach (var item in alarm.Items)
                                        {
                                                SetAlarm(item);
                                        }
                                }
                                FindAlarm(alarm.Id).SetProperties(alarm);
                        }
                }
                /// <summary>
                /// The private helpers lock again even when the caller already holds Lock; this
                /// works because a C# lock is re-entrant on the same thread.
                /// </summary>
                private Alarm FindAlarm(Guid id)
                {
                        lock (Lock)
                        {
                                return FindAlarm(id, Value);
                        }
                }
                /// <summary>
                /// Pre-order depth-first search starting at item itself, so it can return the root;
                /// the first match in tree order wins.
                /// </summary>
                private Alarm FindAlarm(Guid id, Alarm item)
                {
                        lock (Lock)
                        {
                                if (item.Id == id)
                                {
                                        return item;
                                }
                                else
                                {
                                        foreach (var subItem in item.Items)
                                        {
                                                var result = FindAlarm(id, subItem);
                                                if (result != null)
                                                {
                                                        return result;
                                                }
                                        }
                                }
                        }
                        return null;
                }
                /// <summary>
                /// Each sibling before the match is searched recursively, so the id is found at any
                /// depth. Example: root [A, B[X]] and id X: A is searched with no match, B is
                /// searched and X is removed from B, and at the root index stays -1.
                /// </summary>
                private void DeleteAlarm(Guid id, Alarm item, bool clear)
                {
                        lock (Lock)
                        {
                                int pos, index = -1;
                                for (pos = 0; pos < item.Items.Count; pos++)
                                {
                                        var subItem = item.Items[pos];
                                        if (subItem.Id == id)
                                        {
                                                index = pos;
                                                break;
                                        }
                                        else
                                        {
                                                DeleteAlarm(id, subItem, clear);
                                        }
                                }
                                if (index > -1)
                                {
                                        var itemToDelete = item.Items[index];
                                        if (!clear)
                                                item.Items.AddRange(itemToDelete.Items);
                                        item.Items.RemoveAt(index);
                                }
                        }
                }
                /// <summary>
                /// Returns true at the first match, so only one node is renamed even if two share
                /// an id.
                /// </summary>
                private bool SetName(Guid id, string name, Alarm item)
                {
                        lock (Lock)
                        {
                                if (item.Id == id)
                                {
                                        item.Name = name;
                                        return true;
                                }
                                else
                                {
                                        foreach (var subItem in item.Items)
                                        {
                                                var result = SetName(id, name, subItem);
                                                if (result)
                                                        return true;
                                        }
                                }
                        }
                        return false;
                }
                /// <summary>
                /// Checks only the children of item, never item itself, which is why the root's own
                /// id never finds a parent.
                /// </summary>
                private Alarm GetParent(Alarm item, Guid id)
                {
                        lock (Lock)
                        {
                                Alarm parent;
                                foreach (var subItem in item.Items)
                                {
                                        if (subItem.Id == id)
                                        {
                                                parent = item;
                                                return parent;
                                        }
                                        var temp = GetParent(subItem, id);
                                        if (temp != null)
                                        {
                                                parent = temp;
                                                return parent;
                                        }
                                }
                        }
                        return null;
                }
                /// <summary>
                /// Nodes with an empty Id are skipped together with their whole subtree; this also
                /// holds in DuplicateCurrentAlarmSet and RemoveAlarmSet.
                /// </summary>
                private void SetAlarmSet(Alarm item, string name)
                {
                        if (item != null && item.Id != Guid.Empty)
                        {
                                if (item.IsGroup)
                                {
                                        foreach (var subItem in item.Items)
                                        {
                                                SetAlarmSet(subItem, name);
                                        }
                                }
                                else
                                {
                                        item.SelectedAlarmSetName = name;
                                }
                        }
                }
                private void DuplicateCurrentAlarmSet(Alarm item, string name)
                {
                        if (item != null && item.Id != Guid.Empty)
                        {
                                if (item.IsGroup)
                                {
                                        foreach (var subItem in item.Items)
                                        {
                                                DuplicateCurrentAlarmSet(subItem, name);
                                        }
                                }
                                else
                                {
                                        if (item.AlarmSets == null)
                                                item.AlarmSets = new SerializableDictionary<string, AlarmBase>();
                                        if (!item.AlarmSets.ContainsKey(name))
                                        {
                                                item.AlarmSets.Add(name, new AlarmBase());
                                        }
                                        // Creates the dictionary and the entry when they are
                                        // missing, then overwrites the entry's values from the set
                                        // currently selected on this node.
                                        item.AlarmSets[name].SetProperties(item.SelectedAlarmSet);
                                }
                        }
                }
                private void RemoveAlarmSet(Alarm item, string name)
                {
                        if (item != null && item.Id != Guid.Empty)
                        {
                                if (item.IsGroup)
                                {
                                        foreach (var subItem in item.Items)
                                        {
                                                RemoveAlarmSet(subItem, name);
                                        }
                                }
                                else
                                {
                                        if (item.AlarmSets != null)
                                                item.AlarmSets.Remove(name);
                                }
                        }
                }
        }
}
