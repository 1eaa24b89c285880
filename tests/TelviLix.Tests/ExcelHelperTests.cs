/*
 * Writes a one-header, one-row table through ExcelHelper, then reopens the file with NPOI's
 * WorkbookFactory to check the cells. It runs once for each extension and expects .xls to come
 * back as an HSSF workbook and .xlsx as an XSSF one.
 */
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace TelviLix.Tests
{
    public class ExcelHelperTests
    {
        [Theory]
        [InlineData(".xls", typeof(HSSFWorkbook))]
        [InlineData(".xlsx", typeof(XSSFWorkbook))]
        public void WrittenLogReadsBackFromTheStartCell(string ext, System.Type format)
        {
            string path = Path.Combine(Directory.CreateTempSubdirectory("telvilix-xls-").FullName, "log" + ext);
            DataTable dt = new DataTable();
            dt.Columns.Add("Date");
            dt.Columns.Add("FailIdx");
            DataRow dr = dt.NewRow();
            dr["Date"] = "2024/01/02";
            dr["FailIdx"] = 3;
            dt.Rows.Add(dr);

            // As SaveAsExcel calls it.
            using (ExcelHelper helper = new ExcelHelper(path))
            {
                // The table is expected to start at row 0, column 1, with headers in row 0 and
                // data in row 1, which is why column 0 of row 0 must have no cell.
                helper.DataTableToExcel(dt, 0, 1, "Sheet1", true, true);
            }

            using (FileStream fs = File.OpenRead(path))
            {
                IWorkbook wb = WorkbookFactory.Create(fs);
                Assert.IsType(format, wb);
                ISheet sheet = wb.GetSheet("Sheet1");
                Assert.Null(sheet.GetRow(0).GetCell(0));
                Assert.Equal("Date", sheet.GetRow(0).GetCell(1).StringCellValue);
                Assert.Equal("FailIdx", sheet.GetRow(0).GetCell(2).StringCellValue);
                Assert.Equal("2024/01/02", sheet.GetRow(1).GetCell(1).StringCellValue);
                // The number 3 stored in the DataRow reads back as the text "3", not as a numeric
                // cell.
                Assert.Equal("3", sheet.GetRow(1).GetCell(2).StringCellValue);
            }
            Directory.Delete(Path.GetDirectoryName(path), true);
        }
    }
}
