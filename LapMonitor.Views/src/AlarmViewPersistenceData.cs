/*
 * Saved state of an alarm view: an expanded flag per Guid, a sorted flag and a find-panel flag.
 * Clone makes an independent copy.
 */
using System;
using System.Collections.Generic;
using Atom.Core;
using Atom.Core.Persistence;

namespace LapMonitor.Views
{
	[Serializable]
	public class AlarmViewPersistenceData : AtomPersistenceData, ICloneable
	{
		private SerializableDictionary<Guid, bool> _isExpanded;
		private bool _isSorted;
		private bool _isFindPanelShown;

		public AlarmViewPersistenceData() =>
			this._isExpanded = new SerializableDictionary<Guid, bool>();

		public SerializableDictionary<Guid, bool> IsExpanded
		{
			get => this._isExpanded;
			set => this._isExpanded = value;
		}

		public bool IsSorted
		{
			get => this._isSorted;
			set => this._isSorted = value;
		}

		public bool IsFindPanelShown
		{
			get => this._isFindPanelShown;
			set => this._isFindPanelShown = value;
		}

		public override object Clone()
		{
			var item = new AlarmViewPersistenceData();

			// Entries go into the copy's own dictionary, so later changes to one object's expanded
			// flags leave the other's untouched.
			foreach (var isExpanded in (Dictionary<Guid, bool>)this.IsExpanded)
			{
				item.IsExpanded.Add(new Guid(isExpanded.Key.ToByteArray()), isExpanded.Value);
			}

			item._isSorted = this._isSorted;
			item._isFindPanelShown = this._isFindPanelShown;
			return item;
		}
	}
}
