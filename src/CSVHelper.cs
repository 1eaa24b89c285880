/*
 * Writes a DataTable as comma-separated text. The two-argument constructor creates or truncates
 * the file, writes the header line and keeps the path. ExportDataTable2CSV then appends one line
 * per row, writing each value in its ToString form.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Windows;
using System.Text;

namespace TelviLix
{
    public class CSVHelper
    {
        /// <summary>
        /// Only the two-argument constructor sets this. After the parameterless one it stays null,
        /// so an export shows a warning and returns 1 without opening any file.
        /// </summary>
        private string m_fileName;
        public CSVHelper() { }
        public CSVHelper(string fileName, string[] columnHeaders)
        {
            // FileMode.Create overwrites an existing file, so a second helper on the same path
            // discards rows already exported there.
            FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            StreamWriter streamWriter = new StreamWriter(fileStream);
            string strLine = string.Join(",", columnHeaders);
            streamWriter.WriteLine(strLine);
            streamWriter.Flush();
            streamWriter.Close();
            fileStream.Close();

            m_fileName = fileName;
        }
        public int ExportDataTable2CSV(DataTable table)
        {
            if (m_fileName == null || m_fileName == "")
            {
                MessageBox.Show("The *.csv file name is empty!", "FileNameIsNull", MessageBoxButton.OK, MessageBoxImage.Warning);
                return 1;
            }

            FileStream fileStream = new FileStream(m_fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
            StreamWriter streamWriter = new StreamWriter(fileStream);

            int rowCount = table.Rows.Count;
            for (int j = 0; j < rowCount; j++)
            {
                var rowData = table.Rows[j];
                var tableLen = rowData.ItemArray.Count();

                StringBuilder item = new StringBuilder();
                for (int i = 0; i < tableLen; i++)
                {
                    // The first value has no leading comma. For example, a row {7, "x", DBNull}
                    // becomes "7,x," because DBNull formats as empty.
                    if (i == 0)
                        item.Append(rowData[i]);
                    else
                        item.AppendFormat(",{0}", rowData[i]);
                }

                streamWriter.WriteLine(item.ToString());
            }

            streamWriter.Flush();
            streamWriter.Close();
            fileStream.Close();

            return 0;
        }
    }
}
