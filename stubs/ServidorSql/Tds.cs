// Part of the SQL Server stand-in (stubs/ServidorSql, not the real server): the TDS tokens it writes and the RPC parameters it reads.
using System.Buffers.Binary;
using System.Globalization;
using System.Text;

namespace ServidorSql;

/// <summary>Builds the tokens of a TDS reply (little-endian unless named BE).</summary>
sealed class Salida
{
    readonly MemoryStream m = new();

    public byte[] ToArray() => m.ToArray();
    public void Byte(byte b) => m.WriteByte(b);
    public void Bytes(byte[] b) => m.Write(b);
    public void UInt16(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)v); m.Write(b); }
    public void UInt16BE(int v) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16BigEndian(b, (ushort)v); m.Write(b); }
    public void Int32(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); m.Write(b); }
    public void Int64(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); m.Write(b); }

    public static byte[] BVarChar(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
    public static byte[] BVarByte(byte[] b) => new[] { (byte)b.Length }.Concat(b).ToArray();

    public void Token(byte tipo, Salida cuerpo)
    {
        byte[] b = cuerpo.ToArray();
        Byte(tipo);
        UInt16(b.Length);
        Bytes(b);
    }

    public void EnvChange(byte tipo, byte[] nuevo, byte[] anterior)
    {
        var cuerpo = new Salida();
        cuerpo.Byte(tipo);
        cuerpo.Bytes(nuevo);
        cuerpo.Bytes(anterior);
        Token(0xE3, cuerpo);
    }

    public void Done(byte token, int estado, int comando, long filas)
    {
        Byte(token);
        UInt16(estado);
        UInt16(comando);
        Int64(filas);
    }

    public void Error(string mensaje)
    {
        var cuerpo = new Salida();
        cuerpo.Int32(50000);
        cuerpo.Byte(1);
        cuerpo.Byte(16);
        cuerpo.UInt16(mensaje.Length);
        cuerpo.Bytes(Encoding.Unicode.GetBytes(mensaje));
        cuerpo.Bytes(BVarChar("ServidorSql"));
        cuerpo.Bytes(BVarChar(""));
        cuerpo.Int32(1);
        Token(0xAA, cuerpo);
    }

    /// <summary>COLMETADATA and one ROW per row; long text and binary go as PLP (MAX) values.</summary>
    public void Tabla(Resultado r)
    {
        // Whether a column is sent as a MAX type depends on the data: it is when some value in it
        // exceeds 8000 bytes. SQL Server decides this from the column's declared type, so here the
        // same query can change column type from one result to the next.
        var largos = r.Columnas.Select((c, i) => r.Filas.Select(f => f[i]).Where(v => v != null)
            .Select(v => c.Tipo == Tipo.Binario ? ABytes(v).Length : Encoding.Unicode.GetByteCount(ATexto(v))).DefaultIfEmpty(0).Max() > 8000).ToArray();
        Byte(0x81);
        UInt16(r.Columnas.Count);
        for (int i = 0; i < r.Columnas.Count; i++)
        {
            var c = r.Columnas[i];
            // Every column is sent with user type 0 and flags 1 (nullable), whatever the schema
            // declares, whereas SQL Server reports each column's real nullability.
            Int32(0);
            UInt16(1);
            switch (c.Tipo)
            {
                case Tipo.Int: Byte(0x26); Byte(4); break;
                case Tipo.BigInt: Byte(0x26); Byte(8); break;
                case Tipo.Decimal: Byte(0x6A); Byte(17); Byte(c.Precision); Byte(c.Escala); break;
                case Tipo.Bit: Byte(0x68); Byte(1); break;
                case Tipo.Float: Byte(0x6D); Byte(8); break;
                case Tipo.FechaHora: Byte(0x6F); Byte(8); break;
                case Tipo.Texto: Byte(0xE7); UInt16(largos[i] ? 0xFFFF : 8000); Bytes(Sesion.Intercalacion); break;
                default: Byte(0xA5); UInt16(largos[i] ? 0xFFFF : 8000); break;
            }
            Bytes(BVarChar(c.Nombre));
        }
        foreach (object[] fila in r.Filas)
        {
            Byte(0xD1);
            for (int i = 0; i < r.Columnas.Count; i++)
                Valor(r.Columnas[i], fila[i], largos[i]);
        }
    }

    void Valor(Columna c, object v, bool plp)
    {
        if (v == null)
        {
            if (c.Tipo is Tipo.Texto or Tipo.Binario)
            {
                if (plp) Int64(-1);
                else UInt16(0xFFFF);
            }
            else
                Byte(0);
            return;
        }
        switch (c.Tipo)
        {
            case Tipo.Int: Byte(4); Int32(checked((int)AEntero(v))); break;
            case Tipo.BigInt: Byte(8); Int64(AEntero(v)); break;
            case Tipo.Bit: Byte(1); Byte(Motor.ABit(v) ? (byte)1 : (byte)0); break;
            case Tipo.Float: Byte(8); Int64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v, CultureInfo.InvariantCulture))); break;
            case Tipo.Decimal:
                decimal valor = Math.Round(ADecimal(v), c.Escala, MidpointRounding.AwayFromZero);
                decimal escalado = Math.Abs(valor);
                for (int i = 0; i < c.Escala; i++)
                    escalado *= 10;
                int[] bits = decimal.GetBits(decimal.Truncate(escalado));
                Byte(17);
                Byte(valor < 0 ? (byte)0 : (byte)1);
                Int32(bits[0]);
                Int32(bits[1]);
                Int32(bits[2]);
                Int32(0);
                break;
            case Tipo.FechaHora:
                double dias = v is string s ? (double)Motor.FechaSql(s) : Convert.ToDouble(v);
                int entero = (int)Math.Floor(dias);
                long tics = (long)Math.Round((dias - entero) * 25920000);
                if (tics >= 25920000) { entero++; tics = 0; }
                Byte(8);
                Int32(entero);
                Int32((int)tics);
                break;
            default:
                byte[] b = c.Tipo == Tipo.Texto ? Encoding.Unicode.GetBytes(ATexto(v)) : ABytes(v);
                if (!plp)
                {
                    UInt16(b.Length);
                    Bytes(b);
                    break;
                }
                Int64(b.Length);
                if (b.Length > 0)
                {
                    Int32(b.Length);
                    Bytes(b);
                }
                Int32(0);
                break;
        }
    }

    static long AEntero(object v) => v is long n ? n : (long)Math.Round(Convert.ToDouble(v, CultureInfo.InvariantCulture));
    static decimal ADecimal(object v) => v is string s ? decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture) : Convert.ToDecimal(v);
    static string ATexto(object v) => v is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(v, CultureInfo.InvariantCulture);
    static byte[] ABytes(object v) => v as byte[] ?? Encoding.UTF8.GetBytes(ATexto(v));
}

