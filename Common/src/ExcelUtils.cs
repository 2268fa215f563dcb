/*
 * Exports a product's spare parts to a spreadsheet and imports spreadsheets back into a product,
 * using NPOI for .xls files and EPPlus for .xlsx files. Both exporters write a header row followed
 * by one row per part from dbModel.GetPartsList. Both importers first map each sheet's header
 * cells onto columnNames, then build one SparePart per data row, starting from fixed defaults and
 * overriding them from the matched columns. A part whose Id is 0 or unknown is added and its new
 * id is recorded in _importedIds; any other part is updated. If an import throws, the parts it
 * added are deleted and the exception is passed on, while updates already made stay in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.HSSF.UserModel;
using OfficeOpenXml;

namespace Common
{
    /// <summary>
    /// Holds state across calls: the column map is reset per sheet by each import, and _importedIds
    /// is cleared at the start of each import.
    /// </summary>
    public class ExcelUtils
    {
        /// <summary>
        /// Ids returned by dbModel.AddPart during the current import, used to roll back on failure;
        /// after a successful import it lists only added parts, not updated ones.
        /// </summary>
        private List<int> _importedIds;
        /// <summary>
        /// Header-to-field map shared by both importers; its Number values are overwritten by every
        /// sheet that is read.
        /// </summary>
        private List<ColumnNameNumber> columnNames;

        /// <summary>
        /// Exposes the same list object the importers fill and clear; assigning a new list makes
        /// the next import clear and fill that list instead.
        /// </summary>
        public List<int> ImportedIds
        {
            get { return _importedIds; }
            set { _importedIds = value; }
        }
        /// <summary>
        /// Model that supplies the parts for export and receives the add, update and delete calls
        /// during import.
        /// </summary>
        private DbModel _dbModel;
        public DbModel dbModel
        {
            get { return _dbModel; }
            set { _dbModel = value; }
        }
        /// <summary>
        /// Every column in the map starts with Number unset until an import reads a header row.
        /// </summary>
        public ExcelUtils(DbModel dbModelParam)
        {
            dbModel = dbModelParam;
            // Maps a sheet header to a part field. Import matches headers by exact, case-sensitive
            // text, so the order of the columns in a file does not matter. Number is cleared and
            // filled in per sheet, so a sheet that lacks a header leaves that field at its default.
            columnNames = new List<ColumnNameNumber>()
            {
                new ColumnNameNumber()
                {
                    ColumnName = "Id",
                    DatabaseName = "part_id"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Title",
                    DatabaseName = "title"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Articul",
                    DatabaseName = "articul"
                },
                
                new ColumnNameNumber()
                {
                    ColumnName = "Picture Number",
                    DatabaseName = "picture_number"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Amount",
                    DatabaseName = "number"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Description",
                    DatabaseName = "description"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Norma",
                    DatabaseName = "norma"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Price",
                    DatabaseName = "price"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Class",
                    DatabaseName = "class"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Comment",
                    DatabaseName = "comment"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "X",
                    DatabaseName = "X"
                },
                new ColumnNameNumber()
                {
                    ColumnName = "Y",
                    DatabaseName = "Y"
                }
            };
            // Created here so ImportedIds is never null before the first import.
            _importedIds = new List<int>();
        }
        
        /// <summary>
        /// Writes the parts of one product into a new .xlsx file at excelFile, replacing any file
        /// there, as SaveExcel does. The column order here differs from columnNames; this works
        /// because import matches columns by header text, not by position.
        /// </summary>
        public void SaveExcelX(FileInfo excelFile, int productId)
        {
            // FileInfo.Delete does nothing when the file is missing; without it, ExcelPackage
            // would load the existing workbook and adding a sheet with the same name would fail.
            excelFile.Delete();
            using (var xlPackage = new ExcelPackage(excelFile))
            {
                var workbook = xlPackage.Workbook;
                var worksheet = workbook.Worksheets.Add("Лист 1");
                // Each element is cast to SparePart below, so the list must hold only SparePart
                // objects.
                ArrayList parts = dbModel.GetPartsList(productId);

                //set the header values to the excel column
                worksheet.Cells[1, 1].Value = "Id";
                worksheet.Cells[1, 2].Value = "Picture Number";
                worksheet.Cells[1, 3].Value = "Title";
                worksheet.Cells[1, 4].Value = "Articul";
                worksheet.Cells[1, 5].Value = "Amount";
                worksheet.Cells[1, 6].Value = "Norma";
                worksheet.Cells[1, 7].Value = "Price";
                worksheet.Cells[1, 8].Value = "Class";
                worksheet.Cells[1, 9].Value = "Comment";
                worksheet.Cells[1, 10].Value = "Description";
                worksheet.Cells[1, 11].Value = "X";
                worksheet.Cells[1, 12].Value = "Y";

                // EPPlus rows are 1-based and row 1 is the header, so part i goes to row i + 2;
                // three parts fill rows 2, 3 and 4.
                for (int i = 0; i < parts.Count; i++)
                {
                    SparePart part = (SparePart)parts[i];
                    worksheet.Cells[i + 2, 1].Value = part.PartId;
                    worksheet.Cells[i + 2, 2].Value = part.PictureNumber;
                    worksheet.Cells[i + 2, 3].Value = part.Title;
                    worksheet.Cells[i + 2, 4].Value = part.Articul;
                    worksheet.Cells[i + 2, 5].Value = part.Number;
                    worksheet.Cells[i + 2, 6].Value = part.Norma;
                    worksheet.Cells[i + 2, 7].Value = part.Price;
                    worksheet.Cells[i + 2, 8].Value = part.Class;
                    worksheet.Cells[i + 2, 9].Value = part.Comment;
                    worksheet.Cells[i + 2, 10].Value = part.Description;
                    worksheet.Cells[i + 2, 11].Value = part.X;
                    worksheet.Cells[i + 2, 12].Value = part.Y;
                }
                // Nothing is written to disk until Save.
                xlPackage.Save();
            }
        }
        /// <summary>
        /// Writes the same twelve columns in the same order as SaveExcelX, but in the .xls format
        /// through NPOI, which uses 0-based rows and cells.
        /// </summary>
        public void SaveExcel(FileInfo excelFile, int productId)
        {
            // The whole workbook is built in memory and written to the file only at the end.
            HSSFWorkbook workbook = new HSSFWorkbook();

            #region Create your Workbook
            /*
             * Create your Workbook SpreadSheet
             */

            ISheet worksheet = workbook.CreateSheet("Лист 1");

            // An empty list produces a file with only the header row.
            ArrayList parts = dbModel.GetPartsList(productId);

            // Row 0 is the header; ImportExcel reads it with GetRow(0) to find the columns.
            IRow row = worksheet.CreateRow(0);
            row.CreateCell(0).SetCellValue("Id");
            row.CreateCell(1).SetCellValue("Picture Number");
            row.CreateCell(2).SetCellValue("Title");
            row.CreateCell(3).SetCellValue("Articul");
            row.CreateCell(4).SetCellValue("Amount");
            row.CreateCell(5).SetCellValue("Norma");
            row.CreateCell(6).SetCellValue("Price");
            row.CreateCell(7).SetCellValue("Class");
            row.CreateCell(8).SetCellValue("Comment");
            row.CreateCell(9).SetCellValue("Description");
            row.CreateCell(10).SetCellValue("X");
            row.CreateCell(11).SetCellValue("Y");

            // Runs i from 1 to Count so that part i - 1 lands in row i; three parts fill rows 1, 2
            // and 3 below the header.
            for (int i = 1; i <= parts.Count; i++)
            {
                row = worksheet.CreateRow(i);
                SparePart part = (SparePart)parts[i-1];
                row.CreateCell(0).SetCellValue(part.PartId);
                row.CreateCell(1).SetCellValue(part.PictureNumber);
                row.CreateCell(2).SetCellValue(part.Title);
                row.CreateCell(3).SetCellValue(part.Articul);
                row.CreateCell(4).SetCellValue(part.Number);
                row.CreateCell(5).SetCellValue(part.Norma);
                // The price is written as a double, so it comes back through the double-to-decimal
                // conversion in GetDecimalCellValue.
                row.CreateCell(6).SetCellValue((double)part.Price);
                row.CreateCell(7).SetCellValue(part.Class);
                row.CreateCell(8).SetCellValue(part.Comment);
                row.CreateCell(9).SetCellValue(part.Description);
                row.CreateCell(10).SetCellValue(part.X);
                row.CreateCell(11).SetCellValue(part.Y);

            }

            #endregion

            // FileInfo.Create creates the file or truncates an existing one, so any previous
            // content is replaced.
            using (var exportData = excelFile.Create())
            {
                workbook.Write(exportData);
                exportData.Flush();
                exportData.Close();
            }
        }

        #region Excel Import Helpers

        /// <summary>
        /// Returns the text of a cell as a string, with a missing cell or a blank cell both read as
        /// the empty string.
        /// </summary>
        private string GetStringCellValue(ICell cell)
        {
            string returnValue = null;
            if (cell != null)
            {
                // Only String, Numeric and Blank cells are accepted; formula, boolean and error
                // cells throw, which inside an import triggers the rollback.
                switch (cell.CellType)
                {
                    case CellType.String:
                        returnValue = cell.StringCellValue;
                        break;
                    // The double is formatted with the current culture, so a numeric cell holding
                    // 12 becomes "12" and one holding 1.5 may become "1.5" or "1,5".
                    case CellType.Numeric:
                        returnValue = cell.NumericCellValue.ToString();
                        break;
                    case CellType.Blank:
                        returnValue = "";
                        break;
                    default:
                        throw new Exception("Invalid cell type. Only String or Numeric is available.");
                }
            }
            else
            {
                returnValue = "";
            }

            return returnValue;
        }
        /// <summary>
        /// Reads a cell as an Int32 and returns 0 for a missing cell, a blank cell, or text that
        /// does not parse as an integer.
        /// </summary>
        private Int32 GetNumericCellValue(ICell cell)
        {
            if (cell != null)
            {
                switch (cell.CellType)
                {
                    case CellType.String:
                        string from_string = cell.StringCellValue;
                        Int32 to_number;
                        // Text such as "42" gives 42, while "4.2" or "abc" fails the parse and
                        // falls through to the final return of 0.
                        if (Int32.TryParse(from_string, out to_number))
                        {
                            return to_number;
                        }
                        break;
                    case CellType.Numeric:
                        // The cast drops the fraction toward zero, so a numeric cell of 3.9 gives
                        // 3 and -3.9 gives -3.
                        return (Int32)cell.NumericCellValue;
                    case CellType.Blank:
                        return 0;
                    default:
                        throw new Exception("Invalid cell type. Only String or Numeric is available.");
                }
                // Reached only after a String cell failed to parse.
                return 0;
            }
            else
            {
                return 0;
            }

        }
        /// <summary>
        /// Reads a cell as a Decimal by the same rules as GetNumericCellValue, returning 0 for a
        /// missing cell, a blank cell or text that does not parse.
        /// </summary>
        private Decimal GetDecimalCellValue(ICell cell)
        {
            if (cell != null)
            {
                switch (cell.CellType)
                {
                    case CellType.String:
                        string from_string = cell.StringCellValue;
                        Decimal to_number;
                        if (Decimal.TryParse(from_string, out to_number))
                        {
                            return to_number;
                        }
                        break;
                    case CellType.Numeric:
                        // Converting a double to Decimal throws OverflowException for values
                        // outside the Decimal range or for NaN.
                        return (Decimal)cell.NumericCellValue;
                    case CellType.Blank:
                        return 0;
                    default:
                        throw new Exception("Invalid cell type. Only String or Numeric is available.");
                }
                // Reached only after a String cell failed to parse as a Decimal.
                return 0;
            }
            else
            {
                return 0;
            }

        }
        #endregion


        /// <summary>
        /// Imports every worksheet of an .xlsx file into the given product, reading each cell's
        /// displayed Text and parsing numbers from that text; xCoord and yCoord are the fallback X
        /// and Y for rows with no usable X or Y value.
        /// </summary>
        public void ImportExcelX(FileInfo excelFile, int productId, float xCoord, float yCoord)
        {
            using (ExcelPackage xlPackage = new ExcelPackage(excelFile))
            {
                ExcelWorkbook workbook = xlPackage.Workbook;
                if (workbook != null)
                {
                    // Clearing here limits the rollback to parts added by this call.
                    _importedIds.Clear();
                    try
                    {
                        if (workbook.Worksheets.Count > 0)
                        {
                            // Each sheet is mapped and imported on its own, so sheets may have
                            // different column layouts.
                            foreach (var worksheet in workbook.Worksheets)
                            {
                                // EPPlus cells are 1-based, so Number holds 1-based positions
                                // here. ImportExcel stores 0-based NPOI positions in the same
                                // fields, so each sheet clears them before mapping its headers.
                                columnNames.ForEach(x => x.Number = null);
                                // The Dimension check keeps an empty sheet from throwing; such a
                                // sheet matches no headers and is then skipped.
                                for (Int32 i = 1; worksheet.Dimension != null && i <= worksheet.Dimension.End.Column; i++)
                                {
                                    if (!String.IsNullOrEmpty(worksheet.Cells[1, i].Text))
                                    {
                                        // A header that appears twice in a row is matched twice,
                                        // and the later column wins because its position is
                                        // written last.
                                        ColumnNameNumber colName = columnNames.Find(x => x.ColumnName == worksheet.Cells[1, i].Text);
                                        if (colName != null)
                                        {
                                            colName.Number = i;
                                        }
                                    }
                                }

                                // Max and Min over int? ignore unset values and return null only
                                // when no header matched; for example Title in column 3 and Price
                                // in column 7 give 7 and 3. Since a match needs Dimension to be
                                // non-null, the row loop below can read it safely.
                                int? lastImportedNumber = columnNames.Max(x => x.Number);
                                int? firstImportedNumber = columnNames.Min(x => x.Number);
                                if (lastImportedNumber.HasValue && firstImportedNumber.HasValue)
                                {
                                    // Starts at row 2 to skip the header; every row up to the last
                                    // used row becomes a part, including empty rows in between,
                                    // which keep all defaults.
                                    for (Int32 i = 2; i <= worksheet.Dimension.End.Row; i++)
                                    {
                                        // Defaults apply to any field whose column is absent; a
                                        // column that is present still overwrites the default with
                                        // its text, even when that text is empty.
                                        SparePart sparePart = new SparePart();
                                        sparePart.Number = 1;
                                        sparePart.PictureNumber = "1";
                                        sparePart.Title = "Запчасть";
                                        sparePart.Articul = "00000";
                                        // Convert.ToInt32 rounds the float to the nearest integer
                                        // with ties going to the even value, so 10.6 gives 11 and
                                        // 2.5 gives 2.
                                        sparePart.X = Convert.ToInt32(xCoord);
                                        sparePart.Y = Convert.ToInt32(yCoord);
                                        sparePart.ProductId = productId;
                                        sparePart.PartId = 0;

                                        foreach (ColumnNameNumber columnInFile in columnNames)
                                        {
                                            // Only columns found in this sheet's header are read;
                                            // the switch keys on the header text, not on the
                                            // position.
                                            if (columnInFile.Number.HasValue && (worksheet.Cells[i, columnInFile.Number.Value] != null))
                                            {
                                                switch (columnInFile.ColumnName)
                                                {
                                                    case "Id":
                                                        // Text that does not parse, such as an empty cell,
                                                        // leaves PartId at 0, so the row is added as a new
                                                        // part.
                                                        String idString = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        Int32 number;
                                                        if (Int32.TryParse(idString, out number))
                                                        {
                                                            sparePart.PartId = number;
                                                        }
                                                        break;
                                                    case "Picture Number":
                                                        sparePart.PictureNumber = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        break;
                                                    case "Title":
                                                        sparePart.Title = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        break;
                                                    case "Articul":
                                                        sparePart.Articul = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        break;
                                                    case "Amount":
                                                        String numberString = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        Int32 numberInt;
                                                        if (Int32.TryParse(numberString, out numberInt))
                                                        {
                                                            sparePart.Number = numberInt;
                                                        }
                                                        break;
                                                    case "Norma":
                                                        sparePart.Norma = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        break;
                                                    case "Price":
                                                        // Text is the displayed, formatted value, so a price
                                                        // shown with a currency symbol may not parse under
                                                        // the current culture and then leaves Price unset.
                                                        String priceString = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        Decimal priceDecimal;
                                                        if (Decimal.TryParse(priceString, out priceDecimal))
                                                        {
                                                            sparePart.Price = priceDecimal;
                                                        }
                                                        break;
                                                    case "Class":
                                                        sparePart.Class = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        break;
                                                    case "Comment":
                                                        sparePart.Comment = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        break;
                                                    case "Description":
                                                        sparePart.Description = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        break;
                                                    case "X":
                                                        String xString = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        Int32 xInt;
                                                        if (Int32.TryParse(xString, out xInt))
                                                        {
                                                            sparePart.X = xInt;
                                                        }
                                                        break;
                                                    case "Y":
                                                        String yString = worksheet.Cells[i, columnInFile.Number.Value].Text;
                                                        Int32 yInt;
                                                        if (Int32.TryParse(yString, out yInt))
                                                        {
                                                            sparePart.Y = yInt;
                                                        }
                                                        break;
                                                }
                                            }

                                        }

                                        // Id 0 or an id with no matching part means the row is
                                        // new: AddPart's returned id is recorded for rollback.
                                        // Otherwise the existing part is overwritten with the
                                        // row's values.
                                        if ((sparePart.PartId == 0) || (dbModel.GetPartInfo(sparePart.PartId) == null))
                                        {
                                            _importedIds.Add(dbModel.AddPart(sparePart));
                                        }
                                        else
                                        {
                                            dbModel.UpdatePart(sparePart);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only added parts are deleted; parts changed by UpdatePart keep their new
                        // values.
                        foreach (int importedId in _importedIds)
                        {
                            dbModel.DeletePart(importedId);
                        }
                        _importedIds.Clear();
                        // The original exception goes to the caller after the rollback.
                        throw ex;
                    }
                }
            }
        }
        /// <summary>
        /// Imports every sheet of an .xls file into the given product. Unlike ImportExcelX, it
        /// reads typed cell values through the helpers below.
        /// </summary>
        public void ImportExcel(FileInfo excelFile, int productId, float xCoord, float yCoord)
        {
            HSSFWorkbook workbook;
            // The stream is closed once NPOI has read the workbook into memory, so the file is not
            // held open during the database work. FileMode.Open throws if the file does not exist.
            // Read access that shares writing opens read-only files and files open in a spreadsheet.
            using (FileStream excelStream = new FileStream(excelFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                workbook = new HSSFWorkbook(excelStream);
            }
            if (workbook != null)
            {
                // Clearing here limits the rollback to parts added by this call.
                _importedIds.Clear();
                try
                {
                    // Sheets are read in workbook order, each with its own header mapping.
                    for (Int32 w = 0; w < workbook.NumberOfSheets; w++)
                    {
                        ISheet currentSheet = workbook.GetSheetAt(w);
                        // A sheet with no row 0 has no header; topRow is then null, no columns
                        // match, and the sheet is skipped.
                        IRow topRow = currentSheet.GetRow(0);
                        columnNames.ForEach(x => x.Number = null);
                        // LastCellNum is one past the last cell index, hence the strict less-than;
                        // a header cell of an unsupported type throws here and triggers the
                        // rollback.
                        for (Int32 c = 0; topRow != null && c < topRow.LastCellNum; c++)
                        {
                            if (!string.IsNullOrEmpty(GetStringCellValue(topRow.GetCell(c))))
                            {
                                // A header that appears twice in the row is matched twice, and the
                                // later column wins because its position is written last.
                                ColumnNameNumber colName = columnNames.Find(x => x.ColumnName == GetStringCellValue(topRow.GetCell(c)));
                                if (colName != null)
                                {
                                    colName.Number = c;
                                }
                            }
                        }

                        // Both are null only when no header matched, in which case the sheet adds
                        // no rows.
                        int? lastImportedNumber = columnNames.Max(x => x.Number);
                        int? firstImportedNumber = columnNames.Min(x => x.Number);
                        if (lastImportedNumber.HasValue && firstImportedNumber.HasValue)
                        {
                            // LastRowNum is the 0-based index of the last row, so the loop is
                            // inclusive; r starts at 1 to skip the header.
                            for (Int32 r = 1; r <= currentSheet.LastRowNum; r++)
                            {
                                // A row with no cells comes back null; it still produces a part
                                // made only of defaults, because the null check below skips every
                                // column.
                                IRow row = currentSheet.GetRow(r);
                                SparePart sparePart = new SparePart();
                                sparePart.Number = 1;
                                sparePart.PictureNumber = "1";
                                sparePart.Title = "Запчасть";
                                sparePart.Articul = "00000";
                                sparePart.X = Convert.ToInt32(xCoord);
                                sparePart.Y = Convert.ToInt32(yCoord);
                                sparePart.ProductId = productId;
                                sparePart.PartId = 0;

                                foreach (ColumnNameNumber columnInFile in columnNames)
                                {
                                    // A missing cell keeps the default, but a blank cell is read
                                    // as "" or 0 and replaces it.
                                    if (columnInFile.Number.HasValue && row != null && (row.GetCell(columnInFile.Number.Value) != null))
                                    {
                                        switch (columnInFile.ColumnName)
                                        {
                                            case "Id":
                                                // An Id cell of text that is not an integer, or a
                                                // blank cell, gives 0, so the row is added as a new
                                                // part.
                                                sparePart.PartId = GetNumericCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Picture Number":
                                                sparePart.PictureNumber = GetStringCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Title":
                                                sparePart.Title = GetStringCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Articul":
                                                sparePart.Articul = GetStringCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Amount":
                                                sparePart.Number = GetNumericCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Norma":
                                                sparePart.Norma = GetStringCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Price":
                                                // A numeric price comes back through a
                                                // double-to-Decimal conversion, so it may not
                                                // exactly match the value stored before export.
                                                sparePart.Price = GetDecimalCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Class":
                                                sparePart.Class = GetStringCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Comment":
                                                sparePart.Comment = GetStringCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Description":
                                                sparePart.Description = GetStringCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "X":
                                                sparePart.X = GetNumericCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;
                                            case "Y":
                                                sparePart.Y = GetNumericCellValue(row.GetCell(columnInFile.Number.Value));
                                                break;

                                        }
                                    }

                                }

                                // Id 0 or an id with no matching part means the row is new:
                                // AddPart's returned id is recorded for rollback. Otherwise the
                                // existing part is overwritten with the row's values.
                                if ((sparePart.PartId == 0) || (dbModel.GetPartInfo(sparePart.PartId) == null))
                                {
                                    _importedIds.Add(dbModel.AddPart(sparePart));
                                }
                                else
                                {
                                    dbModel.UpdatePart(sparePart);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only added parts are deleted; parts changed by UpdatePart keep their new
                    // values.
                    foreach (int importedId in _importedIds)
                    {
                        dbModel.DeletePart(importedId);
                    }
                    _importedIds.Clear();
                    // The original exception goes to the caller after the rollback.
                    throw ex;
                }
            }
        }

    }
}
