// Stand-in for the Jet OLE DB provider's dBASE ISAM ("DBASE III" / "DBASE IV" / "dBASE 5.0"): the
// Data Source is a folder and table T is the file <folder>/T.dbf (T given with or without .dbf; a
// file named exactly T is taken when there is no T.dbf). Its own small reader and writer of dBASE
// III/IV tables: fields C, N, F, D, L (and FoxPro I on read); deleted records are skipped; 0x1A ends
// the data. CREATE TABLE cuts field names to 10 characters, upper-cased, as Jet does.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace System.Data.OleDb
{
    internal sealed class JetDbase : JetStore
    {
        private static readonly Encoding objEncoding = GetEncoding();
        private readonly string strFolder;

        private sealed class Table
        {
            public int Count, HeaderLength, RecordLength;
            public readonly List<JetColumn> Fields = new List<JetColumn>();
            public readonly List<int> Offsets = new List<int>();
        }

        public JetDbase(string strPath)
        {
            strFolder = strPath.Length > 1 ? strPath.TrimEnd('/', '\\') : strPath;
            if (!Directory.Exists(strFolder))
                throw new OleDbException("'" + strPath + "' is not a valid path.  Make sure that the path name is spelled correctly and that you are connected to the server on which the file resides.");
        }

        private static Encoding GetEncoding()
        {
            try { return Encoding.GetEncoding(1252); }
            catch (Exception) { return Encoding.GetEncoding(28591); }
        }

        private static string FieldName(string strName)
        {
            strName = strName.Trim();
            return strName.Length > 10 ? strName.Substring(0, 10) : strName;
        }

        /// <summary>T.dbf, else a file named T (either case), or null.</summary>
        private string FindFile(string strTable)
        {
            string n = strTable.Trim();
            string[] arrNames = n.EndsWith(".dbf", StringComparison.OrdinalIgnoreCase) ? new[] { n } : new[] { n + ".dbf", n };
            foreach (string f in arrNames)
            {
                string p = Path.Combine(strFolder, f);
                if (File.Exists(p)) return p;
                foreach (string g in Directory.GetFiles(strFolder))
                    if (string.Equals(Path.GetFileName(g), f, StringComparison.OrdinalIgnoreCase)) return g;
            }
            return null;
        }

        private static void ReadFully(Stream s, byte[] b)
        {
            int n = 0, k;
            while (n < b.Length && (k = s.Read(b, n, b.Length - n)) > 0) n += k;
            if (n < b.Length) throw new OleDbException("External table is not in the expected format.");
        }

        private static Table ReadHeader(Stream s)
        {
            byte[] h = new byte[32];
            ReadFully(s, h);
            Table t = new Table { Count = BitConverter.ToInt32(h, 4), HeaderLength = BitConverter.ToUInt16(h, 8), RecordLength = BitConverter.ToUInt16(h, 10) };
            if (t.HeaderLength < 33 || t.RecordLength < 1 || t.Count < 0) throw new OleDbException("External table is not in the expected format.");
            byte[] f = new byte[t.HeaderLength - 32];
            ReadFully(s, f);
            int intOffset = 1;
            for (int i = 0; i + 32 <= f.Length && f[i] != 0x0D; i += 32)
            {
                int z = Array.IndexOf(f, (byte)0, i, 11);
                JetColumn c = new JetColumn { Name = objEncoding.GetString(f, i, (z < 0 ? i + 11 : z) - i).Trim(), Type = char.ToUpperInvariant((char)f[i + 11]), Size = f[i + 16], Dec = f[i + 17] };
                t.Fields.Add(c);
                t.Offsets.Add(intOffset);
                intOffset += c.Size;
            }
            if (intOffset > t.RecordLength) throw new OleDbException("External table is not in the expected format.");
            return t;
        }

        public override DataTable Select(string strTable)
        {
            string p = FindFile(strTable);
            if (p == null) throw NotFound(strTable);
            DataTable dt = new DataTable(strTable);
            using (FileStream fs = new FileStream(p, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                Table t = ReadHeader(fs);
                foreach (JetColumn c in t.Fields)
                {
                    string n = c.Name;
                    for (int k = 1; dt.Columns.Contains(n); k++) n = c.Name + k;
                    dt.Columns.Add(n, c.Type == 'N' || c.Type == 'F' ? typeof(double) : c.Type == 'D' ? typeof(DateTime) : c.Type == 'L' ? typeof(bool) : c.Type == 'I' ? typeof(int) : typeof(string));
                }
                fs.Position = t.HeaderLength;
                byte[] rec = new byte[t.RecordLength];
                long lngRecords = Math.Min(t.Count, (fs.Length - t.HeaderLength) / t.RecordLength);
                for (long r = 0; r < lngRecords; r++)
                {
                    ReadFully(fs, rec);
                    if (rec[0] == 0x1A) break;
                    if (rec[0] == '*') continue;
                    object[] a = new object[t.Fields.Count];
                    for (int i = 0; i < a.Length; i++) a[i] = Decode(rec, t.Offsets[i], t.Fields[i]);
                    dt.Rows.Add(a);
                }
            }
            return dt;
        }

        /// <summary>C: text trimmed right; N/F: Double; D: DateTime; L: Boolean; I: Int32. Blank N, D, L: DBNull.</summary>
        private static object Decode(byte[] rec, int o, JetColumn c)
        {
            if (c.Type == 'I') return BitConverter.ToInt32(rec, o);
            string s = objEncoding.GetString(rec, o, c.Size);
            string v = s.Trim(' ', '\0');
            switch (c.Type)
            {
                case 'N':
                case 'F':
                    double d;
                    return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : DBNull.Value;
                case 'D':
                    DateTime t;
                    return DateTime.TryParseExact(v, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out t) ? (object)t : DBNull.Value;
                case 'L':
                    return "TtYy".IndexOf(v.Length == 1 ? v[0] : ' ') >= 0 ? true : "FfNn".IndexOf(v.Length == 1 ? v[0] : ' ') >= 0 ? (object)false : DBNull.Value;
                // A memo (M) field gives the raw text of its block number here, while Jet gives
                // the memo's contents.
                default:
                    return s.TrimEnd(' ', '\0');
            }
        }

        public override void Create(string strTable, List<JetColumn> lstColumns)
        {
            string n = strTable.Trim();
            string p = Path.Combine(strFolder, n.EndsWith(".dbf", StringComparison.OrdinalIgnoreCase) ? n : n + ".dbf");
            if (File.Exists(p) || FindFile(Path.GetFileName(p)) != null) throw new OleDbException("Table '" + n + "' already exists.");
            List<JetColumn> lstFields = new List<JetColumn>();
            foreach (JetColumn c in lstColumns)
            {
                JetColumn f = new JetColumn { Name = FieldName(c.Name).ToUpperInvariant(), Type = c.Type, Size = c.Size, Dec = c.Dec };
                if (lstFields.Exists(x => x.Name == f.Name)) throw new OleDbException("Field '" + f.Name + "' already exists in table '" + n + "'.");
                lstFields.Add(f);
            }
            int intHeader = 32 + 32 * lstFields.Count + 1, intRecord = 1;
            byte[] h = new byte[intHeader + 1];
            for (int i = 0; i < lstFields.Count; i++)
            {
                int o = 32 + 32 * i;
                byte[] b = Encoding.ASCII.GetBytes(lstFields[i].Name);
                Array.Copy(b, 0, h, o, Math.Min(b.Length, 10));
                h[o + 11] = (byte)lstFields[i].Type;
                h[o + 16] = (byte)lstFields[i].Size;
                h[o + 17] = (byte)lstFields[i].Dec;
                intRecord += lstFields[i].Size;
            }
            h[0] = 0x03;                       // dBASE III/IV table, no memo file
            Stamp(h, 0);
            h[8] = (byte)intHeader; h[9] = (byte)(intHeader >> 8);
            h[10] = (byte)intRecord; h[11] = (byte)(intRecord >> 8);
            h[29] = 0x57;                      // language driver: ANSI (Windows-1252)
            h[intHeader - 1] = 0x0D;
            h[intHeader] = 0x1A;
            using (FileStream fs = new FileStream(p, FileMode.CreateNew, FileAccess.Write))
                fs.Write(h, 0, h.Length);
        }

        /// <summary>Date of last update (YY-1900, MM, DD) and the record count.</summary>
        private static void Stamp(byte[] h, int intCount)
        {
            DateTime d = DateTime.Today;
            h[1] = (byte)(d.Year - 1900); h[2] = (byte)d.Month; h[3] = (byte)d.Day;
            h[4] = (byte)intCount; h[5] = (byte)(intCount >> 8); h[6] = (byte)(intCount >> 16); h[7] = (byte)(intCount >> 24);
        }

        public override void Insert(string strTable, List<string> lstColumns, List<object> lstValues)
        {
            string p = FindFile(strTable);
            if (p == null) throw NotFound(strTable);
            using (FileStream fs = new FileStream(p, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
            {
                Table t = ReadHeader(fs);
                int[] map = MapColumns(t.Fields.ConvertAll(x => x.Name), lstColumns, lstValues.Count, FieldName);
                byte[] rec = new byte[t.RecordLength];
                for (int i = 0; i < rec.Length; i++) rec[i] = 0x20;
                for (int k = 0; k < map.Length; k++) Encode(rec, t.Offsets[map[k]], t.Fields[map[k]], lstValues[k]);
                long lngPos = t.HeaderLength + (long)t.Count * t.RecordLength;
                fs.Position = lngPos;
                fs.Write(rec, 0, rec.Length);
                fs.WriteByte(0x1A);
                fs.SetLength(lngPos + rec.Length + 1);
                byte[] h = new byte[8];
                Stamp(h, t.Count + 1);
                fs.Position = 1;
                fs.Write(h, 1, 7);
            }
        }

        /// <summary>Text is cut to the field width; a number too wide for its field fails as in Jet.</summary>
        private static void Encode(byte[] rec, int o, JetColumn c, object v)
        {
            // Memo (M) and other field types fail here, while Jet writes memo text to the table's
            // .dbt file.
            if ("CNFDL".IndexOf(c.Type) < 0) throw new OleDbException("The field type '" + c.Type + "' of '" + c.Name + "' cannot be written by this stand-in.");
            object x = JetValue.Coerce(v, c.Type);
            string s;
            if (x is DBNull) s = c.Type == 'L' ? "?" : "";
            else if (c.Type == 'N' || c.Type == 'F')
            {
                s = ((double)x).ToString("F" + c.Dec, CultureInfo.InvariantCulture);
                if (s.Length > c.Size) throw new OleDbException("Numeric field overflow.");
                s = s.PadLeft(c.Size);
            }
            else if (c.Type == 'D') s = ((DateTime)x).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            else if (c.Type == 'L') s = (bool)x ? "T" : "F";
            else s = (string)x;
            byte[] b = objEncoding.GetBytes(s);
            Array.Copy(b, 0, rec, o, Math.Min(b.Length, c.Size));
        }
    }
}