/// <summary>Reads the fields of a request: RPC parameters with their TYPE_INFO and values.</summary>
sealed class Lector
{
    readonly byte[] d;
    int p;

    public Lector(byte[] datos, int inicio)
    {
        d = datos;
        p = inicio;
    }

    public bool Fin => p >= d.Length;
    public byte Byte() => d[p++];
    public int UInt16() { p += 2; return BitConverter.ToUInt16(d, p - 2); }
    public int Int32() { p += 4; return BitConverter.ToInt32(d, p - 4); }
    public byte[] Bytes(int n) { p += n; return d.AsSpan(p - n, n).ToArray(); }
    public string Unicode(int caracteres) => Encoding.Unicode.GetString(Bytes(caracteres * 2));

    public object Valor()
    {
        byte tipo = Byte();
        switch (tipo)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6A: case 0x6C:
            {
                Byte();
                byte escala = 0;
                if (tipo is 0x6A or 0x6C)
                {
                    Byte();
                    escala = Byte();
                }
                int n = Byte();
                if (n == 0)
                    return null;
                byte[] b = Bytes(n);
                switch (tipo)
                {
                    case 0x26: return n switch { 1 => (long)b[0], 2 => (long)BitConverter.ToInt16(b), 4 => (long)BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
                    case 0x68: return b[0] != 0;
                    case 0x6D: return n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                    case 0x6F:
                        return n == 4
                            ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                            : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(BitConverter.ToUInt32(b, 4) * 10 / 3.0);
                    default:
                        var magnitud = new byte[16];
                        Array.Copy(b, 1, magnitud, 0, n - 1);
                        return new decimal(BitConverter.ToInt32(magnitud, 0), BitConverter.ToInt32(magnitud, 4), BitConverter.ToInt32(magnitud, 8), b[0] == 0, escala);
                }
            }
            case 0x28: case 0x2A:
            {
                byte escala = tipo == 0x2A ? Byte() : (byte)0;
                int n = Byte();
                if (n == 0)
                    return null;
                byte[] b = Bytes(n);
                var fecha = new DateTime(1, 1, 1).AddDays(b[n - 3] | b[n - 2] << 8 | b[n - 1] << 16);
                long tiempo = 0;
                for (int i = n - 4; i >= 0; i--)
                    tiempo = tiempo << 8 | b[i];
                return fecha.AddTicks(tiempo * (long)Math.Pow(10, 7 - escala));
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
            {
                int maximo = UInt16();
                if (tipo is 0xE7 or 0xEF or 0xA7 or 0xAF)
                    Bytes(5);
                byte[] b = maximo == 0xFFFF ? Plp() : Corto();
                if (b == null)
                    return null;
                return tipo is 0xE7 or 0xEF ? Encoding.Unicode.GetString(b) : tipo is 0xA7 or 0xAF ? Encoding.Latin1.GetString(b) : b;
            }
            case 0x63: case 0x23: case 0x22:
            {
                Int32();
                if (tipo != 0x22)
                    Bytes(5);
                int n = Int32();
                if (n == -1)
                    return null;
                byte[] b = Bytes(n);
                return tipo == 0x63 ? Encoding.Unicode.GetString(b) : tipo == 0x23 ? Encoding.Latin1.GetString(b) : b;
            }
            default:
                // Parameter types missing from the cases above, such as uniqueidentifier or
                // datetimeoffset, are refused here, though SQL Server accepts them.
                throw new ErrorSql($"Unsupported parameter type 0x{tipo:X2}.");
        }
    }

    byte[] Corto()
    {
        int n = UInt16();
        return n == 0xFFFF ? null : Bytes(n);
    }

    byte[] Plp()
    {
        long total = BitConverter.ToInt64(Bytes(8));
        if (total == -1)
            return null;
        var datos = new MemoryStream();
        for (int n = Int32(); n != 0; n = Int32())
            datos.Write(Bytes(n));
        return datos.ToArray();
    }
}
