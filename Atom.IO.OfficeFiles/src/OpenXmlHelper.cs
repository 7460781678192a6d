#region using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Globalization;
using Atom.Core;
using System.Diagnostics.CodeAnalysis;

#endregion

namespace Atom.IO.OfficeFiles
{
  /// <summary>
  /// Helps to manipulate OpenXml files.
  /// Excel Document Structure :
  /// - Workbook
  /// ---- WorkSheet
  /// -------- SheetData
  /// ------------Row
  /// ----------------Column Width (optional)
  /// --------------------Cell Style (optional) (private to a row, define columns numbers, merged cells and widths).
  /// --------------------Cell :
  /// --------------------------Style optional 
  /// --------------------------DataType optional, example : Cell string type (default)
  /// --------------------------Value
  /// </summary>
  public class OpenXmlHelper : IDisposable
  {
    public const uint CellDateFormatIndex = 2u;

    public OpenXmlHelper()
    {
      _colorTab = new List<string>();
      _colorTab.Add("FF0070C0");
      _colorTab.Add("FFFF0000");
      _colorTab.Add("FF00B050");
      _colorTab.Add("FF7030A0");
      _colorTab.Add("FFFFC000");
      _colorTab.Add("FF808080");
      _colorTab.Add("FFC0C0C0");
      _colorTab.Add("FF404040");
      _colorTab.Add("FF202020");
      _colorTab.Add("FF606060");

      _dicoSharedStringIndexer = new Dictionary<string, Int32>();
    }

    /// <summary>
    /// Gets active file path.
    /// </summary>
    public string FilePath { get; private set; }

    /// <summary>
    /// Create an excel document.
    /// </summary>
    /// <param name="fileName">Filename to create.</param>
    /// <param name="overwrite">If exists ? Overwrite ? True : Open it.</param>
    /// <returns></returns>
    public bool CreateExcelDocument( string fileName, bool overwrite )
    {
      try
      {
        if( File.Exists( fileName ) )
        {
          if( overwrite )
          {
            File.Delete( fileName );
            _document = SpreadsheetDocument.Create( fileName, SpreadsheetDocumentType.Workbook );
          }
          else
          {
            _document = SpreadsheetDocument.Open( fileName, true );
          }
        }
        else
          _document = SpreadsheetDocument.Create( fileName, SpreadsheetDocumentType.Workbook );

        FilePath = fileName;

        if( this._document.WorkbookPart == null )
          this._document.AddWorkbookPart().Workbook = new Workbook();

        if( _document.WorkbookPart.WorkbookStylesPart == null )
        {
          WorkbookStylesPart workbookStylesPart = _document.WorkbookPart.AddNewPart<WorkbookStylesPart>();
          GenerateStylePartContent( workbookStylesPart );
        }

        if( this._document.WorkbookPart.GetPartsOfType<SharedStringTablePart>().Count() == 0 )
          _sharedStringTablePart = _document.WorkbookPart.AddNewPart<SharedStringTablePart>();
        else
          _sharedStringTablePart = _document.WorkbookPart.GetPartsOfType<SharedStringTablePart>().First();

        this._sharedStringTablePart.SharedStringTable ??= new SharedStringTable();

        return true;
      }
      catch( Exception exc )
      {
#if _DEBUG
        Console.WriteLine( "Can not create file : {0}, Exception : {1}", fileName, exc.ToString() );
#endif
        return false;
      }
    }
    
