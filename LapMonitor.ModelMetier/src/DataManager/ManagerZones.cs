namespace LapMonitor.ModelMetier.DataManager
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Threading;

	using Atom.Core;
	using Atom.IO;
	using Atom.IO.OfficeFiles;
	using Atom.Mvp;

	using DocumentFormat.OpenXml.Spreadsheet;

	using LapMonitor.ObjectData;

	/// <summary>
	/// Gestionnaire de zones
	/// </summary>
	public class ManagerZones : DataManager<ZonesList>, IDisposable
	{
		private readonly FileSystemWatcher m_zonesFileSystemWatcher;
		private readonly object m_lockZonesFileSystemWatcher = new object();
		private string m_labelsExportDirPath;
		private OpenXmlHelper m_zoneOpenXmlHelper;

		/// <summary>
		/// Thread de traitement des changements dans le dossier des zones
		/// </summary>
		private Thread m_thredTraitementZonesChange;

		/// <summary>
		/// Date Heure du dernier changement d'une zone
		/// </summary>
		private DateTime m_dateTimeLastPhysicalChangementZones;

		/// <summary>
		/// Termination en cours, arrête le thread de traitement périodique
		/// </summary>
		private bool m_terminating;

		/// <summary>
		/// Initialise une nouvelle instance de la classe <see cref="ManagerZones" />.
		/// </summary>
		public ManagerZones()
			: base()
		{
			this.m_labelsExportDirPath = PathTools.GetApplicationDataPath(@"Labels");
			this.m_zonesFileSystemWatcher = new FileSystemWatcher();
			this.m_zonesFileSystemWatcher.EnableRaisingEvents = false;
			this.m_zonesFileSystemWatcher.Filter = "*.xlsx";
			// Changed, Created, Deleted and Renamed all go to one handler: any change in the
			// folder triggers a full rescan rather than a per-file update.
			this.m_zonesFileSystemWatcher.Changed += new FileSystemEventHandler(this.ManagerData_HandlePhysicalChangement);
			this.m_zonesFileSystemWatcher.Created += new FileSystemEventHandler(this.ManagerData_HandlePhysicalChangement);
			this.m_zonesFileSystemWatcher.Deleted += new FileSystemEventHandler(this.ManagerData_HandlePhysicalChangement);
			this.m_zonesFileSystemWatcher.Renamed += new RenamedEventHandler(this.ManagerData_HandlePhysicalChangement);

			this.CheckLabelsDirectory();
		}

		/// <summary>
		/// Récupère la zone correspondante à la chaine de caractères transmise en argument
		/// </summary>
		/// <param name="zoneName">Nom de la zone</param>
		/// <returns>Zone trouvée</returns>
		/// <remarks>renvoie null si non trouvée</remarks>
		public Zone GetZone(string zoneName)
		{
			lock (this.Lock)
			{
				if (this.Value.Items.ContainsKey(zoneName))
				{
					return (Zone)this.Value.Items[zoneName].Clone();
				}
			}

			return null;
		}

		/// <summary>
		/// Mettre à jour chemin des zones
		/// </summary>
		/// <param name="zonesPath">Chemin des zones</param>
		public void SetZonesPath(string zonesPath)
		{
			if (Directory.Exists(zonesPath))
			{
				// Events are disabled while the path changes and the zones reload, so the watcher
				// cannot start a second rescan of a half-switched folder; they are enabled only
				// after a valid directory is set.
				this.m_zonesFileSystemWatcher.EnableRaisingEvents = false;

				this.m_zonesFileSystemWatcher.Path = zonesPath;

				this.UpdateZones();

				this.m_zonesFileSystemWatcher.EnableRaisingEvents = true;
			}
		}

		/// <summary>
		/// Vider la liste des zones
		/// </summary>
		public void Clear()
		{
			lock (this.Lock)
			{
				this.Value.Items.Clear();
				this.UpdateZonesName();
			}
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			if (this.m_thredTraitementZonesChange != null)
			{
				this.m_terminating = true;

				// sortir du thread
				this.m_thredTraitementZonesChange.Join();
			}
		}

		/// <summary>
		/// Callback des changements dans le dossier des zones
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">Arguments</param>
		private void ManagerData_HandlePhysicalChangement(object sender, FileSystemEventArgs e)
		{
			lock (this.m_lockZonesFileSystemWatcher)
			{
				// pas de thread de mis à jour en cours
				if (this.m_thredTraitementZonesChange == null)
				{
					// différer le traitement de 3 secondes
					this.m_dateTimeLastPhysicalChangementZones = DateTime.Now.AddMilliseconds(3000);

					// lancer le traitement
					this.m_thredTraitementZonesChange = new Thread(new ThreadStart(this.ThreadTraitementPhysicalChangementZones));
					this.m_thredTraitementZonesChange.Name = @"ThredManagerZonesTraitementPhysicalChangementZones";
					this.m_thredTraitementZonesChange.Start();
				}
				else
				{
					// le thread est déjà lancé, on retarde le traitement de 3 secondes
					if (this.m_dateTimeLastPhysicalChangementZones.Subtract(DateTime.Now).TotalMilliseconds < 3000)
					{
						// reporter le traitement au bout de 3 secondes
						this.m_dateTimeLastPhysicalChangementZones = DateTime.Now.AddMilliseconds(3000);
					}
				}
			}
		}

		/// <summary>
		/// Traitement différé des changements dans le dossier des zones
		/// </summary>
		private void ThreadTraitementPhysicalChangementZones()
		{
			TimeSpan deltaTime;
			DateTime handledDeadline;
			lock (this.m_lockZonesFileSystemWatcher)
			{
				// Test temps à attendre avant traitement
				deltaTime = this.m_dateTimeLastPhysicalChangementZones.Subtract(DateTime.Now);
				handledDeadline = this.m_dateTimeLastPhysicalChangementZones;
			}

			// Polls every 100 ms so Dispose can stop the wait quickly through m_terminating; the
			// deadline is read again each pass because the handler may have pushed it forward.
			while (deltaTime.TotalMilliseconds > 0 && !this.m_terminating)
			{
				// sleep pour attendre la date d'austorisation des mises à jour
				Thread.Sleep(100);

				lock (this.m_lockZonesFileSystemWatcher)
				{
					// Test temps à attendre avant traitement
					deltaTime = this.m_dateTimeLastPhysicalChangementZones.Subtract(DateTime.Now);
					handledDeadline = this.m_dateTimeLastPhysicalChangementZones;
				}
			}

			// When terminating, the rescan is skipped and Dispose's Join returns once the loop
			// ends.
			if (!this.m_terminating)
			{
				this.UpdateZones();
			}

			lock (this.m_lockZonesFileSystemWatcher)
			{
				// Fin thred de traitement des zones
				this.m_thredTraitementZonesChange = null;

				// un changement est arrivé pendant le traitement : relancer
				if (!this.m_terminating && this.m_dateTimeLastPhysicalChangementZones != handledDeadline)
				{
					this.m_thredTraitementZonesChange = new Thread(new ThreadStart(this.ThreadTraitementPhysicalChangementZones));
					this.m_thredTraitementZonesChange.Name = @"ThredManagerZonesTraitementPhysicalChangementZones";
					this.m_thredTraitementZonesChange.Start();
				}
			}
		}

		/// <summary>
		/// Mettre à jour la liste des zones
		/// </summary>
		private void UpdateZones()
		{
			// Order matters: files are reloaded first, then keys with no matching .xlsx are
			// dropped, and the name table is rebuilt from the final dictionary.
			this.UpdateZonesDictionnary();
			this.RemoveNonExistingZones();
			this.UpdateZonesName();
		}

		/// <summary>
		/// Mettre à jour les zones
		/// </summary>
		private void UpdateZonesDictionnary()
		{
			DirectoryInfo fileDirectory = new DirectoryInfo(this.m_zonesFileSystemWatcher.Path);

			if (fileDirectory.Exists)
			{
				try
				{
					FileInfo[] files = fileDirectory.GetFiles();

					if (!EnumerableTools.IsNullOrEmpty(files))
					{
						foreach (FileInfo file in files)
						{
							// The ".xls" prefix match admits both .xls and .xlsx (and any other
							// extension beginning with .xls); ProcessZoneFile converts .xls and
							// ignores anything that is not .xlsx afterwards.
							if ((!string.IsNullOrEmpty(file.Extension))
							&& (file.Extension.StartsWith(@".xls", StringComparison.InvariantCultureIgnoreCase)))
							{
								this.ProcessZoneFile(file.FullName);
							}
						}
					}
				}
				catch (Exception exception)
				{
					this.Logger.Error(exception, exception.Message);
				}
				finally
				{
					// Releases any helper left open when an exception escaped during the loop, so
					// the file is not kept locked.
					this.m_zoneOpenXmlHelper?.CloseDocument();
					this.m_zoneOpenXmlHelper?.Dispose();
					this.m_zoneOpenXmlHelper = null;
				}

				this.UpdateZonesName();
			}
		}

		/// <summary>
		/// Ajouter une zone au dossier des zones
		/// </summary>
		/// <param name="xlsxZoneFilePathName">Chemin + nom de la zone Excel à ajouter</param>
		private void ProcessZoneFile(string xlsxZoneFilePathName)
		{
			FileInfo fileInfo = new FileInfo(xlsxZoneFilePathName);

			// Names starting with "~" are skipped; the spreadsheet application creates these as
			// temporary lock files next to an open workbook.
			if (fileInfo.Name.StartsWith("~"))
			{
				return;
			}

			// Convertir les fichiers xls en "xlsx"
			if (fileInfo.Extension.Equals(@".xls", StringComparison.InvariantCultureIgnoreCase))
			{
				string convertFile = Path.Combine(fileInfo.DirectoryName, Path.GetFileNameWithoutExtension(fileInfo.Name) + @".xlsx");

				// On success the converted .xlsx is loaded in place of the .xls; both files share
				// a base name, so they map to the same zone key.
				Result result = Atom.IO.ExcelConverter.ExcelConverterHelper.ConvertXlsToXlsx(xlsxZoneFilePathName, convertFile, this.m_labelsExportDirPath, true);

				if (result.IsSuccess)
				{
					// sur la réussite
					xlsxZoneFilePathName = convertFile;
					fileInfo = new FileInfo(xlsxZoneFilePathName);
				}
				else
				{
					// envoyer une alerte dans les logs
					this.Logger.Warn(result.ErrorMsg);
					return;
				}
			}

			// rapide test si c'est un fichier xlsx
			if (fileInfo.Extension.ToUpperInvariant() != ".XLSX")
			{
				return;
			}

			// Nom de la zone
			string zoneName = fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf('.'));

			// Remove zone from the list
			lock (this.Lock)
			{
				// The old entry is removed before loading, so a file that now fails to load leaves
				// no stale zone behind.
				if (this.Value.Items.ContainsKey(zoneName))
				{
					this.Value.Items.Remove(zoneName);
				}
			}

			// Ajout une zone
			Zone zone = this.LoadZone(xlsxZoneFilePathName);

			if (zone != null)
			{
				zone.ZoneName = zoneName;

				// Add zone to the list
				lock (this.Lock)
				{
					this.Value.Items.Add(zoneName, zone);
				}
			}
		}

		/// <summary>
		/// Charge le fichier Excel et renvoi l'objet zone
		/// </summary>
		/// <param name="xlsxZoneFilePath">Chemin + nom du fichier Excel</param>
		/// <returns>Zone</returns>
		private Zone LoadZone(string xlsxZoneFilePath)
		{
			Zone zone = null;

			try
			{
				this.m_zoneOpenXmlHelper?.Dispose();
				this.m_zoneOpenXmlHelper = new OpenXmlHelper();

				if (!this.m_zoneOpenXmlHelper.SafeOpenExcelDocument(xlsxZoneFilePath, this.m_labelsExportDirPath, false))
				{
					this.Logger.Warn(@"Echec lors du chargements de la zone " + xlsxZoneFilePath + " après la tentative de conversion depuis xls");

					return null;
				}

				zone = new Zone();
				zone.ZoneX = this.GetValuesFromRange(@"X");

				zone.ZoneWarnTop = this.GetValuesFromRange(@"WarnTop");

				zone.ZoneWarnBottom = this.GetValuesFromRange(@"WarnBottom");

				zone.ZoneAlertTop = this.GetValuesFromRange(@"AlertTop");

				zone.ZoneAlertBottom = this.GetValuesFromRange(@"AlertBottom");

				// All five ranges must have the same number of values, since each X value pairs
				// with its four limits by index; any mismatch rejects the whole zone.
				if (zone.ZoneX.Length != zone.ZoneWarnTop.Length
				|| zone.ZoneX.Length != zone.ZoneWarnBottom.Length
				|| zone.ZoneX.Length != zone.ZoneAlertTop.Length
				|| zone.ZoneX.Length != zone.ZoneAlertBottom.Length)
				{
					this.Logger.Warn(@"Echec de chargement de la zone " + xlsxZoneFilePath + @" : calque incohérent");
					zone = null;
				}
			}
			catch (Exception exception)
			{
				zone = null;
				this.Logger.Error(exception, exception.Message);
			}
			finally
			{
				if (this.m_zoneOpenXmlHelper != null)
				{
					this.m_zoneOpenXmlHelper.CloseDocument();
					this.m_zoneOpenXmlHelper.Dispose();
					this.m_zoneOpenXmlHelper = null;
				}
			}

			// renvoyer le résultat de l'extraction
			return zone;
		}

		/// <summary>
		/// Charge une plage depuis le fichier de Zone Excel
		/// </summary>
		/// <param name="rangeName">Nom de la plage à charger</param>
		/// <returns>Contenu de la plage renseignée</returns>
		private double[] GetValuesFromRange(string rangeName)
		{
			List<double> valuesList = new List<double>();
			IEnumerable<Cell> cells = this.m_zoneOpenXmlHelper.GetZoneCells(rangeName);

			if (cells != null)
			{
				foreach (Cell cell in cells)
				{
					string value = this.m_zoneOpenXmlHelper.GetCellValue(cell);
					bool isSharedString = this.m_zoneOpenXmlHelper.IsSharedStringCell(cell);
					CellValue cellValue = cell.CellValue;

					if (cellValue != null)
					{
						double doubleValue;
						// Numeric cells are read directly; shared-string or non-numeric cells fall
						// back to parsing the displayed text with the invariant culture. Cells
						// that parse as neither are skipped, which can shorten one range and make
						// the zone fail the length check.
						if (!isSharedString && cellValue.TryGetDouble(out doubleValue))
						{
							valuesList.Add(doubleValue);
						}
						else if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out doubleValue))
						{
							valuesList.Add(doubleValue);
						}
					}
				}
			}
			else
			{
				// A missing named range yields an empty array rather than null.
				this.Logger.Warn(@"Empty zone " + this.m_zoneOpenXmlHelper.FilePath + @" drop range " + rangeName);
			}

			return valuesList.ToArray();
		}

		/// <summary>
		/// Supprimer les zones qui n'existent plus
		/// </summary>
		private void RemoveNonExistingZones()
		{
			lock (this.Lock)
			{
				string folderZone = this.m_zonesFileSystemWatcher.Path;
				List<string> keysToDel = new List<string>();

				foreach (KeyValuePair<string, Zone> kvp in this.Value.Items)
				{
					// This rebuilds the expected file name, so only keys backed by an existing
					// .xlsx in the watched folder survive, whether they came from .xlsx or
					// converted .xls files.
					if (!File.Exists(folderZone + "\\" + kvp.Key + ".xlsx"))
					{
						keysToDel.Add(kvp.Key);
					}
				}

				foreach (string keyToDel in keysToDel)
				{
					this.Value.Items.Remove(keyToDel);
				}
			}
		}

		/// <summary>
		/// Mettre à jour le table des noms de zones
		/// </summary>
		private void UpdateZonesName()
		{
			// The shared singleton list is cleared and refilled, so readers always see the current
			// dictionary keys only.
			List<string> labelsList = LapMonitor.ObjectData.ZonesName.GetInstance().Zones;
			labelsList.Clear();
			lock (this.Lock)
			{
				foreach (KeyValuePair<string, Zone> kvp in this.Value.Items)
				{
					labelsList.Add(kvp.Key);
				}
			}
		}

		/// <summary>
		/// Vérifier l'existence du dossier des étiquettes
		/// </summary>
		private void CheckLabelsDirectory()
		{
			try
			{
				if (!string.IsNullOrEmpty(this.m_labelsExportDirPath) && !Directory.Exists(this.m_labelsExportDirPath))
				{
					Directory.CreateDirectory(this.m_labelsExportDirPath);
				}
			}
			catch (Exception exception)
			{
				// tracer l'exception
				this.Logger.Warn(this.GetType().Name + @" " + exception.Message);
			}
		}
	}
}
