// Stand-in for the Jet OLE DB provider's Excel 8.0 ISAM: real .xls (BIFF8) workbooks through NPOI
// HSSF. A sheet is a table; with HDR=YES its first used row holds the column names. SELECT types each
// column from its cells as Jet does (number -> Double, date-formatted -> DateTime, boolean -> Boolean,
// text -> String; mixed -> String; blank -> DBNull). CREATE TABLE adds a sheet with the header row
// (making the workbook when the file is missing); INSERT appends a row. Every change is saved at once.
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace System.Data.OleDb
{
    internal sealed class JetExcel : JetStore
    {
        private readonly string strPath;
        private readonly bool bHeader;
        private HSSFWorkbook objBook;
        private DateTime dtStamp;
        private long lngLength = -1;
        private ICellStyle objDateStyle, objDateTimeStyle;
        // Column types given by CREATE TABLE on this connection, by sheet name.
        private readonly Dictionary<string, char[]> dicTypes = new Dictionary<string, char[]>(StringComparer.OrdinalIgnoreCase);

        public JetExcel(string strFile, bool bHasHeader)
        {
            strPath = strFile;
            bHeader = bHasHeader;
            if (File.Exists(strPath)) Book(false);
        }

        /// <summary>The workbook as it is on disk (reloaded when the file changed); a new one for CREATE when there is no file.</summary>
        private HSSFWorkbook Book(bool bCreate)
        {
            FileInfo fi = new FileInfo(strPath);
            if (!fi.Exists)
            {
                if (!bCreate) throw new OleDbException("Could not find file '" + strPath + "'.");
                if (lngLength != -1 || objBook == null) { objBook = new HSSFWorkbook(); objDateStyle = objDateTimeStyle = null; lngLength = -1; }
                return objBook;
            }
            if (objBook == null || fi.LastWriteTimeUtc != dtStamp || fi.Length != lngLength)
            {
                try
                {
                    using (FileStream fs = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        objBook = new HSSFWorkbook(fs);
                }
                catch (Exception ex)
                {
                    throw new OleDbException("External table is not in the expected format.", ex);
                }
                objDateStyle = objDateTimeStyle = null;
                dtStamp = fi.LastWriteTimeUtc;
                lngLength = fi.Length;
            }
            return objBook;
        }

        private void Save()
        {
            using (FileStream fs = new FileStream(strPath, FileMode.Create, FileAccess.Write))
                objBook.Write(fs);
            FileInfo fi = new FileInfo(strPath);
            dtStamp = fi.LastWriteTimeUtc;
            lngLength = fi.Length;
        }

        private static ISheet FindSheet(IWorkbook wb, string strName)
        {
            string[] arrNames = { strName, strName.TrimEnd('$'), WorkbookUtil.CreateSafeSheetName(strName.TrimEnd('$'), '_') };
            foreach (string n in arrNames)
                for (int i = 0; i < wb.NumberOfSheets; i++)
                    if (string.Equals(wb.GetSheetName(i), n, StringComparison.OrdinalIgnoreCase)) return wb.GetSheetAt(i);
            return null;
        }

        /// <summary>
        /// [Sheet$], ['My sheet$'], [Sheet$A1:D20], a defined name, or a bare sheet name ([Sheet]): the
        /// sheet, and the range when one is named (else null: the used range).
        /// </summary>
        private static ISheet Resolve(IWorkbook wb, string strTable, out CellRangeAddress objRange)
        {
            string s = strTable.Trim();
            ISheet sh = null;
            objRange = null;
            int d = s.LastIndexOf('$');
            if (d >= 0)
            {
                sh = FindSheet(wb, s.Substring(0, d).Trim('\''));
                string strRange = s.Substring(d + 1).Trim('\'');
                if (sh != null && strRange != "") objRange = CellRangeAddress.ValueOf(strRange);
            }
            else
            {
                IName nm = wb.GetName(s.Trim('\''));
                if (nm != null)
                {
                    try
                    {
                        AreaReference a = new AreaReference(nm.RefersToFormula);
                        sh = FindSheet(wb, a.FirstCell.SheetName);
                        objRange = new CellRangeAddress(a.FirstCell.Row, a.LastCell.Row, a.FirstCell.Col, a.LastCell.Col);
                    }
                    catch (Exception) { sh = null; }
                }
                if (sh == null) { sh = FindSheet(wb, s.Trim('\'')); objRange = null; }
            }
            if (sh == null) throw NotFound(strTable);
            return sh;
        }

        /// <summary>The rectangle of non-blank cells, or the named range; r1 = -1 for an empty sheet.</summary>
        private static void Bounds(ISheet sh, CellRangeAddress objRange, out int r0, out int r1, out int c0, out int c1)
        {
            if (objRange != null) { r0 = objRange.FirstRow; r1 = objRange.LastRow; c0 = objRange.FirstColumn; c1 = objRange.LastColumn; return; }
            r0 = c0 = int.MaxValue;
            r1 = c1 = -1;
            for (int r = sh.FirstRowNum; r <= sh.LastRowNum; r++)
            {
                IRow row = sh.GetRow(r);
                if (row == null) continue;
                foreach (ICell c in row.Cells)
                {
                    if (c.CellType == CellType.Blank) continue;
                    r0 = Math.Min(r0, r); r1 = Math.Max(r1, r);
                    c0 = Math.Min(c0, c.ColumnIndex); c1 = Math.Max(c1, c.ColumnIndex);
                }
            }
            if (r1 < 0) { r0 = c0 = 0; c1 = -1; }
        }

        private static ICell Cell(ISheet sh, int r, int c)
        {
            IRow row = sh.GetRow(r);
            return row == null ? null : row.GetCell(c);
        }

        /// <summary>A cell as Jet gives it: Double, DateTime, Boolean, String, or DBNull (blank, '' or error).</summary>
        private static object Value(ICell c)
        {
            if (c == null) return DBNull.Value;
            CellType t = c.CellType == CellType.Formula ? c.CachedFormulaResultType : c.CellType;
            if (t == CellType.Numeric) return DateUtil.IsCellDateFormatted(c) ? (object)c.DateCellValue : c.NumericCellValue;
            if (t == CellType.Boolean) return c.BooleanCellValue;
            if (t == CellType.String && c.StringCellValue != "") return c.StringCellValue;
            return DBNull.Value;
        }

        private List<string> Header(ISheet sh, int r0, int c0, int c1)
        {
            List<string> lst = new List<string>();
            for (int i = 0; i <= c1 - c0; i++)
            {
                object h = bHeader ? Value(Cell(sh, r0, c0 + i)) : DBNull.Value;
                string n = h is DBNull ? "F" + (i + 1) : Convert.ToString(h).Replace('.', '#');
                string u = n;
                for (int k = 1; lst.FindIndex(x => string.Equals(x, u, StringComparison.OrdinalIgnoreCase)) >= 0; k++) u = n + k;
                lst.Add(u);
            }
            return lst;
        }

        public override DataTable Select(string strTable)
        {
            CellRangeAddress objRange;
            ISheet sh = Resolve(Book(false), strTable, out objRange);
            int r0, r1, c0, c1;
            Bounds(sh, objRange, out r0, out r1, out c0, out c1);
            if (c1 < c0) c1 = c0;   // an empty sheet reads as one column F1 with no rows
            int first = bHeader ? r0 + 1 : r0;
            List<string> lstNames = Header(sh, r0, c0, c1);
            DataTable dt = new DataTable(strTable);
            for (int i = 0; i < lstNames.Count; i++)
            {
                Type ty = null;
                bool bMixed = false;
                for (int r = first; r <= r1; r++)
                {
                    object v = Value(Cell(sh, r, c0 + i));
                    if (v is DBNull) continue;
                    if (ty == null) ty = v.GetType();
                    else if (ty != v.GetType()) bMixed = true;
                }
                dt.Columns.Add(lstNames[i], bMixed || ty == null ? typeof(string) : ty);
            }
            for (int r = first; r <= r1; r++)
            {
                object[] a = new object[lstNames.Count];
                for (int i = 0; i < a.Length; i++)
                {
                    object v = Value(Cell(sh, r, c0 + i));
                    a[i] = v is DBNull || dt.Columns[i].DataType == v.GetType() ? v : JetValue.Coerce(v, 'C');
                }
                dt.Rows.Add(a);
            }
            return dt;
        }

        public override void Create(string strTable, List<JetColumn> lstColumns)
        {
            HSSFWorkbook wb = Book(true);
            string strName = strTable.Trim().TrimEnd('$');
            if (FindSheet(wb, strName) != null) throw new OleDbException("Table '" + strName + "' already exists.");
            ISheet sh = wb.CreateSheet(WorkbookUtil.CreateSafeSheetName(strName, '_'));
            IRow row = sh.CreateRow(0);
            char[] arrTypes = new char[lstColumns.Count];
            for (int i = 0; i < lstColumns.Count; i++)
            {
                row.CreateCell(i).SetCellValue(lstColumns[i].Name);
                arrTypes[i] = lstColumns[i].Type;
            }
            dicTypes[sh.SheetName] = arrTypes;
            Save();
        }

        /// <summary>
        /// Appends a row below the table. A value is written as the column's CREATE TABLE type when this
        /// connection made the sheet, else as the type of the last row's cell, else as its own type.
        /// </summary>
        public override void Insert(string strTable, List<string> lstColumns, List<object> lstValues)
        {
            HSSFWorkbook wb = Book(false);
            CellRangeAddress objRange;
            ISheet sh = Resolve(wb, strTable, out objRange);
            int r0, r1, c0, c1;
            Bounds(sh, objRange, out r0, out r1, out c0, out c1);
            List<string> lstNames = Header(sh, r0, c0, c1);
            int[] map = MapColumns(lstNames, lstColumns, lstValues.Count, n => n);
            char[] arrTypes;
            if (!dicTypes.TryGetValue(sh.SheetName, out arrTypes) || arrTypes.Length != lstNames.Count)
            {
                arrTypes = new char[lstNames.Count];
                for (int i = 0; i < arrTypes.Length; i++)
                {
                    object v = r1 >= 0 && (r1 > r0 || !bHeader) ? Value(Cell(sh, r1, c0 + i)) : DBNull.Value;
                    arrTypes[i] = v is double ? 'N' : v is DateTime ? 'D' : v is bool ? 'L' : v is string ? 'C' : '?';
                }
            }
            IRow row = sh.CreateRow(r1 + 1);
            for (int k = 0; k < map.Length; k++)
            {
                object v = lstValues[k];
                char t = arrTypes[map[k]];
                if (t == '?') t = v is DateTime ? 'D' : v is bool ? 'L' : v is string || JetValue.IsNull(v) ? 'C' : 'N';
                object x = JetValue.Coerce(v, t);
                if (x is DBNull) continue;
                ICell c = row.CreateCell(c0 + map[k]);
                if (t == 'N') c.SetCellValue((double)x);
                else if (t == 'L') c.SetCellValue((bool)x);
                else if (t == 'D')
                {
                    DateTime d = (DateTime)x;
                    c.SetCellValue(d);
                    c.CellStyle = DateStyle(wb, d.TimeOfDay != TimeSpan.Zero);
                }
                else c.SetCellValue((string)x);
            }
            Save();
        }

        /// <summary>One shared style per workbook for dates (built-in format m/d/yy, or m/d/yy h:mm with a time).</summary>
        private ICellStyle DateStyle(HSSFWorkbook wb, bool bTime)
        {
            ICellStyle s = bTime ? objDateTimeStyle : objDateStyle;
            if (s != null) return s;
            s = wb.CreateCellStyle();
            s.DataFormat = (short)(bTime ? 0x16 : 0x0e);
            if (bTime) objDateTimeStyle = s; else objDateStyle = s;
            return s;
        }
    }
}
