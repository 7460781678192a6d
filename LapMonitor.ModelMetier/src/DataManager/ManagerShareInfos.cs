namespace LapMonitor.ModelMetier.DataManager
{
	using Atom.Core;
	using Atom.IO;
	using Atom.IO.OfficeFiles;
	using Atom.Mvp;

	using DocumentFormat.OpenXml.Spreadsheet;


	/// <summary>
	/// Classe de gestion - persistance des informations de partage de fichiers
	/// </summary>
	public class ManagerShareInfos : DataManagerXml<ObjectData.ShareInfos>, IServices.IManagerShareInfos
	{
		/// <summary>
		/// Initialise une nouvelle instance de la classe <see cref="ManagerShareInfos" />.
		/// </summary>
		public ManagerShareInfos()
			: base()
		{
		}
	}
}
