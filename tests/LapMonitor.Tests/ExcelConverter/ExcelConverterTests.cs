using Atom.IO.ExcelConverter;
using Atom.IO.OfficeFiles;
using NPOI.HSSF.UserModel;
using Xunit;

namespace LapMonitor.Tests.ExcelConverter
{
  public class ExcelConverterTests
  {
    /// <summary>
    /// A zone workbook saved as .xls is converted to .xlsx the way ManagerZones does it (beside
    /// the .xls, skipping an existing .xlsx), and its named range is read back from the .xlsx.
    /// </summary>
    [Fact]
    public void XlsZoneWorkbookIsConvertedAndReadBack()
    {
      string dir = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
      Directory.CreateDirectory( dir );
      string xls = Path.Combine( dir, "zone.xls" );
      using( var workbook = new HSSFWorkbook() )
      {
        var sheet = workbook.CreateSheet( "Zone" );
        var row = sheet.CreateRow( 0 );
        row.CreateCell( 0 ).SetCellValue( 1 );
        row.CreateCell( 1 ).SetCellValue( 2.25 );
        row.CreateCell( 2 ).SetCellValue( "3.5" );
        var name = workbook.CreateName();
        name.NameName = "X";
        name.RefersToFormula = "'Zone'!$A$1:$C$1";
        using var stream = File.Create( xls );
        workbook.Write( stream );
      }
      string xlsx = Path.Combine( dir, "zone.xlsx" );

      var result = ExcelConverterHelper.ConvertXlsToXlsx( xls, xlsx, dir, true );

      Assert.True( result.IsSuccess );
      using var helper = new OpenXmlHelper();
      Assert.True( helper.SafeOpenExcelDocument( xlsx, dir ) );
      var cells = helper.GetZoneCells( "X" ).ToList();
      Assert.Equal( new[] { "1", "2.25", "3.5" }, cells.Select( helper.GetCellValue ) );
      Assert.True( helper.CloseDocument() );
    }
  }
}
