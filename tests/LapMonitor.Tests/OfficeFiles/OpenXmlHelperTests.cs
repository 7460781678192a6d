/*
 * Builds a small workbook with the Open XML SDK and then reads it back through OpenXmlHelper by a
 * defined name. The document is disposed, which closes the package, before the helper opens the
 * file. The helper is then asked for the cells of the range, each cell's value and whether each
 * cell is a shared string.
 */
using Atom.IO.OfficeFiles;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;

namespace LapMonitor.Tests.OfficeFiles
{
  public class OpenXmlHelperTests
  {
    /// <summary>
    /// A zone workbook: a sheet with numbers and a shared string, and a named range over them,
    /// read back the way ManagerZones reads a range.
    /// </summary>
    [Fact]
    public void NamedRangeCellsAreReadBack()
    {
      string dir = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
      Directory.CreateDirectory( dir );
      string path = Path.Combine( dir, "zone.xlsx" );
      using( var doc = SpreadsheetDocument.Create( path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook ) )
      {
        var wb = doc.AddWorkbookPart();
        wb.Workbook = new Workbook();
        var strings = wb.AddNewPart<SharedStringTablePart>();
        // Shared string index 0 holds "3.5"; cell C1 stores the index "0", and GetCellValue
        // resolves it to "3.5".
        strings.SharedStringTable = new SharedStringTable( new SharedStringItem( new Text( "3.5" ) ) );
        var ws = wb.AddNewPart<WorksheetPart>();
        ws.Worksheet = new Worksheet( new SheetData( new Row(
          new Cell { CellReference = "A1", CellValue = new CellValue( "1" ) },
          new Cell { CellReference = "B1", CellValue = new CellValue( "2.25" ) },
          new Cell { CellReference = "C1", CellValue = new CellValue( "0" ), DataType = CellValues.SharedString } ) { RowIndex = 1 } ) );
        wb.Workbook.AppendChild( new Sheets( new Sheet { Id = wb.GetIdOfPart( ws ), SheetId = 1, Name = "Zone" } ) );
        // Names A1:C1 on sheet Zone as "X"; the lookup below uses "x", so the name is matched
        // without regard to case.
        wb.Workbook.AppendChild( new DefinedNames( new DefinedName { Name = "X", Text = "'Zone'!$A$1:$C$1" } ) );
      }

      using var helper = new OpenXmlHelper();
      Assert.True( helper.SafeOpenExcelDocument( path, dir ) );
      var cells = helper.GetZoneCells( "x" ).ToList();
      Assert.Equal( new[] { "1", "2.25", "3.5" }, cells.Select( helper.GetCellValue ) );
      Assert.Equal( new[] { false, false, true }, cells.Select( helper.IsSharedStringCell ) );
      // An unknown name gives an empty sequence rather than an exception.
      Assert.Empty( helper.GetZoneCells( "Missing" ) );
      Assert.True( helper.CloseDocument() );
    }
  }
}
