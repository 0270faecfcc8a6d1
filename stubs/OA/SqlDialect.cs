// Stand-in for the maker's private OA library: turns the SQL Server idioms the given SQL uses
// into MariaDB, in this one place.
using System.Text.RegularExpressions;

namespace OA.DB
{
    internal static class SqlDialect
    {
        const RegexOptions I = RegexOptions.IgnoreCase;

        public static string Adapt(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            // outside string literals only; inside them a backslash is plain text, as in SQL Server
            string s = Regex.Replace(sql, @"'(?:[^']|'')*'|[^']+", m => m.Value[0] == '\'' ? Date(m.Value).Replace("\\", "\\\\") : Code(m.Value));
            s = Regex.Replace(s, @"\bCONVERT\s*\(\s*DATETIME\s*,\s*('(?:[^']|'')*')\s*\)", "CAST($1 AS DATETIME)", I);
            s = Regex.Replace(s, @"\bCONVERT\s*\(\s*varchar\s*\(\s*(?:\d+|max)\s*\)\s*,\s*('(?:[^']|'')*')\s*,\s*101\s*\)", "$1", I);
            s = Regex.Replace(s, @"\bCONVERT\s*\(\s*varchar\s*\(\s*\d+\s*\)\s*,\s*([\w.`]+)\s*,\s*101\s*\)", "DATE($1)", I);
            s = Regex.Replace(s, @"^\s*exec\s+(\w+)\s+(.*)$", "CALL $1($2)", I | RegexOptions.Singleline);
            Match top = Regex.Match(s, @"^\s*SELECT\s+TOP\s+(\d+)\s+", I);
            if (top.Success)
                s = "SELECT " + s.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            Match ifx = Regex.Match(s, @"^\s*IF\s+(NOT\s+)?EXISTS\s*", I);
            if (ifx.Success)
            {
                int end = Balanced(s, ifx.Length);
                string cond = (ifx.Groups[1].Success ? "NOT " : "") + "EXISTS " + s.Substring(ifx.Length, end - ifx.Length);
                string rest = s.Substring(end).Trim();
                Match sel = Regex.Match(rest, @"^SELECT\s+(\S+)\s+ELSE\s+SELECT\s+(\S+)\s*;?$", I);
                if (sel.Success)
                    return "SELECT CASE WHEN " + cond + " THEN " + sel.Groups[1].Value + " ELSE " + sel.Groups[2].Value + " END";
                return "BEGIN NOT ATOMIC IF " + cond + " THEN " + rest.TrimEnd(';') + "; END IF; END";
            }
            return s;
        }

        static string Code(string s)
        {
            s = Regex.Replace(s, @"\[([^\[\]]+)\]", "`$1`");
            s = Regex.Replace(s, @"\.`?dbo`?\.", ".", I);
            s = Regex.Replace(s, @"\s*with\s*\(\s*nolock\s*\)|\s*\(\s*nolock\s*\)", "", I);
            s = Regex.Replace(s, @"\bDATEDIFF\s*\(\s*SECOND\s*,", "TIMESTAMPDIFF(SECOND,", I);
            return Regex.Replace(s, @"\bGETDATE\s*\(\s*\)", "NOW()", I);
        }

        // A date written as text in the US form ('12/14/2026 9:05:00 PM'), which SQL Server converts
        // implicitly, becomes ISO text that MariaDB converts.
        static string Date(string literal)
        {
            Match m = Regex.Match(literal, @"^'(\d{1,2})/(\d{1,2})/(\d{4})(?: (\d{1,2}):(\d{2})(?::(\d{2}))?(?: ?([AaPp])[Mm])?)?'$");
            if (!m.Success) return literal;
            int h = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : 0;
            if (m.Groups[7].Success) h = h % 12 + (char.ToUpper(m.Groups[7].Value[0]) == 'P' ? 12 : 0);
            return string.Format("'{0}-{1:00}-{2:00} {3:00}:{4}:{5}'", m.Groups[3].Value, int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), h,
                m.Groups[5].Success ? m.Groups[5].Value : "00", m.Groups[6].Success ? m.Groups[6].Value : "00");
        }

        static int Balanced(string s, int start)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = start; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\'') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')' && --depth == 0) return i + 1;
            }
            return s.Length;
        }
    }
}
