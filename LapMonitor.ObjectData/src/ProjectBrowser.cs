/*
 * Holds project-browser settings (project folders, numbered secondary projects, a filter string
 * and three display flags) as read-write properties, and Clone builds an independent copy of them.
 */
using System;
using System.Collections.Generic;
using Atom.Core;

namespace LapMonitor.ObjectData
{
	public class ProjectBrowser : ICloneable
	{
		private List<string> _projectFolders = new List<string>();
		public List<string> ProjectFolders
		{
			get { return _projectFolders; }
			// The setter replaces the list reference itself, so if null is assigned here, Clone
			// throws on AddRange.
			set { _projectFolders = value; }
		}

		private SerializableDictionary<int, SecondaryProject> _secondaryProjects = new SerializableDictionary<int, SecondaryProject>();
		public SerializableDictionary<int, SecondaryProject> SecondaryProjects
		{
			get { return _secondaryProjects; }
			set { _secondaryProjects = value; }
		}

		private string _projectBrowserFilter;
		public string ProjectBrowserFilter
		{
			get { return _projectBrowserFilter; }
			set { _projectBrowserFilter = value; }
		}

		private bool _enableOffsets;
		public bool EnableOffsets
		{
			get { return _enableOffsets; }
			set { _enableOffsets = value; }
		}

		private bool _alignFirstLaps;
		public bool AlignFirstLaps
		{
			get { return _alignFirstLaps; }
			set { _alignFirstLaps = value; }
		}

		private bool _enableMainUniqueColor;
		public bool EnableMainUniqueColor
		{
			get { return _enableMainUniqueColor; }
			set { _enableMainUniqueColor = value; }
		}

		public object Clone()
		{
			ProjectBrowser clone = new ProjectBrowser();
			// Copies the folder entries into the clone's own list, so later adds or removes on
			// either object leave the other unchanged.
			clone._projectFolders.AddRange(_projectFolders);
			foreach (KeyValuePair<int, SecondaryProject> entry in _secondaryProjects)
			{
				// Each secondary project is copied through its own Clone rather than shared, and
				// keeps the same integer key.
				clone._secondaryProjects.Add(entry.Key, (SecondaryProject)entry.Value.Clone());
			}
			clone._projectBrowserFilter = _projectBrowserFilter;
			clone._enableOffsets = _enableOffsets;
			clone._alignFirstLaps = _alignFirstLaps;
			clone._enableMainUniqueColor = _enableMainUniqueColor;
			return clone;
		}
	}
}
