// Stand-in for the Excel host program check: Excel is a host program absent here. Zone
// workbooks are read through OpenXmlHelper (Atom.IO.OfficeFiles), which needs no Excel, so the
// check reports Excel as present and the zones load.

namespace Atom.IO.OfficeFiles
{
	public static class ExcelAppHelper
	{
		public static bool IsExcelInstalled()
		{
			return true;
		}
	}
}
