using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using LapMonitor.ObjectData;

namespace LapMonitor.ModelMetier.Services
{
	/// <summary>
	/// Export CSV
	/// </summary>
	public class FileExportCsv
	{
		private readonly string m_filePath;
		private readonly SessionData m_data;

		/// <summary>
		/// Initialise une nouvelle instance de la classe <see cref="FileExportCsv" />.
		/// </summary>
		/// <param name="filePath">Chemin complet du fichier à écrire</param>
		/// <param name="data">session de données</param>
		public FileExportCsv(string filePath, SessionData data)
		{
			this.m_filePath = filePath;
			this.m_data = data;
		}

		/// <summary>
		/// Static lock: concurrent exports, even from different instances, run one after another,
		/// so two exports to the same path cannot interleave.
		/// </summary>
		private static object m_lock = new object();

		/// <summary>
		/// Réalise l'écriture du fichier CSV
		/// </summary>
		public void Write()
		{
			// Write returns at once; the file is produced later on this background thread, and
			// failures are swallowed, so callers get no completion or error signal.
			Thread thread = new Thread(this.ThreadWrite) { Name = @"ThreadWriteFileExportCsv" };
			thread.Start();
		}

		/// <summary>
		/// Ecriture du fichier CSV dans un thread dédié
		/// </summary>
		private void ThreadWrite()
		{
			lock (m_lock)
			{
				if (this.m_data != null && !string.IsNullOrEmpty(this.m_filePath))
				{
					StreamWriter fileWriter = null;

					try
					{
						FileInfo fileInfo = new FileInfo(this.m_filePath);

						if (fileInfo.Exists)
						{
							// supprimer le fichier précédent
							fileInfo.Delete();
						}

						// Ouvrir le fichier
						fileWriter = new StreamWriter(this.m_filePath, false);

						// Lignes d'entêtes
						string[] channelTable;
						
						// Une case pour chaque cannal dans la case correspondente
						channelTable = new string[this.m_data.ChannelsData.ChannelIndexs.Count];

						// Placer les noms des cannaux dans la bonne case
						foreach (KeyValuePair<string, int> channelIndex in this.m_data.ChannelsData.ChannelIndexs)
						{
							// Indexes beyond the channel count are ignored. A slot that no index
							// fills stays null and is written as an empty column.
							if (channelIndex.Value < channelTable.Length)
							{
								channelTable[channelIndex.Value] = channelIndex.Key;
							}
						}
						
						// Ligne des noms des capteurs 
						string labelLine = string.Empty;

						// 2nd ligne Ligne des unités des capteurs 
						string unitLine = string.Empty;

						
						// Crééer les 2 lignes d'entêtes
						foreach (string chan in channelTable)
						{
							// Recherche présence d'une unitée
							if ((chan != null) && chan.Contains(@"|"))
							{
								// Recherche de la dernière occurence d'un séparateur
								int separatorIndex = chan.LastIndexOf(@"|");

								// Test si ce n'est pas un séparateur à la fin de la chaine de caractère
								if (separatorIndex < (chan.Length - 1))
								{
									// The unit follows the last "|". Example: "Speed|km/h" gives
									// label "Speed" and unit "km/h"; "A|B|m" gives label "A|B" and
									// unit "m"; a trailing "|" gives an empty unit cell.
									string unit = chan.Substring(separatorIndex + 1);

									// ajouter l'unité dans uniteLine
									unitLine = unitLine + unit + ";";
								}
								else
								{
									// case vide
									unitLine += ";";
								}

								string label = chan.Substring(0, separatorIndex);

								// ajouter le label dans la ligne des labels
								labelLine = labelLine + label + ";";
							}
							else
							{
								// ajouter un label sans unitée 
								labelLine = labelLine + chan + ";";

								// case vide
								unitLine += ";";
							}
						}

						// écriture de l'entête
						fileWriter.WriteLine(labelLine);
						// Two header rows, names then units, each ending with ";", with one column
						// per channel index before the data rows.
						fileWriter.WriteLine(unitLine);

						// Index du canal temps
						int timeChannelIdx = this.m_data.ChannelsData.GetChannelIndex(this.m_data.NameChannelTime);

						// Index du canal commentaire
						int commentChannelIdx = this.m_data.ChannelsData.GetChannelIndex(this.m_data.NameChannelComment);

						// pour chaque item du dictionnaire, il faut envoyer une ligne
						foreach (ReportDataItem dataItem in this.m_data.ChannelsData.Items.Values)
						{
							// Ecrire une ligne de données dans le csv
							fileWriter.WriteLine(dataItem.ValuesToCsv(timeChannelIdx, commentChannelIdx));
						}
					}
					catch (Exception)
					{
						// échec silencieux de l'export
					}
					finally
					{
						// fermer le fichier s'il est ouvert
						if (fileWriter != null)
						{
							// fermer le flux du fichier de résultat
							fileWriter.Close();
						}
					}
				}
			}
		}
	}
}
