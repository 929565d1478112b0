/*
 * Stand-in for SQL Server (not the real server), for the back end's runs and tests. It listens on
 * 127.0.0.1 (port 1433 unless an argument gives another), runs the T-SQL script files it is given
 * (the schema, then any data scripts) on a fresh SQLite database in memory, and serves TDS 7.4 clients:
 * PRELOGIN without encryption, LOGIN7, SQL batches, sp_executesql RPCs and transaction requests, each
 * answered from the statements it runs on SQLite (see Traductor and Motor).
 * Usage: ServidorSql [port] schema.sql [data.sql ...]
 */
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ServidorSql;

static class Programa
{
    /// <summary>Requests from all sessions run one at a time under this lock.</summary>
    internal static readonly object Bloqueo = new();

    static void Main(string[] args)
    {
        int puerto = 1433;
        var motor = new Motor();
        foreach (string argumento in args)
            if (int.TryParse(argumento, out int numero))
                puerto = numero;
            else
                motor.EjecutarScript(File.ReadAllText(argumento));
        var oyente = new TcpListener(IPAddress.Loopback, puerto);
        oyente.Start();
        Console.WriteLine($"ServidorSql escuchando en 127.0.0.1:{puerto}");
        for (int spid = 51; ; spid++)
        {
            var sesion = new Sesion(oyente.AcceptTcpClient(), motor, spid);
            new Thread(sesion.Atender) { IsBackground = true }.Start();
        }
    }
}

/// <summary>One client connection: reads TDS messages and answers them.</summary>
sealed class Sesion
{
    const byte Eom = 0x01, ReiniciarConexion = 0x08;
    const int DoneMas = 0x01, DoneError = 0x02, DoneCuenta = 0x10, DoneAtencion = 0x20;
    internal static readonly byte[] Intercalacion = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static long ultimaTransaccion;

    readonly TcpClient cliente;
    readonly NetworkStream red;
    readonly Motor motor;
    readonly int spid;
    int tamPaquete = 4096;
    long transaccion;

    public Sesion(TcpClient cliente, Motor motor, int spid)
    {
        this.cliente = cliente;
        this.motor = motor;
        this.spid = spid;
        red = cliente.GetStream();
    }

    public void Atender()
    {
        try
        {
            while (LeerMensaje(out byte tipo, out byte estado, out byte[] datos))
                lock (Programa.Bloqueo)
                {
                    // A pooled connection comes back with this bit: what it left open is rolled back.
                    if ((estado & ReiniciarConexion) != 0)
                        motor.Terminar(this, false);
                    var salida = new Salida();
                    switch (tipo)
                    {
                        case 0x12: PreLogin(salida); break;
                        case 0x10: Login(datos, salida); break;
                        case 0x01: Lote(datos, salida); break;
                        case 0x03: Rpc(datos, salida); break;
                        case 0x0E: Transaccion(datos, salida); break;
                        // The attention reply is only an acknowledging DONE: requests run one at a
                        // time, so nothing is cancelled, whereas SQL Server stops the batch in
                        // progress.
                        case 0x06: salida.Done(0xFD, DoneAtencion, 0, 0); break;
                        default:
                            salida.Error($"Unsupported TDS message type {tipo}.");
                            salida.Done(0xFD, DoneError, 0, 0);
                            break;
                    }
                    Enviar(salida.ToArray());
                }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException)
        {
        }
        finally
        {
            lock (Programa.Bloqueo)
                motor.Terminar(this, false);
            cliente.Close();
        }
    }

    bool LeerMensaje(out byte tipo, out byte estado, out byte[] datos)
    {
        var cuerpo = new MemoryStream();
        var cabecera = new byte[8];
        tipo = estado = 0;
        datos = null;
        for (bool primero = true; ; primero = false)
        {
            if (red.ReadAtLeast(cabecera, 8, false) < 8)
                return false;
            if (primero)
            {
                tipo = cabecera[0];
                estado = cabecera[1];
            }
            var parte = new byte[BinaryPrimitives.ReadUInt16BigEndian(cabecera.AsSpan(2)) - 8];
            if (red.ReadAtLeast(parte, parte.Length, false) < parte.Length)
                return false;
            cuerpo.Write(parte);
            if ((cabecera[1] & Eom) != 0)
                break;
        }
        datos = cuerpo.ToArray();
        return true;
    }

