// Part of the SQL Server stand-in (stubs/ServidorSql, not the real server): the SQLite database that runs what the sessions send.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace ServidorSql;

enum Tipo { Int, BigInt, Decimal, Bit, Float, FechaHora, Texto, Binario }

sealed class Columna
{
    public string Nombre;
    public Tipo Tipo;
    public byte Precision = 18, Escala;
}

sealed class Resultado
{
    public List<Columna> Columnas;
    public List<object[]> Filas = new();
    public long Afectadas;
}

sealed class ErrorSql : Exception
{
    public ErrorSql(string mensaje) : base(mensaje) { }
}

/// <summary>
/// The database: one SQLite connection in memory, shared by every session. Dates are kept as SQL Server
/// keeps them, days since 1900-01-01 (so datetime + datetime adds as it does there); text written into
/// datetime and bit columns is converted by triggers, read the way SQL Server with us_english (mdy) reads it.
/// Only one session at a time owns the open transaction; the others read what it has written.
/// </summary>
sealed class Motor
{
    static readonly DateTime Base = new(1900, 1, 1);
    static readonly string[] FormatosMdy =
    {
        "M/d/yyyy", "M/d/yyyy H:mm", "M/d/yyyy H:mm:ss", "M/d/yyyy H:mm:ss.FFF", "M/d/yyyy h:mm tt", "M/d/yyyy h:mm:ss tt",
        "M-d-yyyy", "M-d-yyyy H:mm:ss", "yyyy-M-d", "yyyy-M-d H:mm", "yyyy-M-d H:mm:ss", "yyyy-M-d H:mm:ss.FFFFFFF",
        "yyyy-M-dTH:mm:ss", "yyyy-M-dTH:mm:ss.FFFFFFF", "yyyyMMdd", "yyyyMMdd H:mm", "yyyyMMdd H:mm:ss", "H:mm", "H:mm:ss", "h:mm tt",
    };
    static readonly string[] FormatosDmy = { "d/M/yyyy", "d/M/yyyy H:mm", "d/M/yyyy H:mm:ss", "d/M/yyyy H:mm:ss.FFF", "d-M-yyyy" };
    static readonly Regex FechaIso = new(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}(\.\d+)?$");

    readonly SqliteConnection conexion;
    readonly sqlite3 db;
    object duenio;

    public Motor()
    {
        conexion = new SqliteConnection("Data Source=:memory:");
        conexion.Open();
        db = conexion.Handle;
        conexion.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
        conexion.CreateFunction("fecha_sql", (object valor) => FechaSql(valor));
        conexion.CreateFunction("bit_sql", (object valor) => valor == null ? null : (object)(ABit(valor) ? 1L : 0L));
        conexion.CreateFunction("convertir_sql", (object[] a) => Convertir((string)a[0], a[1], a.Length > 2 ? Convert.ToInt32(a[2]) : 0));
    }

