// Stand-in for SQL Server: reads the T-SQL that the code sends. A batch is a sequence of
// `exec proc arg, @name=arg, …` and `use db` statements (a batch may open with a call without
// exec); anything else (SET …) is skipped.
// Values: 'text' / N'text' ('' inside), numbers, NULL and @variables (RPC parameters).
using System.Globalization;
using System.Text;

namespace SqlServerStandIn;

sealed record UseStatement(string Database);

/// <summary>A procedure call; Name is null for a positional argument.</summary>
sealed record ExecStatement(string Procedure, List<(string Name, object Value)> Args);

static class TsqlParser
{
    enum Kind { Word, Text, Number, Variable, Symbol }

    static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase)
        { "set", "select", "insert", "update", "delete", "declare", "begin", "commit", "rollback", "if", "while", "print", "use" };

    public static List<object> Parse(string sql, IDictionary<string, object> variables)
    {
        var t = Tokens(sql);
        var result = new List<object>();
        int i = 0;
        bool Is(Kind k, string text = null) => i < t.Count && t[i].Kind == k && (text == null || t[i].Text.Equals(text, StringComparison.OrdinalIgnoreCase));
        // Only the last dotted part is kept, so database and schema prefixes are ignored, where
        // SQL Server would resolve them.
        string Name(string word) => word.Split('.')[^1].Trim('[', ']');
        while (i < t.Count)
        {
            if (Is(Kind.Word, "use") && i + 1 < t.Count && t[i + 1].Kind == Kind.Word)
            {
                result.Add(new UseStatement(Name(t[i + 1].Text)));
                i += 2;
            }
            else if (Is(Kind.Word, "exec") || Is(Kind.Word, "execute") || (i == 0 && Is(Kind.Word) && !Keywords.Contains(t[0].Text)))
            {
                // A procedure name that opens the batch is a call without exec.
                if (Is(Kind.Word, "exec") || Is(Kind.Word, "execute")) i++;
                if (!Is(Kind.Word)) throw new FormatException($"Incorrect syntax near '{(i < t.Count ? t[i].Text : "exec")}'.");
                var call = new ExecStatement(Name(t[i++].Text), new());
                bool first = true;
                while (first ? Is(Kind.Text) || Is(Kind.Number) || Is(Kind.Variable) || Is(Kind.Word, "NULL") || Is(Kind.Word, "DEFAULT")
                             : Is(Kind.Symbol, ","))
                {
                    if (!first) i++;
                    first = false;
                    string name = null;
                    if (Is(Kind.Variable) && i + 1 < t.Count && t[i + 1].Text == "=") { name = t[i].Text[1..]; i += 2; }
                    if (i >= t.Count) throw new FormatException("Incorrect syntax near the end of the batch.");
                    var v = t[i++];
                    object value = v.Kind switch
                    {
                        Kind.Text => v.Text,
                        Kind.Number => Number(v.Text),
                        Kind.Variable => variables != null && variables.TryGetValue(v.Text[1..], out var x) ? x
                                         : throw new ArgumentException($"Must declare the scalar variable \"{v.Text}\"."),
                        Kind.Word when v.Text.Equals("NULL", StringComparison.OrdinalIgnoreCase) || v.Text.Equals("DEFAULT", StringComparison.OrdinalIgnoreCase) => DBNull.Value,
                        _ => throw new FormatException($"Incorrect syntax near '{v.Text}'."),
                    };
                    call.Args.Add((name, value));
                    // OUTPUT is accepted and dropped, so no value comes back into the variable as
                    // it would in SQL Server.
                    if (Is(Kind.Word, "output") || Is(Kind.Word, "out")) i++;
                }
                result.Add(call);
            }
            else i++;
        }
        return result;
    }

    static object Number(string s)
    {
        if (s.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) return decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        long n = long.Parse(s, CultureInfo.InvariantCulture);
        return n is >= int.MinValue and <= int.MaxValue ? (int)n : n;
    }

    static List<(Kind Kind, string Text)> Tokens(string s)
    {
        var list = new List<(Kind, string)>();
        static bool WordChar(char c) => char.IsLetterOrDigit(c) || c is '_' or '.' or '#' or '$' or '[' or ']';
        for (int i = 0; i < s.Length;)
        {
            char c = s[i];
            int start = i;
            if (char.IsWhiteSpace(c)) i++;
            else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-') { while (i < s.Length && s[i] != '\n') i++; }
            else if (c == '\'' || (c is 'N' or 'n' && i + 1 < s.Length && s[i + 1] == '\''))
            {
                i = s.IndexOf('\'', i) + 1;
                var text = new StringBuilder();
                while (true)
                {
                    int end = s.IndexOf('\'', i);
                    if (end < 0) throw new FormatException("Unclosed quotation mark after the character string.");
                    text.Append(s, i, end - i);
                    i = end + 1;
                    if (i < s.Length && s[i] == '\'') { text.Append('\''); i++; } else break;
                }
                list.Add((Kind.Text, text.ToString()));
            }
            else if (char.IsDigit(c) || (c is '-' or '.' && i + 1 < s.Length && (char.IsDigit(s[i + 1]) || s[i + 1] == '.')))
            {
                i++;
                while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.' || ((s[i] is 'e' or 'E') && i + 1 < s.Length && (char.IsDigit(s[i + 1]) || s[i + 1] == '-')) || (s[i] == '-' && s[i - 1] is 'e' or 'E'))) i++;
                list.Add((Kind.Number, s[start..i]));
            }
            else if (c == '@' || WordChar(c))
            {
                if (c == '[') { int end = s.IndexOf(']', i); i = end < 0 ? s.Length : end + 1; } else i++;
                while (i < s.Length && WordChar(s[i]))
                    if (s[i] == '[') { int end = s.IndexOf(']', i); i = end < 0 ? s.Length : end + 1; } else i++;
                list.Add((c == '@' ? Kind.Variable : Kind.Word, s[start..i]));
            }
            else { list.Add((Kind.Symbol, c.ToString())); i++; }
        }
        return list;
    }
}
