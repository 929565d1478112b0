// Part of the SQL Server stand-in (stubs/ServidorSql, not the real server): the rewriting of T-SQL into SQLite's SQL.
using System.Text;
using System.Text.RegularExpressions;

namespace ServidorSql;

/// <summary>
/// Rewrites the T-SQL that the program and the schema send into SQL that SQLite runs.
/// String literals are set aside first, so only the code around them is rewritten.
/// </summary>
static class Traductor
{
    const RegexOptions Opciones = RegexOptions.IgnoreCase | RegexOptions.Singleline;

    static readonly (Regex Patron, string Reemplazo)[] Reglas =
    {
        (new Regex(@"\bwith\s*\(\s*nolock\s*\)", Opciones), ""),
        (new Regex(@"(\[dbo\]|\bdbo)\s*\.\s*", Opciones), ""),
        (new Regex(@"\bisnull\s*\(", Opciones), "ifnull("),
        (new Regex(@"\bconvert\s*\(\s*(\w+)\s*(\(\s*\w+\s*(,\s*\w+\s*)?\))?\s*,", Opciones), "convertir_sql('$1',"),
        (new Regex(@"\bas\s+varbinary\s*\(\s*max\s*\)", Opciones), "AS BLOB"),
        (new Regex(@"\b(int|bigint)\s+identity\s*(\(\s*\d+\s*,\s*\d+\s*\))?(\s+not\s+null)?(\s+primary\s+key)?", Opciones), "INTEGER PRIMARY KEY AUTOINCREMENT"),
        (new Regex(@"\(\s*max\s*\)", Opciones), ""),
        // UPDATE TT SET ... FROM Tabla AS TT WHERE ...  ->  UPDATE Tabla SET ... WHERE ...
        (new Regex(@"^\s*update\s+(\w+)\s+set\s+(.*?)\s+from\s+(\w+)\s+as\s+\1\s+where\s+", Opciones), "UPDATE $3 SET $2 WHERE "),
    };

    static readonly Regex Top = new(@"^(\s*select\s+(distinct\s+)?)top\s*\(?\s*(\d+)\s*\)?", Opciones);
    static readonly Regex Marca = new("\u0001(\\d+)\u0002");

    public static string Traducir(string sql)
    {
        var literales = new List<string>();
        var codigo = new StringBuilder();
        for (int i = 0; i < sql.Length; i++)
        {
            char c = sql[i];
            if (c != '\'')
            {
                codigo.Append(c);
                continue;
            }
            int fin = i + 1;
            while (fin < sql.Length && !(sql[fin] == '\'' && (fin + 1 == sql.Length || sql[fin + 1] != '\'')))
                fin += sql[fin] == '\'' ? 2 : 1;
            // N'...' is a Unicode literal in T-SQL; SQLite has no prefix.
            int n = codigo.Length;
            if (n > 0 && char.ToUpperInvariant(codigo[n - 1]) == 'N' && (n == 1 || !EsIdentificador(codigo[n - 2])))
                codigo.Length = n - 1;
            codigo.Append('\u0001').Append(literales.Count).Append('\u0002');
            literales.Add(sql.Substring(i, Math.Min(fin, sql.Length - 1) - i + 1));
            i = fin;
        }

        string texto = codigo.ToString();
        foreach (var (patron, reemplazo) in Reglas)
            texto = patron.Replace(texto, reemplazo);

        var top = Top.Match(texto);
        if (top.Success)
        {
            texto = texto.Substring(0, top.Index) + top.Groups[1].Value + texto.Substring(top.Index + top.Length);
            texto = texto.TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[3].Value;
        }
        return Marca.Replace(texto, m => literales[int.Parse(m.Groups[1].Value)]);
    }

    static bool EsIdentificador(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == ']';
}
