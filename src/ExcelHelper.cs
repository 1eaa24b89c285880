using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace TelviLix
{
    /// <summary>
    /// Writes DataTables into a new workbook, which Dispose saves to the file. The format follows
    /// the extension: .xlsx gives an Excel 2007 workbook, anything else an Excel 97 (.xls) one.
    /// </summary>
    public class ExcelHelper : IDisposable
    {
        private string m_strFileName;
        private IWorkbook m_workbook;

        public ExcelHelper(string strFileName)
        {
            m_strFileName = strFileName;
            if (Path.GetExtension(strFileName).Equals(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                m_workbook = new XSSFWorkbook();
            }
            else
            {
                m_workbook = new HSSFWorkbook();
            }
        }

        /// <summary>
        /// Writes the table into the sheet from cell (iStartRow, iStartCol), both 0-based, with a
        /// row of column names first when bIsColumnWritten is set. Values are written as text.
        /// </summary>
        public void DataTableToExcel(DataTable dt, int iStartRow, int iStartCol, string strSheetName, bool bIsColumnWritten, bool bAutoSize)
        {
            ISheet sheet = m_workbook.CreateSheet(strSheetName);
            int iRow = iStartRow;
            if (bIsColumnWritten)
            {
                IRow row = sheet.CreateRow(iRow++);
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    row.CreateCell(iStartCol + j).SetCellValue(dt.Columns[j].ColumnName);
                }
            }
            foreach (DataRow dr in dt.Rows)
            {
                IRow row = sheet.CreateRow(iRow++);
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    row.CreateCell(iStartCol + j).SetCellValue(dr[j].ToString());
                }
            }
            if (bAutoSize)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    sheet.AutoSizeColumn(iStartCol + j);
                }
            }
        }

        public void Dispose()
        {
            using (FileStream fs = new FileStream(m_strFileName, FileMode.Create, FileAccess.Write))
            {
                m_workbook.Write(fs);
            }
            m_workbook.Close();
        }
    }
}