    /// <summary>
    /// Open an excel document.
    /// </summary>
    /// <param name="fileName">Filename to open.</param>
    /// <param name="isEditable">Editable.</param>
    /// <returns>True or false.</returns>
    public bool OpenExcelDocument( string fileName, bool isEditable = false )
    {
      try
      {
        if( File.Exists( fileName ) )
        {
          this._document = SpreadsheetDocument.Open( fileName, isEditable );
          FilePath = fileName;
          return true;
        }
        else
        {
          return false;
        }
      }
#if _DEBUG
      catch( Exception exc )
      {
        Console.WriteLine( "Can not open file : {0}, Exception : {1}", fileName, exc.ToString() );
#else
      catch( Exception )
      {
#endif
        return false;
      }
    }

    /// <summary>
    /// Open an excel document in a "Safe mode".
    /// If excel file is open in excel, clone package into temporary file.
    /// WARNING : Don't forget to call Close method to avoid system files accumulation and memory leaks.
    /// </summary>
    /// <param name="fileName">Filename to open.</param>
    /// <param name="tmpPath">Temporary path to save clone of excel file if it's already opened.</param>
    /// <param name="isEditable">Editable.</param>
    /// <returns>True or false.</returns>
    public bool SafeOpenExcelDocument( string fileName, string tmpPath, bool isEditable = false )
    {
      try
      {
        if( File.Exists( fileName ) && Directory.Exists( tmpPath ) )
        {
          this._document = SpreadsheetDocument.Open( fileName, isEditable );
          FilePath = fileName;
          return true;
        }
        else
        {
          return false;
        }
      }
#if _DEBUG
      catch( Exception exc )
      {
        Console.WriteLine( "Can not open file : {0}, Exception : {1}", fileName, exc.ToString() );
#else
      catch( Exception )
      {
#endif
        // Try to copy it.
        return CreateTempCopyAndOpenFile( fileName, tmpPath, isEditable );
      }
    }

    /// <summary>
    /// Save document (save workbook).
    /// Also update file on disk.
    /// </summary>
    /// <returns></returns>
    public bool SaveDocument()
    {
      try
      {
        if( this._document == null || this._document.WorkbookPart == null || this._document.WorkbookPart.Workbook == null )
          return false;

        if( this._document.WorkbookPart.Workbook.Sheets.IsNullOrEmpty() )
          this.AddSheetToExcelDoc( "sheet1" );

        this._document.WorkbookPart.Workbook.Save();
        return true;
      }
      catch( Exception )
      {
        return false;
      }
    }

    /// <summary>
    /// Close current excel file.
    /// </summary>
    /// <returns></returns>
    public bool CloseDocument()
    {
      try
      {
        if( _document == null )
          return false;

        this._document.Dispose();
        FilePath = null;
        DeleteTempFile();

        return true;
      }
      catch( Exception )
      {
        return false;
      }
    }

    public WorksheetPart? AddSheetToExcelDoc( String sheetName )
    {
      try
      {
        WorksheetPart sheetPart = this._document.WorkbookPart.AddNewPart<WorksheetPart>();
        sheetPart.Worksheet = new Worksheet();

        Columns columns = new Columns(
            new Column() { Min = 1, Max = 1, Width = 10.71 });
        sheetPart.Worksheet.Append( columns );

        SheetData sheetData = new SheetData();
        sheetPart.Worksheet.Append( sheetData );

        Sheets sheets = this._document.WorkbookPart.Workbook.GetFirstChild<Sheets>();
        if( this._document.WorkbookPart.Workbook.Sheets.IsNullOrEmpty() )
          sheets = this._document.WorkbookPart.Workbook.AppendChild<Sheets>( new Sheets() );

        // Get a unique ID for the new worksheet.
        uint sheetId = 1;
        if( sheets.Elements<Sheet>().Count() > 0 )
          sheetId = sheets.Elements<Sheet>().Select( s => s.SheetId.Value ).Max() + 1;

        Sheet sheet = new Sheet() { Id = this._document.WorkbookPart.GetIdOfPart( sheetPart ), SheetId = sheetId, Name = sheetName };
        _document.WorkbookPart.Workbook.Sheets.Append( sheet );
        this._document.WorkbookPart.Workbook.Save();

        return sheetPart;
      }
      catch( Exception )
      {
        return null;
      }
    }

    /// <summary>
    /// Gets existing sheets in current excel file.
    /// </summary>
    /// <returns></returns>
    public List<String> GetExcelSheets()
    {
      List<String> lstSheets = new List<string>();

      try
      {
        if( this._document == null || this._document.WorkbookPart == null || this._document.WorkbookPart.Workbook == null )
          return null;

        lstSheets.AddRange( from Sheet x in this._document.WorkbookPart.Workbook.Descendants<Sheet>() select x.Name.Value );
      }
      catch( Exception )
      {
      }

      return lstSheets;
    }

    /// <summary>
    /// Gets sheets is it exists.
    /// </summary>
    /// <param name="sheetName">Sheet name.</param>
    /// <returns>Sheet or null if not exists.</returns>
    public WorksheetPart? GetExcelSheet( String sheetName )
    {
      try
      {
        if( this._document == null || this._document.WorkbookPart == null || this._document.WorkbookPart.Workbook == null )
          return null;

        Sheet sheet = this._document.WorkbookPart.Workbook.Descendants<Sheet>().FirstOrDefault( s => sheetName.Equals( s.Name, StringComparison.InvariantCultureIgnoreCase ) );
        if( sheet != null )
          return (WorksheetPart) this._document.WorkbookPart.GetPartById( sheet.Id );

        return null;
      }
      catch( Exception )
      {
        return null;
      }
    }

    /// <summary>
    /// Gets Active Sheet is it exists.
    /// </summary>
    /// <returns>Sheet or null if not exists.</returns>
    public WorksheetPart? GetActiveSheet()
    {
      try
      {
        if( this._document?.WorkbookPart?.Workbook is null )
          return null;

        WorkbookView? view = this._document.WorkbookPart.Workbook.Descendants<WorkbookView>().FirstOrDefault();
        // If there is no workbook view, get the first sheet
        if( view is null )
        {
          Sheet? firstSheet = this._document.WorkbookPart.Workbook.Descendants<Sheet>().FirstOrDefault();
          return firstSheet is not null 
                ? (WorksheetPart)_document.WorkbookPart.GetPartById( firstSheet.Id ) 
                : null;
        }

        // Get active tab index (default to 0 if not set)
        uint activeTabIndex = view.ActiveTab?.Value ?? 0;

        // Convert descendants to a list for safer indexing
        var sheetList = this._document.WorkbookPart.Workbook.Descendants<Sheet>().ToList();
        if( activeTabIndex >= sheetList.Count )
          return null;

        // Get the sheet at the active tab index
        Sheet activeSheet = sheetList[ ( int )activeTabIndex ];
        return (WorksheetPart)this._document.WorkbookPart.GetPartById( activeSheet.Id );
      }
      catch( Exception )
      {
        return null;
      }
    }

    /// <summary>
    /// Gets rows of current worksheet.
    /// </summary>
    /// <param name="sheet">Sheet.</param>
    /// <returns>IEnumerable<Row></returns>
    public IEnumerable<Row> GetRows( WorksheetPart sheet )
    {
      return sheet.Worksheet.GetFirstChild<SheetData>().Elements<Row>();
    }

    /// <summary>
    /// Gets cells data from a row in worksheet.
    /// </summary>
    /// <param name="row">Row.</param>
    /// <returns>IEnumerable<Cell></returns>
    public IEnumerable<Cell> GetCells( Row row )
    {
      return row.Elements<Cell>();
    }

    /// <summary>
    /// Gets cell reference from its index.
    /// </summary>
    /// <param name="rowIndex">Row index.</param>
    /// <param name="colIndex">Column index.</param>
    /// <returns>String reference.</returns>
    public String GetCellReferenceFromIndex( Int32 rowIndex, Int32 colIndex )
    {
      Int32 dividend = colIndex + 1;
      String columnName = String.Empty;
      while( dividend > 0 )
      {
        int modulo = ( dividend - 1 ) % 26;
        char colLetter = Convert.ToChar( 'A' + modulo );
        columnName = colLetter + columnName;
        dividend = ( dividend - modulo ) / 26;
      }

      return columnName + ( rowIndex + 1 ).ToString();
    }

    /// <summary>
    /// Get row and column index from a cell reference.
    /// </summary>
    /// <param name="reference">Cell reference.</param>
    /// <returns>Tuple with row and column index.</returns>
    public ( Int32, Int32 ) GetIndexFromCellReference( string reference )
    {
      string rowPart = Regex.Replace( reference, "[0-9]", string.Empty );
      string colPart = Regex.Replace( reference, "[A-Z]", string.Empty );

      int[] digits = new int[rowPart.Length];
      for( int i = 0; i < rowPart.Length; ++i )
        digits[i] = Convert.ToInt32( rowPart[i] ) - 64;

      int mul = 1;
      int row = 0;
      for( int pos = digits.Length - 1; pos >= 0; --pos )
      {
        row += digits[pos] * mul;
        mul *= 26;
      }
      return ( Convert.ToInt32( colPart ), row );
    }

    /// <summary>
    /// Gets cells from a reference zone.
    /// </summary>
    /// <returns>List of cells with their addresses.</returns>
    public IEnumerable<Cell> GetZoneCells( string zoneKey )
    {
      try
      {
        if( this._document?.WorkbookPart?.Workbook is null || String.IsNullOrEmpty( zoneKey ) )
          return Enumerable.Empty<Cell>();

        var definedName = this._document.WorkbookPart.Workbook.Descendants<DefinedName>().FirstOrDefault( dn => dn.Name.Value.Equals( zoneKey, StringComparison.InvariantCultureIgnoreCase ) );
        if( definedName is null || definedName.Text == null )
          return Enumerable.Empty<Cell>();

        return this.GetCellsFromZoneReference( definedName.Text );
      }
      catch( Exception )
      {
        return Enumerable.Empty<Cell>();
      }
    }

    /// <summary>
    /// Get cells data from a given zone "Sheet value string" in the workbook.
    /// The reference must be in format: 'SheetName'!$A$1:$C$10 or SheetName!$A$1:$C$10
    /// </summary>
    /// <param name="cellReference">A reference string like "'SheetName'!A1:C10" or "SheetName!$A$1:$C$10".</param>
    /// <returns>List of cells with their addresses.</returns>
    /// <remarks>
    /// Ne pas utiliser le traitement par noms définis, car le procécesseur ne peut pas avoir accès au fichier excel qui a donné 
    /// sa zone.
    /// Cela marche seulement lorsque les fichiers externes sont dans le dossier de travail.
    /// </remarks>
    public IEnumerable<Cell> GetCellsFromZoneReference( string cellReference )
    {
      if( this._document?.WorkbookPart is null || string.IsNullOrEmpty( cellReference ) )
        return Enumerable.Empty<Cell>();

      // Remove $ characters and split into sheet name and cell range
      var (sheetName, cellAddress) = ParseCellReference( cellReference );
      if( string.IsNullOrEmpty( sheetName ) || string.IsNullOrEmpty( cellAddress ) )
        return Enumerable.Empty<Cell>();

      // Get the worksheet part
      WorksheetPart worksheetPart = this.GetExcelSheet( sheetName );
      if( worksheetPart?.Worksheet is null )
        return Enumerable.Empty<Cell>();

      // Extract cell values from the specified range
      return GetCells( worksheetPart, cellAddress ) ?? Enumerable.Empty<Cell>();
    }

    /// <summary>
    /// Get existing cell or create a new one.
    /// </summary>
    /// <param name="columnIndex">Cell column index.</param>
    /// <param name="rowIndex">Cell row index.</param>
    /// <param name="worksheetPart">Work sheet part.</param>
    /// <returns>New or exist Cell.</returns>
    public Cell? InsertCellInWorksheet( uint columnIndex, uint rowIndex, WorksheetPart worksheetPart )
    {
      try
      {
        SheetData sheetData = worksheetPart.Worksheet.GetFirstChild<SheetData>();
        string columnName = this.GetExcelColumnName( columnIndex );
        string cellReference = columnName + rowIndex.ToString();

        Row row;
        if( sheetData.Elements<Row>().Where( r => r.RowIndex == rowIndex ).Count() != 0 )
        {
          row = sheetData.Elements<Row>().Where( r => r.RowIndex == rowIndex ).First();
        }
        else
        {
          row = new Row() { RowIndex = rowIndex };
          sheetData.InsertBefore( row, sheetData.Elements<Row>().FirstOrDefault( r => r.RowIndex != null && r.RowIndex.Value > rowIndex ) );
        }

        Cell? refCell = null;

        if( row.Elements<Cell>().Where( c => c.CellReference.Value == columnName + rowIndex.ToString() ).Count() > 0 )
        {
          return row.Elements<Cell>().Where( c => c.CellReference.Value == cellReference ).First();
        }
        else
        {
          foreach( Cell cell in row.Elements<Cell>() )
          {
            if( cell.CellReference.Value.Length == cellReference.Length )
            {
              if( String.Compare( cell.CellReference.Value, cellReference, true ) > 0 )
              {
                refCell = cell;
                break;
              }
            }
          }

          Cell newCell = new Cell() { CellReference = cellReference };
          row.InsertBefore( newCell, refCell );
          return newCell;
        }
      }
      catch( Exception )
      {
        return null;
      }
    }

    /// <summary>
    /// Is string item cell.
    /// </summary>
    /// <param name="cell">Cell that contains value.</param>
    /// <returns>True or false.</returns>
    public bool IsSharedStringCell( Cell cell )
    {
      if( cell?.DataType == null )
        return false;

      if( cell.DataType.Value == CellValues.SharedString )
        return true;

      return false;
    }

    /// <summary>
    /// Gets the cell content/value.
    /// </summary>
    /// <param name="cell">Cell that contains value.</param>
    /// <returns></returns>
    public string? GetCellValue( Cell? cell )
    {
      if( cell == null )
        return null;

      string? cellContent = cell.InnerText;
      if( cell.DataType != null )
      {
        if( this._document == null || this._document.WorkbookPart == null )
          return null;

        if( cell.DataType.Value == CellValues.SharedString )
        {
          SharedStringTablePart stringTablePart = this._document.WorkbookPart.GetPartsOfType<SharedStringTablePart>().FirstOrDefault();
          if( stringTablePart != null )
            cellContent = stringTablePart.SharedStringTable.ElementAt( Int32.Parse( cellContent ) ).InnerText;
        }
        else if( cell.DataType.Value == CellValues.Boolean )
        {
          cellContent = cellContent == "0" ? "FALSE" : "TRUE";
        }
        else
        {
          cellContent = cell.CellValue?.Text ?? cell.InnerText;
        }
      }

      return cellContent;
    }

    /// <summary>
    /// Set cell data value.
    /// </summary>
    /// <param name="value">Value (string, int, long, DateTime, bool, double, decimal, float, ...).</param>
    /// <param name="cell">Cell that contains value.</param>
    public void SetCellValue( object? value, Cell cell )
    {
      if( cell is null )
        return;

      if( value != null )
      {
        if( value is string )
        {
          cell.DataType = CellValues.String;
          cell.CellValue = new CellValue( value.ToString() );
          return;
        }
        else if( value is DateTime )
        {
          cell.DataType = CellValues.Number;
          cell.CellValue = new CellValue( ( ( DateTime )value ).ToOADate().ToString( CultureInfo.InvariantCulture ) );
          cell.StyleIndex = CellDateFormatIndex;
          return;
        }
        else if( value is bool )
        {
          cell.DataType = CellValues.Boolean;
          cell.CellValue = new CellValue( ( bool )value ? "1" : "0" );
          return;
        }

        // For other number kind.
        // Should manage StyleIndex in order to set formatting of numbers in cells.
        cell.DataType = CellValues.Number;
        if( value is decimal )
        {
          cell.CellValue = new CellValue( ( ( decimal )value ).ToString( CultureInfo.InvariantCulture ) );
          return;
        }
        else if( value is double )
        {
          cell.CellValue = new CellValue( ( ( double )value ).ToString( CultureInfo.InvariantCulture ) );
          return;
        }
        else if( value is float )
        {
          cell.CellValue = new CellValue( ( ( float )value ).ToString( CultureInfo.InvariantCulture ) );
          return;
        }
        else if( value is Int32 )
        {
          cell.CellValue = new CellValue( ( ( int )value ).ToString( CultureInfo.InvariantCulture ) );
          return;
        }
        else if( value is long )
        {
          cell.CellValue = new CellValue( ( ( long )value ).ToString( CultureInfo.InvariantCulture ) );
          return;
        }
      }
      else
      {
        cell.CellValue = new CellValue();
      }
    }

    /// <summary>
    /// Set color to a cell.
    /// </summary>
    /// <param name="cell">Cell with formatting.</param>
    /// <param name="colorIndex">Color index.</param>
    public void SetCellColor( Cell cell, uint colorIndex )
    {
      if( cell == null )
        return;

      uint styleIndex = GetStyleIndexForColorIndex( colorIndex );
      cell.StyleIndex = styleIndex;
    }

    /// <summary>
    /// Sets a string with formatted text inline in a cell.
    /// </summary>
    /// <param name="cell">Cell to set with value.</param>
    /// <param name="values">Values in string to format.</param>
    public void SetInlineRichTextInCell( Cell cell, List<string> values )
    {
      if( cell == null || values == null )
        return;

      cell.DataType = CellValues.InlineString;
      InlineString inlineString = new InlineString();

      int idxColor = 0;
      for( int i = 0; i < values.Count; ++i )
      {
        // Create run block.
        Run run1 = new Run();

        // Create properties for the text.
        RunProperties run1Properties = new RunProperties(
            new FontSize { Val = 11 },
            new Color { Rgb = _colorTab[idxColor++] },
            new RunFont { Val = "Calibri" },
            new FontFamily { Val = 2 },
            new FontScheme { Val = FontSchemeValues.Minor } );

        if( idxColor >= _colorTab.Count )
          idxColor = 0;

        // Create the text.
        Text run1Text = new Text() { Text = values[i] };

        // Append the elements. 
        run1.Append( run1Properties );
        run1.Append( run1Text );

        inlineString.AppendChild( run1 );

        // Add separator '/'
        if( i < values.Count - 1 )
        {
          Run run2 = new Run();
          Text run2Text = new Text() { Text = "/" };
          run2.Append( run2Text );
          inlineString.AppendChild( run2 );
        }
      }

      // Add InlineString to the cell.
      cell.AppendChild( inlineString );
    }

    /// <summary>
    /// Insert a shared string item in sharedStringTable, type of cell value is also set to SharedString type.
    /// Values are separated with '/', each separated values are associated to a color in the color Table.
    /// </summary>
    /// <param name="values">Values to insert in SharedStringTable.</param>
    /// <param name="aCell">Current cell.</param>
    public void InsertSharedStringItemWithColorPart( List<string> values, Cell aCell )
    {
      if( values.IsNullOrEmpty() )
        return;

      if( _sharedStringTablePart == null )
        return;

      if( _sharedStringTablePart.SharedStringTable == null )
        _sharedStringTablePart.SharedStringTable = new SharedStringTable();

      string comma = values.Aggregate( ( a, b ) => a + "/" + b );
      Int32 index = -1;
      if( !_dicoSharedStringIndexer.TryGetValue( comma, out index ) )
      {
        SharedStringItem item = new SharedStringItem();

        int idxColor = 0;
        for( int i = 0; i < values.Count; ++i )
        {
          // Create run block.
          Run run1 = new Run();

          // Create properties for the text.
          RunProperties run1Properties = new RunProperties(
              new FontSize { Val = 11 },
              new Color { Rgb = _colorTab[idxColor++] },
              new RunFont { Val = "Calibri" },
              new FontFamily { Val = 2 },
              new FontScheme { Val = FontSchemeValues.Minor } );

          if( idxColor >= _colorTab.Count )
            idxColor = 0;

          // Create the text.
          Text run1Text = new Text() { Text = values[i] };

          // Append the elements. 
          run1.Append( run1Properties );
          run1.Append( run1Text );

          item.Append( run1 );

          // Add separator '/'
          if( i < values.Count - 1 )
          {
            Run run2 = new Run();
            Text run2Text = new Text() { Text = "/" };
            run2.Append( run2Text );
            item.Append( run2 );
          }
        }

        _sharedStringTablePart.SharedStringTable.Append( item );

        index = _sharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Count() - 1;
        _dicoSharedStringIndexer[comma] = index;
      }

      aCell.CellValue = new CellValue( index.ToString() );
      aCell.DataType = new EnumValue<CellValues>( CellValues.SharedString );
    }

    /// <summary>
    /// Sauvegarde la table des chaines partagées (à utiliser lorsque toutes les modifications sont terminées).
    /// </summary>
    public void FlushSharedStringTable()
    {
      this._sharedStringTablePart?.SharedStringTable?.Save();
    }

    /// <summary>
    /// Insert a shared string item in sharedStringTable, type of cell value is also set to SharedString type.
    /// </summary>
    /// <param name="value">Value to insert in SharedStringTable.</param>
    /// <param name="aCell">Current cell.</param>
    public void InsertSharedStringItem( string value, Cell aCell )
    {
      if( value == null )
        return;

      if( _sharedStringTablePart == null )
        return;

      if( _sharedStringTablePart.SharedStringTable == null )
        _sharedStringTablePart.SharedStringTable = new SharedStringTable();

      Int32 index = -1;
      if( !_dicoSharedStringIndexer.TryGetValue( value, out index ) )
      {
        _sharedStringTablePart.SharedStringTable.AppendChild( new SharedStringItem( new Text( value ) ) );

        index = _sharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().Count() - 1;
        _dicoSharedStringIndexer[value] = index;
      }

      aCell.CellValue = new CellValue( index.ToString() );
      aCell.DataType = new EnumValue<CellValues>( CellValues.SharedString );
    }

    /// <summary>
    /// Translate columnNumber in excel column name. (parameter 23 should return W)
    /// </summary>
    /// <param name="columnNumber">Column number to convert.</param>
    /// <returns>Excel column name.</returns>
    public String GetExcelColumnName( uint columnNumber )
    {
      uint dividend = columnNumber;
      string columnName = String.Empty;
      while( dividend > 0 )
      {
        uint modulo = ( dividend - 1 ) % 26;
        char colLetter = Convert.ToChar( 'A' + modulo );
        columnName = colLetter + columnName;
        dividend = ( dividend - modulo ) / ( 26 );
      }

      return columnName;
    }

    /// <summary>
    /// Set columns width. List index + 1 equals to column number.
    /// </summary>
    /// <param name="columnsWidth">Columns width.</param>
    /// <param name="sheet">Sheet to apply columns width.</param>
    public void SetColumnsWidth( List<double> columnsWidth, Worksheet sheet )
    {
      Columns columns = sheet.GetFirstChild<Columns>();

      bool isNewColumns = false;
      if( columns == null )
      {
        columns = new Columns();
        isNewColumns = true;
      }

      List<Column> lstColums = columns.Elements<Column>().ToList();

      for( int index = 0; index < columnsWidth.Count; ++index )
      {
        if( columnsWidth[index] == double.MinValue )
        {
          if( index < lstColums.Count )
          {
            lstColums[index].CustomWidth = false;
            lstColums[index].Width = 10.71;
          }
          else
            columns.Append( new Column() { Width = 10.71, Min = ( uint )( index + 1 ), Max = ( uint )( index + 1 ) } );
        }
        else if( index < lstColums.Count )
        {
          lstColums[index].CustomWidth = true;
          lstColums[index].Width = columnsWidth[index];
        }
        else
          columns.Append( new Column() { Min = ( uint )( index + 1 ), Max = ( uint )( index + 1 ), Width = columnsWidth[index], CustomWidth = true } );
      }

      if( isNewColumns )
        sheet.InsertBefore( columns, sheet.GetFirstChild<SheetData>() );
    }

    #region Utils methods for specific index

    /// <summary>
    /// Gets style index for specific color index to apply a style to a cell.
    /// </summary>
    /// <param name="colorIndex">Color index in tab or dictionary.</param>
    /// <returns>Style index.</returns>
    public uint GetStyleIndexForColorIndex( uint colorIndex )
    {
      if( this._colorTab.IsNullOrEmpty() || colorIndex < 0 )
        return 0;

      if( colorIndex >= this._colorTab.Count )
        colorIndex %= ( uint )this._colorTab.Count;

      return colorIndex + 1 + 2; // One is additional start for color and 2 is returned for date => Index 2.
    }

    #endregion Utils methods for specific index

    #region IDisposable Members
    public void Dispose()
    {
      this.Dispose( true );
    }

    protected virtual void Dispose( bool disposing )
    {
      if( !this.disposedValue )
      {
        if( disposing )
        {
          if( this._document != null )
            this._document.Dispose();

          _dicoSharedStringIndexer.Clear();
          DeleteTempFile();
        }

        this.disposedValue = true;
      }
    }

    protected virtual void GenerateStylePartContent( WorkbookStylesPart part )
    {
      Stylesheet stylesheet1 = new Stylesheet() { MCAttributes = new MarkupCompatibilityAttributes() { Ignorable = "x14ac x16r2" } };
      stylesheet1.AddNamespaceDeclaration( "mc", "http://schemas.openxmlformats.org/markup-compatibility/2006" );
      stylesheet1.AddNamespaceDeclaration( "x14ac", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/ac" );
      stylesheet1.AddNamespaceDeclaration( "x16r2", "http://schemas.microsoft.com/office/spreadsheetml/2015/02/main" );

      Fonts fonts1 = new Fonts() { Count = ( UInt32Value )8U, KnownFonts = true };

      #region Base fonts.
      Font font1 = new Font();
      FontSize fontSize1 = new FontSize() { Val = 11D };
      Color color1 = new Color() { Theme = ( UInt32Value )1U };
      FontName fontName1 = new FontName() { Val = "Calibri" };
      FontFamilyNumbering fontFamilyNumbering1 = new FontFamilyNumbering() { Val = 2 };
      FontScheme fontScheme1 = new FontScheme() { Val = FontSchemeValues.Minor };

      font1.Append( fontSize1 );
      font1.Append( color1 );
      font1.Append( fontName1 );
      font1.Append( fontFamilyNumbering1 );
      font1.Append( fontScheme1 );
      fonts1.Append( font1 );
      #endregion

      #region Additional fonts to define GetStyleIndexForColorIndex
      for( int indexColor = 0; indexColor < this._colorTab.Count; ++indexColor )
      {
        Font font = new Font();
        FontSize fs = new FontSize() { Val = 11D };
        Color c = new Color() { Rgb = this._colorTab[indexColor] };
        FontName fn = new FontName() { Val = "Calibri" };
        FontFamilyNumbering ffn = new FontFamilyNumbering() { Val = 2 };
        FontScheme fsc = new FontScheme() { Val = FontSchemeValues.Minor };

        font.Append( fs );
        font.Append( c );
        font.Append( fn );
        font.Append( ffn );
        font.Append( fsc );
        fonts1.Append( font );
      }
      #endregion

      Fills fills1 = new Fills() { Count = ( UInt32Value )3U };

      #region Base fills.
      Fill fill0 = new Fill();
      PatternFill patternFill0 = new PatternFill() { PatternType = PatternValues.None };
      fill0.Append( patternFill0 );

      Fill fill1 = new Fill();
      PatternFill patternFill1 = new PatternFill() { PatternType = PatternValues.Gray125 };
      fill1.Append( patternFill1 );

      Fill fill2 = new Fill();
      PatternFill patternFill2 = new PatternFill() { PatternType = PatternValues.Solid };
      ForegroundColor foregroundColor1 = new ForegroundColor() { Theme = ( UInt32Value )5U, Tint = 0.39997558519241921D };
      BackgroundColor backgroundColor1 = new BackgroundColor() { Indexed = ( UInt32Value )64U };
      patternFill2.Append( foregroundColor1 );
      patternFill2.Append( backgroundColor1 );
      fill2.Append( patternFill2 );

      fills1.Append( fill0 );
      fills1.Append( fill1 );
      fills1.Append( fill2 );
      #endregion

      #region Base borders.
      Borders borders1 = new Borders() { Count = ( UInt32Value )1U };

      Border border1 = new Border();
      LeftBorder leftBorder1 = new LeftBorder();
      RightBorder rightBorder1 = new RightBorder();
      TopBorder topBorder1 = new TopBorder();
      BottomBorder bottomBorder1 = new BottomBorder();
      DiagonalBorder diagonalBorder1 = new DiagonalBorder();

      border1.Append( leftBorder1 );
      border1.Append( rightBorder1 );
      border1.Append( topBorder1 );
      border1.Append( bottomBorder1 );
      border1.Append( diagonalBorder1 );

      borders1.Append( border1 );
      #endregion

      #region Base cell style format.
      CellStyleFormats cellStyleFormats1 = new CellStyleFormats() { Count = ( UInt32Value )1U };
      CellFormat cellFormat1 = new CellFormat() { NumberFormatId = ( UInt32Value )0U, FontId = ( UInt32Value )0U, FillId = ( UInt32Value )0U, BorderId = ( UInt32Value )0U };
      cellStyleFormats1.Append( cellFormat1 );
      #endregion

      CellFormats cellFormats1 = new CellFormats() { Count = ( UInt32Value )( uint )( this._colorTab.Count + 2 ) }; // Base Normal style, Base Date Style, Specific styles.
      CellFormat cellFormat2 = new CellFormat() { NumberFormatId = ( UInt32Value )0U, FontId = ( UInt32Value )0U, FillId = ( UInt32Value )0U, BorderId = ( UInt32Value )0U, FormatId = ( UInt32Value )0U };
      CellFormat cellFormat3 = new CellFormat() { NumberFormatId = ( UInt32Value )0U, FontId = ( UInt32Value )0U, FillId = ( UInt32Value )2U, BorderId = ( UInt32Value )0U, FormatId = ( UInt32Value )0U, ApplyFill = true };
      CellFormat cellFormatDate = new CellFormat() { NumberFormatId = 14, ApplyNumberFormat = true };

      cellFormats1.Append( cellFormat2 ); // Normal style.
      cellFormats1.Append( cellFormat3 ); // Title style.
      cellFormats1.Append( cellFormatDate ); // Date format.

      // Apply the matching colors indexes for IndexedColors style corresponding to color tab index.
      for( int indexColor = 0; indexColor < this._colorTab.Count; ++indexColor )
      {
        CellFormat cf = new CellFormat() { NumberFormatId = 0U, FontId = ( UInt32Value )( uint )( indexColor + 1 ), FillId = ( UInt32Value )0U, BorderId = ( UInt32Value )0U, FormatId = ( UInt32Value )0U };
        cellFormats1.Append( cf );
      }

      CellStyles cellStyles1 = new CellStyles() { Count = ( UInt32Value )1U };
      CellStyle cellStyle1 = new CellStyle() { Name = "Normal", FormatId = ( UInt32Value )0U, BuiltinId = ( UInt32Value )0U };
      cellStyles1.Append( cellStyle1 );
      DifferentialFormats differentialFormats1 = new DifferentialFormats() { Count = ( UInt32Value )0U };
      TableStyles tableStyles1 = new TableStyles() { Count = ( UInt32Value )0U, DefaultTableStyle = "TableStyleMedium2", DefaultPivotStyle = "PivotStyleLight16" };

      stylesheet1.Append( fonts1 );
      stylesheet1.Append( fills1 );
      stylesheet1.Append( borders1 );
      stylesheet1.Append( cellStyleFormats1 );
      stylesheet1.Append( cellFormats1 );
      stylesheet1.Append( cellStyles1 );
      stylesheet1.Append( differentialFormats1 );
      stylesheet1.Append( tableStyles1 );

      part.Stylesheet = stylesheet1;
    }

    private ( String sheetName, String cellAddress ) ParseCellReference( String reference )
    {
      try
      {
        String sheetName = String.Empty;
        String cellAddress = String.Empty;

        // Normalize reference
        reference = reference.Trim();
        if( !reference.Contains( "!" ) )
          return ( String.Empty, String.Empty );

        // Handle quoted sheet names (e.g., 'TOTAL6D'!A3:A58)
        var parts = reference.Split( '!' );
        if( parts?.Length == 2 )
        {
          sheetName = parts[0].Trim( '\'' ); // Remove quotes
          cellAddress = parts[1] ?? String.Empty;
        }
        else if( parts?.Length == 1 )
        {
          cellAddress = parts[0] ?? String.Empty;
        }

        // Remove $ characters
        cellAddress = cellAddress.Replace( "$", string.Empty );
        return ( sheetName, cellAddress );
      }
      catch
      {
        return (String.Empty, String.Empty);
      }
    }

    private IEnumerable<Cell> GetCells( WorksheetPart worksheetPart, string cellAddress )
    {
      if( worksheetPart?.Worksheet?.WorksheetPart is null || string.IsNullOrEmpty( cellAddress ) )
        return null;

      // Parse range (e.g., A1:A58)
      var rangeParts = cellAddress.Split( ':' );
      string startCellReference = rangeParts?.FirstOrDefault();
      if( startCellReference is null )
        return null;

      string endCellRef = null;
      if( rangeParts.Length == 2 )
        endCellRef = rangeParts[1];

      // Get start and end indices
      var (startRowIndex, startColIndex) = GetIndexFromCellReference( startCellReference );
      var (endRowIndex, endColIndex) = string.IsNullOrEmpty( endCellRef ) ? ( startRowIndex, startColIndex ) : GetIndexFromCellReference( endCellRef );
      if( startRowIndex <= 0 || endColIndex <= 0 )
        return null;

      // Extract cell values
      var cells = new List<Cell>();

      // Get all rows at once
      var rows = GetRows( worksheetPart )?.ToDictionary( x => x.RowIndex ) ?? new Dictionary<UInt32Value, Row>();

      for( int row = startRowIndex; row <= endRowIndex; row++ )
      {
        if( rows.TryGetValue( ( uint )row, out Row sheetRow ) )
        {
          for( int col = startColIndex; col <= endColIndex; col++ )
          {
            string cellAddr = GetCellReferenceFromIndex( row-1, col-1 );
            Cell cell = sheetRow.Descendants<Cell>().FirstOrDefault( c => ( string )c.CellReference == cellAddr );
            if( cell != null )
              cells.Add( cell );
          }
        }
      }

      return cells;
    }

    private string? ExtractColumnName( string cellAddress )
    {
      var match = _columnNameRegex.Match( cellAddress );
      if( match?.Success == true )
        return match.Value;

      return null;
    }

    private uint ExtractRowNumber( string cellAddress )
    {
      var match = _rowNumberRegex.Match( cellAddress );
      if( match?.Success == true && uint.TryParse( match.Value, out uint row ) )
        return row;

      return 0;
    }

    private bool CreateTempCopyAndOpenFile( string fileName, string tmpPath, bool isEditable )
    {
      // Try to copy it.
      try
      {
        var randomName = Path.GetFileNameWithoutExtension( fileName ) + "_" + Guid.NewGuid().ToString() + Path.GetExtension( fileName );
        this._tmpFilePath = Path.Combine( tmpPath, randomName );
        File.Copy( fileName, this._tmpFilePath, true );
        this._document = SpreadsheetDocument.Open( this._tmpFilePath, isEditable );
        return true;
      }
#if _DEBUG
      catch( Exception exc )
      {
        Console.WriteLine( exc.ToString() );
#else
      catch( Exception )
      {
#endif
        return false;
      }
    }

    private void DeleteTempFile()
    {
      try
      {
        if( !string.IsNullOrEmpty( this._tmpFilePath ) && File.Exists( this._tmpFilePath ) )
        {
          File.Delete( this._tmpFilePath );
          this._tmpFilePath = null;
        }
      }
#if _DEBUG
      catch( Exception exc )
      {
        Console.WriteLine( exc.ToString() );
#else
      catch( Exception )
      {
#endif
      }
    }
    #endregion

    #region << Fields >>

    //The SharedStringTablePart contains all strings present in our workbook. Because all strings are stored in the
    //SharedStringTablePart, each string can occur only once in the SST, enhancing performance. Cells contain references 
    //obtained from the 'recipe' which are used to access the string within the SSTP. This saves a lot of disk space, especially
    //when the same strings are used repeatedly.
    private readonly Regex _columnNameRegex = new Regex( "[A-Z]+", RegexOptions.Compiled );
    private readonly Regex _rowNumberRegex = new Regex( "\\d+", RegexOptions.Compiled );

    /// <summary>
    /// Fichier Excel ouvert.
    /// </summary>
    SpreadsheetDocument? _document;
    SharedStringTablePart? _sharedStringTablePart;
    private Dictionary<String, Int32> _dicoSharedStringIndexer;
    List<String>? _colorTab;
    private bool disposedValue;

    /// <summary>
    /// Contient le chemin d'accès du fichier cloné ayant servi à la lecture/écriture lorsque le fichier d'origine est verrouillé 
    /// par excel.
    /// </summary>
    private String? _tmpFilePath;
    #endregion << Fields >>
  }
}
