/*
 * Checks the generic Excel and dBASE readers on files written here. One file is an NPOI workbook
 * with a header, a blank row and a numeric column; the other is a dBASE table built byte by byte
 * by Dbase. Each reader runs inside a page and returns its success flag and a few cell values. A
 * second call on a missing file or table must return false.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace MFComp.Tests
{
    /// <summary>The generic Excel and dBASE readers.</summary>
    public class FileReaderTests
    {
        [Fact]
        public void ExcelSheetIsReadWithItsHeaderAndWithoutBlankRows()
        {
            string strFile = Path.Combine(Path.GetTempPath(), "nav" + Guid.NewGuid().ToString("N") + ".xls");
            IWorkbook objBook = new HSSFWorkbook();
            ISheet objSheet = objBook.CreateSheet("NAV");
            // The third row is all blank and is written with no cells, so the reader must drop it
            // and return the two data rows as rows 0 and 1.
            string[][] arrRows = { new[] { "SchemeCode", "SchemeName", "NAV", "Date" }, new[] { "S1", "Equity Fund", "12.5", "x" },
                new[] { "", "", "", "" }, new[] { "S2", "Debt Fund", "10.25", "y" } };
            for (int i = 0; i < arrRows.Length; i++)
            {
                IRow objRow = objSheet.CreateRow(i);
                for (int j = 0; j < 4; j++)
                {
                    double dblValue;
                    // Only data cells in the NAV column are stored as numbers, so 10.25 reads back
                    // as a double; other non-empty values are text, and empty values get no cell
                    // at all.
                    if (i > 0 && j == 2 && double.TryParse(arrRows[i][j], out dblValue)) objRow.CreateCell(j).SetCellValue(dblValue);
                    else if (arrRows[i][j] != "") objRow.CreateCell(j).SetCellValue(arrRows[i][j]);
                }
            }
            using (FileStream fs = File.Create(strFile)) objBook.Write(fs);

            object[] arrResult = WebHost.Instance.Page(strFile, f =>
            {
                ParserExcel objParser = new ParserExcel();
                bool bRead = objParser.ParseFile(f, "NAV", "nav.xls");
                DataTable dt = objParser.dsExcelData.Tables[0];
                // A path that does not exist must make ParseFile return false, which the last
                // expected value checks.
                bool bMissing = new ParserExcel().ParseFile(f + ".missing", "NAV", "nav.xls");
                return new object[] { bRead, dt.Rows.Count, dt.Columns[0].ColumnName, dt.Rows[1]["SchemeName"], dt.Rows[1]["NAV"], bMissing };
            });
            Assert.Equal(new object[] { true, 2, "SchemeCode", "Debt Fund", 10.25, false }, arrResult);
        }

        [Fact]
        public void DbaseTableIsReadFromItsFolder()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "dbf" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strFolder);
            // There are two fields, text of width 10 and numeric of width 12. Dbase therefore
            // writes records of 1 + 10 + 12 = 23 bytes after a 32 + 2 × 32 + 1 = 97 byte header.
            File.WriteAllBytes(Path.Combine(strFolder, "TRANS.dbf"), Dbase(new[] { "FOLIO_NO", "UNITS" }, new[] { 'C', 'N' }, new[] { 10, 12 },
                new[] { new[] { "F100", "25.5" }, new[] { "F200", "3" } }));

            object[] arrResult = WebHost.Instance.Page(strFolder, f =>
            {
                ParserDBF objParser = new ParserDBF();
                // ParseFile takes the folder and the table name without its extension: TRANS finds
                // TRANS.dbf, while NONE has no file and must return false.
                bool bRead = objParser.ParseFile(f, "TRANS");
                DataTable dt = objParser.dsDBFData.Tables[0];
                return new object[] { bRead, dt.Rows.Count, dt.Rows[0]["FOLIO_NO"], Convert.ToDouble(dt.Rows[0]["UNITS"]), new ParserDBF().ParseFile(f, "NONE") };
            });
            Assert.Equal(new object[] { true, 2, "F100", 25.5, false }, arrResult);
        }

        /// <summary>A dBASE III table: header, field descriptors, fixed-width records.</summary>
        internal static byte[] Dbase(string[] arrNames, char[] arrTypes, int[] arrWidths, string[][] arrRecords)
        {
            // Each record starts with one flag byte (the space written per record below) ahead of
            // its fields, hence the starting 1.
            int iRecordLength = 1;
            foreach (int iWidth in arrWidths) iRecordLength += iWidth;
            // The header is 32 bytes, plus one 32-byte descriptor per field, plus one terminator
            // byte.
            int iHeaderLength = 32 + 32 * arrNames.Length + 1;
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((byte)3); bw.Write((byte)124); bw.Write((byte)1); bw.Write((byte)1);
            bw.Write(arrRecords.Length); bw.Write((short)iHeaderLength); bw.Write((short)iRecordLength); bw.Write(new byte[20]);
            for (int i = 0; i < arrNames.Length; i++)
            {
                // Each field name fills 11 bytes, padded with zero bytes, and is followed by its
                // type letter.
                bw.Write(Encoding.ASCII.GetBytes(arrNames[i].PadRight(11, '\0'))); bw.Write((byte)arrTypes[i]);
                // Numeric fields get 2 decimal places. The descriptor is 11 + 1 + 4 + 1 + 1 + 14 =
                // 32 bytes, matching the per-field size used in the header length.
                bw.Write(new byte[4]); bw.Write((byte)arrWidths[i]); bw.Write((byte)(arrTypes[i] == 'N' ? 2 : 0)); bw.Write(new byte[14]);
            }
            bw.Write((byte)0x0D);
            foreach (string[] arrRecord in arrRecords)
            {
                bw.Write((byte)' ');
                // Numbers are right-aligned and text is left-aligned within the field width, which
                // keeps every record the same length.
                for (int i = 0; i < arrNames.Length; i++)
                    bw.Write(Encoding.ASCII.GetBytes(arrTypes[i] == 'N' ? arrRecord[i].PadLeft(arrWidths[i]) : arrRecord[i].PadRight(arrWidths[i])));
            }
            // A single 0x1A byte after the last record closes the table.
            bw.Write((byte)0x1A);
            return ms.ToArray();
        }
    }
}
