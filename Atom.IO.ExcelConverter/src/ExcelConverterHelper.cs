/*
 * Converts an XLS workbook to XLSX with a DevExpress SpreadsheetControl and reports every outcome
 * as a Result instead of throwing. ConvertXlsToXlsx checks the paths and extensions and handles an
 * existing destination. It then tries to load the source where it lies through TryLoadDocument. If
 * that fails, it copies the source into the temp directory and loads the copy. The workbook is
 * then saved as XLSX, and any temp copy is removed by ClearTmpFile in a finally block whose Result
 * is discarded.
 */
using Atom.Core;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using System;
using System.IO;

namespace Atom.IO.ExcelConverter
{
    public static class ExcelConverterHelper
    {
        /// <summary>
        /// Converts an XLS file to XLSX using DevExpress SpreadsheetControl.
        /// </summary>
        /// <param name="xlsFilePath">The full path to the XLS file to convert.</param>
        /// <param name="xlsxFilePath">The full path where the XLSX file will be saved.</param>
        /// <param name="skipIfAlreadyExists">
        /// If <c>true</c>, skips the conversion when the destination file already exists. If <c>false</c>, overwrites the existing file.
        /// </param>
        /// <returns>
        /// A <see cref="Result"/> indicating success or failure of the operation, and any relevant error messages.
        /// </returns>
        public static Result ConvertXlsToXlsx(
            string xlsFilePath,
            string xlsxFilePath,
            string tmpDirPath,
            bool skipIfAlreadyExists
        )
        {
            // Any exception not handled below, from the copy, load or save among others, becomes a
            // failed Result carrying its message.
            try
            {
                if (string.IsNullOrEmpty(xlsFilePath))
                {
                    return Result.Fail("Xls file path is null or empty.");
                }
                if (string.IsNullOrEmpty(xlsxFilePath))
                {
                    return Result.Fail("Xlsx file path is null or empty.");
                }
                if (!File.Exists(xlsFilePath))
                {
                    return Result.Fail("Xls file does not exist.");
                }
                // The extension checks ignore case, so "DATA.XLS" passes; the file content itself
                // is not inspected here.
                if (!Path.GetExtension(xlsFilePath).Equals(
                    ".xls",
                    StringComparison.InvariantCultureIgnoreCase
                ))
                {
                    return Result.Fail("Source file is not an xls file.");
                }
                if (!Path.GetExtension(xlsxFilePath).Equals(
                    ".xlsx",
                    StringComparison.InvariantCultureIgnoreCase
                ))
                {
                    return Result.Fail("Destination file is not an xlsx file.");
                }
                // Records whether the destination existed before any work; with
                // skipIfAlreadyExists true, an existing file counts as success without loading
                // anything.
                var skipBelay = File.Exists(xlsxFilePath);
                if (skipIfAlreadyExists)
                {
                    if (skipBelay)
                    {
                        return Result.Ok();
                    }
                }
                else
                {
                    // When overwriting, a failed delete is swallowed and the save below still runs
                    // against the same path.
                    if (skipBelay)
                    {
                        try
                        {
                            File.Delete(xlsxFilePath);
                        }
                        catch(Exception)
                        {
                        }
                    }
                }
                using (var spreadsheetControl = new SpreadsheetControl())
                {
                    string? xlsTmpFilePath = null;
                    IWorkbook doc = spreadsheetControl.Document;
                    try
                    {
                        // True only when loading the original path succeeded, in which case the
                        // workbook is already filled and no copy is made.
                        bool skipLoad = TryLoadDocument(doc, xlsFilePath);
                        if (!skipLoad)
                        {
                            // A source named "report.xls" becomes "report_" plus a new GUID plus
                            // ".xls" inside tmpDirPath, so copies of same-named files do not
                            // collide.
                            xlsTmpFilePath = Path.Combine(
                                tmpDirPath,
                                Path.GetFileNameWithoutExtension(xlsFilePath) + "_" + Guid.NewGuid().ToString() + ".xls"
                            );
                            File.Copy(
                                xlsFilePath,
                                xlsTmpFilePath,
                                true
                            );
                            // Reassigning the parameter makes the LoadDocument call below read the
                            // copy instead of the original.
                            xlsFilePath = xlsTmpFilePath;
                        }
                        // The || short-circuits, so a workbook already loaded by TryLoadDocument
                        // is not loaded a second time.
                        if (
                            skipLoad || 
                            doc.LoadDocument(xlsFilePath)
                        )
                        {
                            doc.SaveDocument(xlsxFilePath, DocumentFormat.Xlsx);
                            // Success is judged only by the destination file being present after
                            // the save.
                            if (File.Exists(xlsxFilePath))
                            {
                                return Result.Ok();
                            }
                            else
                            {
                                return Result.Fail("Failed to save the document in xlsx format.");
                            }
                        }
                        else
                        {
                            return Result.Fail("Failed to load the xls document.");
                        }
                    }
                    finally
                    {
                        // xlsTmpFilePath is set only on the fallback path, so cleanup runs only
                        // when a copy was made, even if the load or save threw.
                        if (!string.IsNullOrEmpty(xlsTmpFilePath))
                        {
                            ClearTmpFile(xlsTmpFilePath);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                return Result.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the file and then checks that it is gone, returning failures as Results instead
        /// of throwing; a null, empty or missing path is a failure.
        /// </summary>
        private static Result ClearTmpFile(string tempFilePath)
        {
            if (!string.IsNullOrEmpty(tempFilePath) && File.Exists(tempFilePath))
            {
                try
                {
                    File.Delete(tempFilePath);
                    if (!File.Exists(tempFilePath))
                    {
                        return Result.Ok();
                    }
                    else
                    {
                        return Result.Fail("Failed to delete the temporary file.");
                    }
                }
                catch (Exception ex)
                {
                    return Result.Fail("Error while deleting temporary file: " + ex.Message);
                }
            }
            else
            {
                return Result.Fail("Temporary file path is null, empty, or the file does not exist.");
            }
        }

        /// <summary>
        /// Any exception, including the NullReferenceException raised if doc does not implement
        /// ISpreadsheetComponent, becomes false, which sends the caller to the temp-copy fallback.
        /// </summary>
        private static bool TryLoadDocument(IWorkbook doc, string filePath)
        {
            try
            {
                return (
                    doc as ISpreadsheetComponent
                ).LoadDocument(
                    filePath
                );
            }
            catch
            {
                return false;
            }
        }
    }
}
