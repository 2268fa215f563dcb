/*
 * xUnit tests of ExcelUtils export and import in both .xls and .xlsx. Workbooks come either from
 * the export methods or are built directly with NPOI for .xls and EPPlus for .xlsx, written to
 * unique temp files. They are then imported into a product in a test database and checked through
 * DbModel. The cases are round trips, rollback after a failed import, blank rows and sheets,
 * missing columns, and a repeated export to one file.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    public class ExcelUtilsTests
    {
        static int NewProduct(DbModel db)
        {
            db.AddProduct(1, "Насос", "", "", "");
            return ((ProductRow)db.GetProductsList(1)[0]).ProductId;
        }

        static string TempFile(string extension)
        {
            // A new Guid per call keeps files from different tests and runs apart.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
        }

        static void Export(ExcelUtils excel, FileInfo file, int productId)
        {
            // Picks the method by exact extension, and the temp names always give lower case.
            if (file.Extension == ".xlsx") excel.SaveExcelX(file, productId);
            else excel.SaveExcel(file, productId);
        }

        static void Import(ExcelUtils excel, FileInfo file, int productId)
        {
            if (file.Extension == ".xlsx") excel.ImportExcelX(file, productId, 0, 0);
            else excel.ImportExcel(file, productId, 0, 0);
        }

        /// <summary>
        /// Leaves out PartId, so parts re-created by an import compare equal to the originals.
        /// </summary>
        static object[] Fields(SparePart p)
        {
            return new object[] { p.Title, p.Articul, p.Number, p.PictureNumber, p.X, p.Y, p.Description, p.Norma, p.Price, p.Class, p.Comment };
        }

        [Theory]
        [InlineData(".xls")]
        [InlineData(".xlsx")]
        public void ExportedPartsImportBack(string extension)
        {
            using (DbModel db = TestDb.Open())
            {
                int product = NewProduct(db);
                int first = db.AddPart(product, "Вал", "A-12", 2, "1", 5, 6, "описание", "1.5", 12.5m, "B", "коммент");
                int second = db.AddPart(product, "Ось", "007", 1, "2", 0, 0, "", "", 0, "", "");
                // Captured before export, in GetPartsList order, for comparison after each import.
                var expected = db.GetPartsList(product).Cast<SparePart>().Select(Fields).ToList();
                var file = new FileInfo(TempFile(extension));
                var excel = new ExcelUtils(db);
                Export(excel, file, product);

                // With both parts gone, the import has to add them anew.
                db.DeletePart(first);
                db.DeletePart(second);
                // Held the way a spreadsheet program holds an open file: writable, others may only read.
                using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read)) Import(excel, file, product);

                var parts = db.GetPartsList(product).Cast<SparePart>().ToList();
                Assert.Equal(expected, parts.Select(Fields));
                // Imported rows get new ids, and ImportedIds lists exactly those in GetPartsList
                // order.
                Assert.DoesNotContain(first, parts.Select(p => p.PartId));
                Assert.Equal(parts.Select(p => p.PartId), excel.ImportedIds);

                // The rows' ids are now in the catalogue, so a second import updates those parts.
                Export(excel, file, product);
                // Changes one part so the second import has something to restore.
                db.UpdatePart(parts[0].PartId, "Другое", "X", 9, "1", 0, 0, "", "", 0, "", "");
                Import(excel, file, product);
                Assert.Equal(expected, db.GetPartsList(product).Cast<SparePart>().Select(Fields));
                // That import only updated existing parts, so it reports no ids as imported.
                Assert.Empty(excel.ImportedIds);
            }
        }

        [Fact]
        public void FailedXlsImportRemovesTheAddedPartsAndRethrows()
        {
            using (DbModel db = TestDb.Open())
            {
                int product = NewProduct(db);
                db.AddPart(product, "Вал", "A-1", 1, "1", 0, 0, "", "", 0, "", "");
                var workbook = new HSSFWorkbook();
                ISheet sheet = workbook.CreateSheet("Лист 1");
                sheet.CreateRow(0).CreateCell(0).SetCellValue("Title");
                sheet.CreateRow(1).CreateCell(0).SetCellValue("Новая");
                // The test expects this formula cell to make the import throw; the Новая row above
                // it must then not remain.
                sheet.CreateRow(2).CreateCell(0).SetCellFormula("1+1");
                var file = new FileInfo(TempFile(".xls"));
                using (FileStream stream = file.Create()) workbook.Write(stream);

                var excel = new ExcelUtils(db);
                Assert.ThrowsAny<Exception>(() => excel.ImportExcel(file, product, 0, 0));

                // Only the part that existed before the import is left, and ImportedIds is
                // emptied.
                Assert.Equal(new[] { "Вал" }, db.GetPartsList(product).Cast<SparePart>().Select(p => p.Title));
                Assert.Empty(excel.ImportedIds);
            }
        }

        [Fact]
        public void BlankRowsGetDefaultsAndEmptySheetsAreSkipped()
        {
            using (DbModel db = TestDb.Open())
            {
                int product = NewProduct(db);
                var workbook = new HSSFWorkbook();
                ISheet sheet = workbook.CreateSheet("1");
                sheet.CreateRow(0).CreateCell(0).SetCellValue("Title");
                sheet.CreateRow(1).CreateCell(0).SetCellValue("Вал");
                // Row index 2 is never created, which leaves a gap between the two titles.
                sheet.CreateRow(3).CreateCell(0).SetCellValue("Ось");
                workbook.CreateSheet("2");
                var xls = new FileInfo(TempFile(".xls"));
                using (FileStream stream = xls.Create()) workbook.Write(stream);
                var xlsx = new FileInfo(TempFile(".xlsx"));
                using (var package = new ExcelPackage(xlsx))
                {
                    package.Workbook.Worksheets.Add("1");
                    package.Save();
                }

                var excel = new ExcelUtils(db);
                excel.ImportExcel(xls, product, 0, 0);
                excel.ImportExcelX(xlsx, product, 0, 0);

                // The gap row gets the default title Запчасть, while the empty .xls sheet and the
                // empty .xlsx workbook add nothing, for three parts in all.
                Assert.Equal(new[] { "Вал", "Запчасть", "Ось" }, db.GetPartsList(product).Cast<SparePart>().Select(p => p.Title).OrderBy(t => t));
            }
        }

        [Fact]
        public void SheetWithoutAColumnImportsThatFieldAsItsDefault()
        {
            using (DbModel db = TestDb.Open())
            {
                int product = NewProduct(db);
                var file = new FileInfo(TempFile(".xlsx"));
                using (var package = new ExcelPackage(file))
                {
                    ExcelWorksheet first = package.Workbook.Worksheets.Add("1");
                    first.Cells["A1"].Value = "Title";
                    first.Cells["B1"].Value = "Articul";
                    first.Cells["A2"].Value = "Вал";
                    first.Cells["B2"].Value = "A-1";
                    ExcelWorksheet second = package.Workbook.Worksheets.Add("2");
                    second.Cells["A1"].Value = "Title";
                    second.Cells["B1"].Value = "Class";
                    second.Cells["A2"].Value = "Ось";
                    second.Cells["B2"].Value = "K";
                    package.Save();
                }

                // Headers are matched per sheet, so a column missing from one sheet gives that
                // field its default there.
                new ExcelUtils(db).ImportExcelX(file, product, 0, 0);

                var parts = db.GetPartsList(product).Cast<SparePart>().ToDictionary(p => p.Title);
                Assert.Equal("A-1", parts["Вал"].Articul);
                // The article default is 00000.
                Assert.Equal("00000", parts["Ось"].Articul);
                Assert.Equal("K", parts["Ось"].Class);
            }
        }

        [Fact]
        public void SecondXlsxExportReplacesTheFile()
        {
            using (DbModel db = TestDb.Open())
            {
                int product = NewProduct(db);
                db.AddPart(product, "Вал", "A-1", 1, "1", 0, 0, "", "", 0, "", "");
                var file = new FileInfo(TempFile(".xlsx"));
                var excel = new ExcelUtils(db);
                excel.SaveExcelX(file, product);
                db.AddPart(product, "Ось", "A-2", 1, "2", 0, 0, "", "", 0, "", "");
                // The second export writes to a path that already holds a file.
                excel.SaveExcelX(file, product);

                // A fresh FileInfo reads the file as it now is on disk.
                using (var package = new ExcelPackage(new FileInfo(file.FullName)))
                {
                    ExcelWorksheet sheet = Assert.Single(package.Workbook.Worksheets);
                    // The file must hold a single sheet with both parts, titles in the third
                    // column below a header row, not the first export's sheet beside a new one.
                    Assert.Equal(new[] { "Вал", "Ось" }, new[] { sheet.Cells[2, 3].Text, sheet.Cells[3, 3].Text });
                }
            }
        }
    }
}