    void Enviar(byte[] datos)
    {
        int enviado = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(tamPaquete - 8, datos.Length - enviado);
            var paquete = new byte[n + 8];
            paquete[0] = 0x04;
            paquete[1] = enviado + n == datos.Length ? Eom : (byte)0;
            BinaryPrimitives.WriteUInt16BigEndian(paquete.AsSpan(2), (ushort)(n + 8));
            BinaryPrimitives.WriteUInt16BigEndian(paquete.AsSpan(4), (ushort)spid);
            paquete[6] = id++;
            Array.Copy(datos, enviado, paquete, 8, n);
            red.Write(paquete);
            enviado += n;
        } while (enviado < datos.Length);
    }

    static void PreLogin(Salida s)
    {
        // VERSION, ENCRYPTION (2: not supported), INSTOPT, THREADID, MARS (off), then the terminator.
        byte[][] valores = { new byte[] { 11, 0, 0x0C, 0x38, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        int desplazamiento = valores.Length * 5 + 1;
        for (int i = 0; i < valores.Length; i++)
        {
            s.Byte((byte)i);
            s.UInt16BE(desplazamiento);
            s.UInt16BE(valores[i].Length);
            desplazamiento += valores[i].Length;
        }
        s.Byte(0xFF);
        foreach (byte[] valor in valores)
            s.Bytes(valor);
    }

    /// <summary>
    /// Any login is accepted because the user name and password are never read, unlike SQL Server,
    /// which checks them; the requested database is taken as given, with no check that it exists.
    /// </summary>
    void Login(byte[] d, Salida s)
    {
        int pedido = BitConverter.ToInt32(d, 8);
        tamPaquete = pedido <= 0 ? 4096 : Math.Clamp(pedido, 512, 32767);
        string baseDatos = Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70) * 2);
        s.EnvChange(1, Salida.BVarChar(baseDatos == "" ? "Beldebex" : baseDatos), Salida.BVarChar("master"));
        s.EnvChange(7, Salida.BVarByte(Intercalacion), Salida.BVarByte(Array.Empty<byte>()));
        var ack = new Salida();
        ack.Byte(1);
        ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ack.Bytes(Salida.BVarChar("Microsoft SQL Server"));
        ack.Bytes(new byte[] { 11, 0, 0x0C, 0x38 });
        s.Token(0xAD, ack);
        s.EnvChange(4, Salida.BVarChar(tamPaquete.ToString(CultureInfo.InvariantCulture)), Salida.BVarChar("4096"));
        s.Done(0xFD, 0, 0, 0);
    }

    void Lote(byte[] d, Salida s)
    {
        int cabeceras = BitConverter.ToInt32(d, 0);
        Responder(s, Encoding.Unicode.GetString(d, cabeceras, d.Length - cabeceras), null, false);
    }

    void Rpc(byte[] d, Salida s)
    {
        var lector = new Lector(d, BitConverter.ToInt32(d, 0));
        int largo = lector.UInt16();
        string procedimiento = largo == 0xFFFF ? (lector.UInt16() == 10 ? "sp_executesql" : "") : lector.Unicode(largo);
        lector.UInt16();
        var valores = new List<(string Nombre, object Valor)>();
        try
        {
            while (!lector.Fin)
            {
                string nombre = lector.Unicode(lector.Byte());
                // The parameter status byte is skipped, so output parameters never send a value
                // back, unlike SQL Server, which returns them after the call.
                lector.Byte();
                valores.Add((nombre, lector.Valor()));
            }
            // Only sp_executesql runs here, by name or by procedure id 10, whereas SQL Server runs
            // any stored procedure.
            if (!procedimiento.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || valores.Count == 0)
                throw new ErrorSql($"Could not find stored procedure '{procedimiento}'.");
        }
        catch (ErrorSql e)
        {
            s.Error(e.Message);
            s.Done(0xFE, DoneError, 0, 0);
            return;
        }
        var parametros = valores.Skip(2).ToDictionary(p => p.Nombre, p => p.Valor, StringComparer.OrdinalIgnoreCase);
        Responder(s, (string)valores[0].Valor, parametros, true);
    }

    void Responder(Salida s, string sql, Dictionary<string, object> parametros, bool enProcedimiento)
    {
        var cuerpo = new Salida();
        try
        {
            foreach (var resultado in motor.Ejecutar(sql, parametros))
            {
                if (resultado.Columnas != null)
                    cuerpo.Tabla(resultado);
                cuerpo.Done(enProcedimiento ? (byte)0xFF : (byte)0xFD, DoneMas | DoneCuenta, resultado.Columnas != null ? 0xC1 : 0, resultado.Afectadas);
            }
            s.Bytes(cuerpo.ToArray());
            if (enProcedimiento)
            {
                s.Byte(0x79);
                s.Int32(0);
            }
            s.Done(enProcedimiento ? (byte)0xFE : (byte)0xFD, 0, 0, 0);
        }
        catch (Exception e) when (e is not IOException)
        {
            s.Bytes(cuerpo.ToArray());
            s.Error(e.Message);
            s.Done(enProcedimiento ? (byte)0xFE : (byte)0xFD, DoneError, 0, 0);
        }
    }

    void Transaccion(byte[] d, Salida s)
    {
        int solicitud = BitConverter.ToUInt16(d, BitConverter.ToInt32(d, 0));
        try
        {
            var descriptor = Salida.BVarByte(BitConverter.GetBytes(transaccion));
            var vacio = Salida.BVarByte(Array.Empty<byte>());
            switch (solicitud)
            {
                case 5:
                    motor.Comenzar(this);
                    transaccion = Interlocked.Increment(ref ultimaTransaccion);
                    s.EnvChange(8, Salida.BVarByte(BitConverter.GetBytes(transaccion)), vacio);
                    break;
                case 7:
                case 8:
                    motor.Terminar(this, solicitud == 7);
                    s.EnvChange((byte)(solicitud == 7 ? 9 : 10), vacio, descriptor);
                    break;
                // A save-transaction request is accepted and ignored, so no savepoint is made,
                // unlike SQL Server.
                case 9:
                    break;
                default:
                    throw new ErrorSql($"Unsupported transaction request {solicitud}.");
            }
            s.Done(0xFD, 0, 0, 0);
        }
        catch (ErrorSql e)
        {
            s.Error(e.Message);
            s.Done(0xFD, DoneError, 0, 0);
        }
    }
}