    /// <summary>Runs a T-SQL script (batches separated by GO lines), then adds the date and bit triggers.</summary>
    public void EjecutarScript(string script)
    {
        foreach (string lote in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            if (!string.IsNullOrWhiteSpace(lote))
                Ejecutar(lote, null);

        var tablas = Ejecutar("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'", null)[0].Filas;
        foreach (var tabla in tablas.Select(f => (string)f[0]))
        {
            var columnas = Ejecutar($"SELECT name, lower(type) FROM pragma_table_info('{tabla}')", null)[0].Filas
                .Select(f => (Nombre: (string)f[0], Tipo: (string)f[1]))
                .Where(c => c.Tipo is "datetime" or "date" or "smalldatetime" or "bit").ToList();
            if (columnas.Count == 0)
                continue;
            string asignaciones = string.Join(", ", columnas.Select(c => $"[{c.Nombre}] = {(c.Tipo == "bit" ? "bit_sql" : "fecha_sql")}([{c.Nombre}])"));
            string cuerpo = $"BEGIN UPDATE [{tabla}] SET {asignaciones} WHERE rowid = NEW.rowid; END";
            Ejecutar($"CREATE TRIGGER IF NOT EXISTS [{tabla}_ins] AFTER INSERT ON [{tabla}] {cuerpo}", null);
            Ejecutar($"CREATE TRIGGER IF NOT EXISTS [{tabla}_upd] AFTER UPDATE OF {string.Join(", ", columnas.Select(c => $"[{c.Nombre}]"))} ON [{tabla}] {cuerpo}", null);
        }
    }

    /// <summary>Runs each statement of the text with the given parameters and returns what each gave.</summary>
    public List<Resultado> Ejecutar(string sql, IDictionary<string, object> parametros)
    {
        var resultados = new List<Resultado>();
        string resto = Traductor.Traducir(sql);
        while (!string.IsNullOrWhiteSpace(resto))
        {
            if (raw.sqlite3_prepare_v2(db, resto, out sqlite3_stmt sentencia, out string cola) != raw.SQLITE_OK)
                throw new ErrorSql(raw.sqlite3_errmsg(db).utf8_to_string());
            resto = cola;
            if (sentencia == null || sentencia.IsInvalid)
                continue;
            try
            {
                resultados.Add(Paso(sentencia, parametros));
            }
            finally
            {
                raw.sqlite3_finalize(sentencia);
            }
        }
        return resultados;
    }

    Resultado Paso(sqlite3_stmt sentencia, IDictionary<string, object> parametros)
    {
        for (int i = 1; i <= raw.sqlite3_bind_parameter_count(sentencia); i++)
        {
            string nombre = raw.sqlite3_bind_parameter_name(sentencia, i).utf8_to_string();
            if (parametros == null || nombre == null || !parametros.TryGetValue(nombre, out object valor))
                throw new ErrorSql($"Must declare the scalar variable \"{nombre}\".");
            Vincular(sentencia, i, valor);
        }
        int n = raw.sqlite3_column_count(sentencia);
        var resultado = new Resultado();
        int rc;
        while ((rc = raw.sqlite3_step(sentencia)) == raw.SQLITE_ROW)
        {
            var fila = new object[n];
            for (int i = 0; i < n; i++)
                fila[i] = raw.sqlite3_column_type(sentencia, i) switch
                {
                    raw.SQLITE_INTEGER => raw.sqlite3_column_int64(sentencia, i),
                    raw.SQLITE_FLOAT => raw.sqlite3_column_double(sentencia, i),
                    raw.SQLITE_TEXT => raw.sqlite3_column_text(sentencia, i).utf8_to_string(),
                    raw.SQLITE_BLOB => raw.sqlite3_column_blob(sentencia, i).ToArray(),
                    _ => null,
                };
            resultado.Filas.Add(fila);
        }
        if (rc != raw.SQLITE_DONE)
            throw new ErrorSql(raw.sqlite3_errmsg(db).utf8_to_string());
        if (n > 0)
        {
            resultado.Columnas = Enumerable.Range(0, n).Select(i => Tipar(raw.sqlite3_column_name(sentencia, i).utf8_to_string(),
                raw.sqlite3_column_decltype(sentencia, i).utf8_to_string(), resultado.Filas, i)).ToList();
            resultado.Afectadas = resultado.Filas.Count;
        }
        else if (raw.sqlite3_stmt_readonly(sentencia) == 0)
            resultado.Afectadas = raw.sqlite3_changes(db);
        return resultado;
    }

    static void Vincular(sqlite3_stmt sentencia, int i, object valor)
    {
        switch (valor)
        {
            case null: raw.sqlite3_bind_null(sentencia, i); break;
            case string s: raw.sqlite3_bind_text(sentencia, i, s); break;
            case byte[] b: raw.sqlite3_bind_blob(sentencia, i, b); break;
            case double d: raw.sqlite3_bind_double(sentencia, i, d); break;
            // Decimal parameters are bound as double here, so exact decimal values can pick up
            // binary rounding, unlike SQL Server, which keeps decimal exact.
            case decimal m: raw.sqlite3_bind_double(sentencia, i, (double)m); break;
            case DateTime f: raw.sqlite3_bind_double(sentencia, i, Dias(f)); break;
            case bool b: raw.sqlite3_bind_int64(sentencia, i, b ? 1 : 0); break;
            default: raw.sqlite3_bind_int64(sentencia, i, Convert.ToInt64(valor)); break;
        }
    }

    /// <summary>A column's type: its declared type when it has one, else the type of its values.</summary>
    static Columna Tipar(string nombre, string declarado, List<object[]> filas, int i)
    {
        var columna = new Columna { Nombre = nombre };
        var tipo = Regex.Match((declarado ?? "").ToLowerInvariant(), @"^\s*(\w+)\s*(\(\s*(\d+)\s*(,\s*(\d+)\s*)?\))?");
        switch (tipo.Groups[1].Value)
        {
            case "int": case "integer": case "smallint": case "tinyint": columna.Tipo = Tipo.Int; break;
            case "bigint": columna.Tipo = Tipo.BigInt; break;
            case "bit": columna.Tipo = Tipo.Bit; break;
            case "float": case "real": columna.Tipo = Tipo.Float; break;
            case "datetime": case "date": case "smalldatetime": case "datetime2": columna.Tipo = Tipo.FechaHora; break;
            case "varbinary": case "binary": case "image": case "blob": columna.Tipo = Tipo.Binario; break;
            case "decimal": case "numeric":
                columna.Tipo = Tipo.Decimal;
                if (tipo.Groups[3].Success) columna.Precision = byte.Parse(tipo.Groups[3].Value);
                if (tipo.Groups[5].Success) columna.Escala = byte.Parse(tipo.Groups[5].Value);
                break;
            case "":
                var valores = filas.Select(f => f[i]).Where(v => v != null).ToList();
                columna.Tipo = valores.Count == 0 ? Tipo.Texto
                    : valores.All(v => v is long) ? (valores.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? Tipo.Int : Tipo.BigInt)
                    : valores.All(v => v is long or double) ? Tipo.Float
                    : valores.All(v => v is string s && FechaIso.IsMatch(s)) ? Tipo.FechaHora
                    : valores.All(v => v is byte[]) ? Tipo.Binario
                    : Tipo.Texto;
                break;
            default: columna.Tipo = Tipo.Texto; break;
        }
        return columna;
    }

    /// <summary>Begins the session's transaction, waiting while another session holds one.</summary>
    public void Comenzar(object sesion)
    {
        // Gives up after 30 seconds with SQL Server's lock-timeout message, whereas SQL Server's
        // default LOCK_TIMEOUT of -1 waits without limit.
        var limite = DateTime.UtcNow.AddSeconds(30);
        while (duenio != null && duenio != sesion)
        {
            var resta = limite - DateTime.UtcNow;
            if (resta <= TimeSpan.Zero)
                throw new ErrorSql("Lock request time out period exceeded.");
            Monitor.Wait(Programa.Bloqueo, resta);
        }
        if (duenio == null)
        {
            Ejecutar("BEGIN", null);
            duenio = sesion;
        }
    }

    /// <summary>Commits or rolls back the session's transaction, if it holds the open one.</summary>
    public void Terminar(object sesion, bool confirmar)
    {
        if (duenio != sesion)
            return;
        duenio = null;
        Monitor.PulseAll(Programa.Bloqueo);
        if (raw.sqlite3_get_autocommit(db) == 0)
            Ejecutar(confirmar ? "COMMIT" : "ROLLBACK", null);
    }

    public static double Dias(DateTime fecha) => (fecha - Base).TotalDays;

    /// <summary>
    /// Rounds to the millisecond, while SQL Server's datetime rounds to steps of .000, .003 and
    /// .007 seconds.
    /// </summary>
    public static DateTime Fecha(double dias) => Base.AddMilliseconds(Math.Round(dias * 86400000));

    public static object FechaSql(object valor)
    {
        switch (valor)
        {
            case null: return null;
            // An integer from 19000101 to 99991231 is read here as a yyyyMMdd date, whereas SQL
            // Server converts an integer to datetime as a number of days from 1900-01-01.
            case long n when n >= 19000101 && n <= 99991231:
                return Dias(DateTime.ParseExact(n.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture));
            case long or double: return Convert.ToDouble(valor);
            default: return LeerFecha(valor.ToString(), FormatosMdy) ?? throw new ErrorSql("Conversion failed when converting date and/or time from character string.");
        }
    }

    public static double? LeerFecha(string texto, string[] formatos)
    {
        if (!DateTime.TryParseExact(texto.Trim(), formatos, CultureInfo.InvariantCulture,
                DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out DateTime fecha))
            return null;
        return Dias(fecha.Year == 1 ? Base + fecha.TimeOfDay : fecha);
    }

    /// <summary>CONVERT(type, value[, style]); style 103 reads dates as dd/mm/yyyy.</summary>
    static object Convertir(string tipo, object valor, int estilo)
    {
        if (valor == null)
            return null;
        switch (tipo.ToLowerInvariant())
        {
            case "datetime": case "date": case "smalldatetime":
                return valor is string s && estilo == 103 ? LeerFecha(s, FormatosDmy.Concat(FormatosMdy).ToArray()) ?? FechaSql(s) : FechaSql(valor);
            // Converts through double and Convert.ToInt64, which round to nearest (2.7 gives 3,
            // 2.5 gives 2), whereas SQL Server's CONVERT to int truncates a numeric, so 2.7 gives
            // 2.
            case "int": case "bigint": return Convert.ToInt64(Convert.ToDouble(valor, CultureInfo.InvariantCulture));
            case "decimal": case "numeric": case "float": return Convert.ToDouble(valor, CultureInfo.InvariantCulture);
            default: return Convert.ToString(valor, CultureInfo.InvariantCulture);
        }
    }

    public static bool ABit(object valor) => valor switch
    {
        string s when bool.TryParse(s.Trim(), out bool b) => b,
        string s => Convert.ToDouble(s, CultureInfo.InvariantCulture) != 0,
        _ => Convert.ToDouble(valor) != 0,
    };
}
