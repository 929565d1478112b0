/*
 * Provides the lookups, checks, counters and label text that the service classes call. Read-only
 * queries open their own connection through Consultar, which turns any error into a null table, so
 * a failure reads as "not found" and is reported in MensajeSalida instead of being thrown.
 * Repartir and EstablecerProductorConMasKilos write inside their own AccesoDatosSQL transaction.
 * The methods that take a SqlCommand run on whatever connection and transaction the caller set on
 * it. Every process-scoped query joins FiltroProceso with ParametrosProceso, because the filter
 * names exactly @Tipo, @Num, @Cod_Tem and @Id_Planta.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using VelviTra.Modelo;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Lookups, checks, counters and labels shared by the services.
    /// </summary>
    public class Funciones
    {
        /// <summary>
        /// Existe when select count(*) from Tabla where Filtro counts a row.
        /// </summary>
        public ResponseValidarExiste ValidarExiste(ValidarExisteRequest ValidarExisterequest)
        {
            ResponseValidarExiste response = new ResponseValidarExiste();
            AccesoDatosSQL db = new AccesoDatosSQL();

            // Filtro goes into the statement as text with no parameters, so any values must
            // already be written into it; the bool from ejecutarQueryEscalar decides both Existe
            // and the message.
            response.Existe = db.ejecutarQueryEscalar(db.select(ValidarExisterequest.Tabla, "count(*)", ValidarExisterequest.Filtro));
            response.MensajeSalida = response.Existe ? "Registro encontrado" : "Registro no encontrado";
            return response;
        }

        /// <summary>
        /// First column of select Campo from Tabla where Filtro (with the values of its parameters), as text.
        /// </summary>
        public ResponseRetornaDato RetornaDato(RetornaDatoRequest RetornaDatorequest, params SqlParameter[] parametros)
        {
            ResponseRetornaDato response = new ResponseRetornaDato();
            // Filtro may name parameters that parametros supplies; only row 0, column 0 is read,
            // and a failed query (null) or no rows both give the not-found message with Valido
            // false.
            DataTable dt = Seleccionar(RetornaDatorequest, parametros);
            if (dt != null && dt.Rows.Count > 0)
            {
                response.Valido = true;
                // A NULL value still counts as found: DBNull gives an empty string, so Valido is
                // true and DatoCampo is "".
                response.DatoCampo = dt.Rows[0][0].ToString();
            }
            else
            {
                response.MensajeSalida = "No se encontró " + RetornaDatorequest.Campo + " en " + RetornaDatorequest.Tabla;
            }
            return response;
        }

        /// <summary>
        /// First column of select Campo from Tabla where Filtro, as bytes (null for NULL).
        /// </summary>
        public ResponseRetornaFoto RetornaFoto(RetornaDatoRequest RetornaDatorequest)
        {
            ResponseRetornaFoto response = new ResponseRetornaFoto();
            // No parameters are passed here, so Filtro must be complete text.
            DataTable dt = Seleccionar(RetornaDatorequest);
            if (dt != null && dt.Rows.Count > 0)
            {
                response.Valido = true;
                // "as byte[]" gives null for a NULL column or any non-binary value while Valido
                // stays true, so callers must also test DatoCampo for null.
                response.DatoCampo = dt.Rows[0][0] as byte[];
            }
            else
            {
                response.MensajeSalida = "No se encontró " + RetornaDatorequest.Campo + " en " + RetornaDatorequest.Tabla;
            }
            return response;
        }

        /// <summary>
        /// Warehouse, position and state of a tag at the plant where it is now.
        /// </summary>
        public ResponseObtenerPosicionActualTarja ObtenerPosicionActualTarja(ObtenerPosicionActualTarjaRequest ObtenerPosicionActualTarjarequest)
        {
            ResponseObtenerPosicionActualTarja response = new ResponseObtenerPosicionActualTarja();

            // When a tag has several rows at the plant, TOP 1 with ORDER BY Fecha_Tarja DESC picks
            // the latest. The ?? "" keeps every parameter value non-null, since ADO.NET does not
            // send a parameter whose value is null.
            DataTable dt = Consultar("SELECT TOP 1 Cod_Bodega, Bod_Calle, Bod_Profundidad, Bod_Altura, Cod_Estado FROM Tarjas " +
                                     "WHERE Id_Tarja = @Id_Tarja AND Id_Planta_Actual = @Id_Planta ORDER BY Fecha_Tarja DESC",
                new SqlParameter("@Id_Tarja", ObtenerPosicionActualTarjarequest.Id_Tarja ?? ""),
                new SqlParameter("@Id_Planta", ObtenerPosicionActualTarjarequest.Id_Planta ?? ""));
            // Covers both a failed query and a tag that is not at this plant; valido stays false.
            if (dt == null || dt.Rows.Count == 0)
            {
                response.MensajeSalida = "La Tarja " + ObtenerPosicionActualTarjarequest.Id_Tarja + " no se encuentra en la planta";
                return response;
            }

            DataRow row = dt.Rows[0];
            response.Cod_Bodega = row["Cod_Bodega"].ToString();
            // Bod_Calle maps to Banda and Bod_Profundidad to Piso. Entero turns NULL into 0, so a
            // tag with no position reads as 0,0,0, the value ValidarPosicionBodega treats as a new
            // pallet.
            response.Banda = Entero(row["Bod_Calle"]);
            response.Piso = Entero(row["Bod_Profundidad"]);
            response.Altura = Entero(row["Bod_Altura"]);
            response.cod_estado = row["Cod_Estado"].ToString();
            response.valido = true;
            return response;
        }

        /// <summary>
        /// Lot of a tag: the reception of its largest lot share, or with Tipo its origin process.
        /// </summary>
        public ResponseRetornaLoteTarja RetornaLoteTarja(RetornaLoteTarjaRequest RetornaLoteTarjarequest)
        {
            ResponseRetornaLoteTarja response = new ResponseRetornaLoteTarja();

            // With Tipo, rows with no origin are skipped, and because that query has no TOP or
            // ORDER BY, the first row returned is used. Without Tipo, the reception holding the
            // largest Porc_Lote wins; for example, shares 0.7 for reception 15 and 0.3 for 22 give
            // 15.
            string sql = RetornaLoteTarjarequest.Tipo
                ? "SELECT Num_Proc_Origen FROM Tarjas WHERE Id_Tarja = @Id_Tarja AND Cod_Tem = @Cod_Tem AND Num_Proc_Origen IS NOT NULL"
                : "SELECT TOP 1 Num_Recep FROM Prod_Lotes WHERE Id_Tarja = @Id_Tarja AND Cod_Tem = @Cod_Tem ORDER BY Porc_Lote DESC";
            DataTable dt = Consultar(sql,
                new SqlParameter("@Id_Tarja", RetornaLoteTarjarequest.Id_Tarja ?? ""),
                new SqlParameter("@Cod_Tem", RetornaLoteTarjarequest.Cod_Tem ?? ""));
            if (dt == null || dt.Rows.Count == 0)
            {
                response.MensajeSalida = "La Tarja " + RetornaLoteTarjarequest.Id_Tarja + " no tiene lote";
                return response;
            }

            response.NumLote = Convert.ToInt64(dt.Rows[0][0]);
            response.valido = true;
            return response;
        }

        /// <summary>
        /// Checks that the warehouse exists and that no tag in stock stands at the position; 0,0,0 is a new pallet.
        /// </summary>
        public ResponseValidacionPosicionBodega ValidarPosicionBodega(ValidacionPosicionBodegaRequest ValidacionPosicionBodegarequest)
        {
            ResponseValidacionPosicionBodega response = new ResponseValidacionPosicionBodega();
            string bodega = ValidacionPosicionBodegarequest.CodBodega ?? "";

            // A failed query reads as no rows, so it also ends here with the does-not-exist
            // message.
            if (!Existe("SELECT count(*) FROM Bodega WHERE Cod_Bodega = @Cod_Bodega", new SqlParameter("@Cod_Bodega", bodega)))
            {
                response.MensajeSalida = "La bodega " + bodega + " no existe";
                return response;
            }

            int banda = ValidacionPosicionBodegarequest.Banda;
            int piso = ValidacionPosicionBodegarequest.Piso;
            int altura = ValidacionPosicionBodegarequest.Altura;
            // All three at zero skips the occupancy check, so any number of new pallets can share
            // 0,0,0. Otherwise a tag occupies the spot only while Tip_Proc_Final is NULL or empty;
            // for example, banda 3, piso 1, altura 2 fails only if such a tag sits exactly there.
            if ((banda != 0 || piso != 0 || altura != 0) &&
                Existe("SELECT count(*) FROM Tarjas WHERE Cod_Bodega = @Cod_Bodega AND Bod_Calle = @Banda AND Bod_Profundidad = @Piso " +
                       "AND Bod_Altura = @Altura AND isnull(Tip_Proc_Final, '') = ''",
                    new SqlParameter("@Cod_Bodega", bodega), new SqlParameter("@Banda", banda),
                    new SqlParameter("@Piso", piso), new SqlParameter("@Altura", altura)))
            {
                response.MensajeSalida = "La posición banda " + banda + ", piso " + piso + ", altura " + altura + " de la bodega " + bodega + " está ocupada";
                return response;
            }

            response.Valido = true;
            response.MensajeSalida = "OK";
            return response;
        }

        /// <summary>
        /// Checks made before a tag is emptied into a process.
        /// </summary>
        public ResponseValidacionesTarjaVaciado ValidacionesTarjaVaciado(ValidacionesTarjaVaciadoRequest ValidacionesTarjaVaciadorequest)
        {
            ResponseValidacionesTarjaVaciado response = new ResponseValidacionesTarjaVaciado();
            string tarja = ValidacionesTarjaVaciadorequest.xtarja ?? "";

            DataTable dt = Consultar("SELECT Tip_Proc_Final, Cod_ClienteInt FROM Tarjas WHERE Id_Tarja = @Id_Tarja AND Cod_Tem = @Cod_Tem AND Id_Planta_Actual = @Id_Planta",
                new SqlParameter("@Id_Tarja", tarja),
                new SqlParameter("@Cod_Tem", ValidacionesTarjaVaciadorequest.Cod_Tem ?? ""),
                new SqlParameter("@Id_Planta", ValidacionesTarjaVaciadorequest.Id_Planta ?? ""));
            // row is null both when the tag is missing and when the query failed.
            DataRow row = dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
            // fecha and hora are only parsed, never stored. DateTime.TryParse and
            // TimeSpan.TryParse use the current culture, so the accepted formats follow the
            // server's settings, and a null string fails.
            DateTime fecha;
            TimeSpan hora;

            // Checks run in this order and the first failure sets the message. The stock check
            // reads row, which the existence check before it guarantees is non-null when
            // ValidaTarja is set. With ValidaTarja off and no row, the client check is skipped
            // rather than failed.
            if (ValidacionesTarjaVaciadorequest.ValidaTarja && row == null)
                response.MensajeSalida = "La Tarja " + tarja + " no existe en la temporada y planta";
            else if (ValidacionesTarjaVaciadorequest.ValidaTarja && row["Tip_Proc_Final"].ToString().Trim() != "")
                response.MensajeSalida = "La Tarja " + tarja + " no se encuentra en stock";
            else if (ValidacionesTarjaVaciadorequest.Excluir != null && ValidacionesTarjaVaciadorequest.Excluir.Contains(tarja))
                response.MensajeSalida = "La Tarja " + tarja + " está excluida de este vaciado";
            else if (!string.IsNullOrEmpty(ValidacionesTarjaVaciadorequest.ClienteInterno) && row != null && row["Cod_ClienteInt"].ToString() != ValidacionesTarjaVaciadorequest.ClienteInterno)
                response.MensajeSalida = "La Tarja " + tarja + " no pertenece al cliente interno " + ValidacionesTarjaVaciadorequest.ClienteInterno;
            else if (!DateTime.TryParse(ValidacionesTarjaVaciadorequest.xfecha, out fecha))
                response.MensajeSalida = "La fecha de vaciado de la Tarja " + tarja + " no es válida";
            else if (!TimeSpan.TryParse(ValidacionesTarjaVaciadorequest.xhora, out hora))
                response.MensajeSalida = "La hora de vaciado de la Tarja " + tarja + " no es válida";
            else
            {
                // Valido is set only when every check above passed.
                response.Valido = true;
                response.MensajeSalida = "OK";
            }
            return response;
        }

        /// <summary>
        /// Grower with the most kilos among the tags emptied into the process; "" when there are none.
        /// </summary>
        public ResponseProductorConMasKilosEntrada ProductorConMasKilosEntrada(ProductorConMasKilosEntradaRequest ProductorConMasKilosEntradarequest)
        {
            ResponseProductorConMasKilosEntrada response = new ResponseProductorConMasKilosEntrada();

            // No input tags and a failed query both give "", and MensajeSalida is "OK" either way,
            // so callers must test for an empty code.
            response.CodProductor_Mas_kilos = ProductorMayorEntrada(ProductorConMasKilosEntradarequest.TipoProcesoOrigen, ProductorConMasKilosEntradarequest.NumProcesoOrigen,
                                                                    ProductorConMasKilosEntradarequest.Cod_Tem, ProductorConMasKilosEntradarequest.Id_Planta);
            response.MensajeSalida = "OK";
            return response;
        }

        /// <summary>
        /// Rewrites the growers' shares (Prod_Tarja) of the process's output tags from the emptied kilos.
        /// </summary>
        public ResponseEstablecerProporcionesTarjasPorProceso EstablecerProporcionesTarjasPorProceso(EstablecerProporcionesTarjasPorProcesoRequest EstablecerProporcionesTarjasPorProcesorequest)
        {
            ResponseEstablecerProporcionesTarjasPorProceso response = new ResponseEstablecerProporcionesTarjasPorProceso();
            EstablecerProporcionesTarjasPorProcesoRequest r = EstablecerProporcionesTarjasPorProcesorequest;

            // The message doubles as the result: valido is true only for "OK", so both the
            // zero-kilos refusal and a failed transaction make it false.
            response.MensajeSalida = Repartir("Prod_Tarja", "Cod_Productor", "Porc_Prod", r.Tip_Proc_Final, r.Num_Proc_Final, r.Cod_Tem, r.Id_Planta, r.TotKilosVac);
            response.valido = response.MensajeSalida == "OK";
            return response;
        }

        /// <summary>
        /// Rewrites the lots' shares (Prod_Lotes) of the process's output tags from the emptied kilos.
        /// </summary>
        public ResponseEstablecerProporcionesTarjasLotes EstablecerProporcionesTarjasLotes(EstablecerProporcionesTarjasLotesRequest EstablecerProporcionesTarjasLotesrequest)
        {
            ResponseEstablecerProporcionesTarjasLotes response = new ResponseEstablecerProporcionesTarjasLotes();
            EstablecerProporcionesTarjasLotesRequest r = EstablecerProporcionesTarjasLotesrequest;

            // Lots are grouped by the pair of columns Num_Recep and Cod_Tipo_Proceso, which
            // Repartir prefixes one by one.
            response.MensajeSalida = Repartir("Prod_Lotes", "Num_Recep, Cod_Tipo_Proceso", "Porc_Lote", r.Tip_Proc_Final, r.Num_Proc_Final, r.Cod_Tem, r.Id_Planta, r.TotKilosVac);
            response.valido = response.MensajeSalida == "OK";
            return response;
        }

        /// <summary>
        /// Makes the grower with the most emptied kilos the grower of the output tags when it differs from Prod_Anterior.
        /// </summary>
        public ResponseEstablecerProductorConMasKilos EstablecerProductorConMasKilos(EstablecerProductorConMasKilosRequest EstablecerProductorConMasKilosrequest)
        {
            ResponseEstablecerProductorConMasKilos response = new ResponseEstablecerProductorConMasKilos();
            EstablecerProductorConMasKilosRequest r = EstablecerProductorConMasKilosrequest;
            // The grower is looked up on a separate connection before any transaction starts.
            string productor = ProductorMayorEntrada(r.TipoProceso, r.NumProceso, r.Cod_Tem, r.Id_Planta);

            response.valido = true;
            response.MensajeSalida = "OK";
            // Nothing is written when no grower was found or the leader is already Prod_Anterior;
            // both cases still report valido true and "OK".
            if (productor != "" && productor != r.Prod_Anterior)
            {
                AccesoDatosSQL db = new AccesoDatosSQL();
                db.iniTransaccion();
                // Only this season's rows of the process's output tags change; @Cod_Productor is
                // appended to the four parameters that FiltroProceso("O") names.
                db.ejecutarQueryTransaccion("UPDATE Tarjas SET Cod_Productor = @Cod_Productor WHERE Cod_Tem = @Cod_Tem AND Id_Tarja IN (SELECT O.Id_Tarja FROM Output_Proceso O" + FiltroProceso("O") + ")",
                    ParametrosProceso(r.TipoProceso, r.NumProceso, r.Cod_Tem, r.Id_Planta)
                        .Concat(new[] { new SqlParameter("@Cod_Productor", productor) }).ToArray());
                // The result of finTransaccion alone decides valido and the message.
                response.valido = db.finTransaccion();
                response.MensajeSalida = response.valido ? "OK" : "No se pudo actualizar el productor de las tarjas de salida";
            }
            return response;
        }

        /// <summary>
        /// SAG number of the dispatch: its own, else one more than the highest of the season and plant.
        /// </summary>
        public ResponseObtenerNumSAG ObtenerNumSAG(ObtenerNumSAGRequest ObtenerNumSAGrequest)
        {
            ResponseObtenerNumSAG response = new ResponseObtenerNumSAG();

            // One pass gives both values: column 0 is the dispatch's own Num_SAG (0 when it has
            // none), and column 1 is the season and plant maximum plus one. For example, no own
            // number and a maximum of 41 give 0 and 42, so 42 is used; an own 17 gives 17; no
            // dispatches at all give 0 and 1.
            DataTable dt = Consultar("SELECT isnull(MAX(CASE WHEN Num_Despacho = @Num_Despacho THEN Num_SAG END), 0), isnull(MAX(Num_SAG), 0) + 1 " +
                                     "FROM Enc_Despacho WHERE Cod_Tem = @Cod_Tem AND Id_Planta = @Id_Planta",
                new SqlParameter("@Num_Despacho", ObtenerNumSAGrequest.Num_Despacho),
                new SqlParameter("@Cod_Tem", ObtenerNumSAGrequest.Cod_Tem ?? ""),
                new SqlParameter("@Id_Planta", ObtenerNumSAGrequest.Id_Planta ?? ""));
            // An aggregate with no GROUP BY always returns one row, so this only catches the null
            // Consultar returns after an error.
            if (dt == null || dt.Rows.Count == 0)
            {
                response.MensajeSalida = "No se pudo obtener el número SAG";
                return response;
            }

            long propio = Convert.ToInt64(dt.Rows[0][0]);
            response.UltimoNumero = propio > 0 ? propio : Convert.ToInt64(dt.Rows[0][1]);
            response.Realizado = true;
            response.MensajeSalida = "OK";
            return response;
        }

        /// <summary>
        /// Next number of counter campo (Correlativos) for the season and plant, through the caller's transaction.
        /// </summary>
        public long GetNuevoNroProceso(SqlCommand Comando, string campo, string Cod_Tem, string Id_Planta)
        {
            // Clearing first lets the caller reuse one command; the statements below run on the
            // connection and transaction the caller set on it.
            Comando.Parameters.Clear();
            Comando.Parameters.AddWithValue("@Cod_Tem", Cod_Tem ?? "");
            Comando.Parameters.AddWithValue("@Id_Planta", Id_Planta ?? "");
            // The counter is incremented first and then read back. With the caller's transaction
            // open, the UPDATE's lock holds until that transaction ends, so a concurrent caller
            // waits instead of reading the same number. For example, a stored 41 becomes 42 and 42
            // is returned.
            Comando.CommandText = "UPDATE Correlativos SET " + campo + " = " + campo + " + 1 WHERE Cod_Tem = @Cod_Tem AND Id_Planta = @Id_Planta";
            // Zero rows updated means the season and plant have no counter row yet, so one is
            // inserted at 1 and the SELECT returns 1.
            if (Comando.ExecuteNonQuery() == 0)
            {
                Comando.CommandText = "INSERT INTO Correlativos (Cod_Tem, Id_Planta, " + campo + ") VALUES (@Cod_Tem, @Id_Planta, 1)";
                Comando.ExecuteNonQuery();
            }
            Comando.CommandText = "SELECT " + campo + " FROM Correlativos WHERE Cod_Tem = @Cod_Tem AND Id_Planta = @Id_Planta";
            return Convert.ToInt64(Comando.ExecuteScalar());
        }

        /// <summary>
        /// Next tag id of the season: one more than the counter, as 10 zero-padded digits.
        /// </summary>
        public string GetNuevoNroTarja(SqlCommand Comando, string tabla, string campo, string Cod_Tem)
        {
            Comando.Parameters.Clear();
            Comando.Parameters.AddWithValue("@Cod_Tem", Cod_Tem ?? "");
            // Reads the season's largest campo and adds one without writing anything, so
            // SetNuevoNroTarja must store the id actually used or the next call returns the same
            // one. For example, 123 gives "0000000124" and an empty season gives "0000000001";
            // PadLeft never cuts, so longer numbers come back unpadded.
            Comando.CommandText = "SELECT isnull(MAX(" + campo + "), 0) FROM " + tabla + " WHERE Cod_Tem = @Cod_Tem";
            return (Convert.ToInt64(Comando.ExecuteScalar()) + 1).ToString().PadLeft(10, '0');
        }

        /// <summary>
        /// Stores the last tag id used in the season's counter.
        /// </summary>
        public void SetNuevoNroTarja(SqlCommand Comando, string tabla, string campo, string valor, string Cod_Tem)
        {
            Comando.Parameters.Clear();
            Comando.Parameters.AddWithValue("@Cod_Tem", Cod_Tem ?? "");
            // Parses the padded text back to its number, for example "0000000124" to 124; text
            // that is not digits throws.
            Comando.Parameters.AddWithValue("@Valor", Convert.ToInt64(valor));
            Comando.CommandText = "UPDATE " + tabla + " SET " + campo + " = @Valor WHERE Cod_Tem = @Cod_Tem";
            // A season with no row yet gets one inserted with the value.
            if (Comando.ExecuteNonQuery() == 0)
            {
                Comando.CommandText = "INSERT INTO " + tabla + " (Cod_Tem, " + campo + ") VALUES (@Cod_Tem, @Valor)";
                Comando.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Grower of a reception ("RE"), or the grower with the most emptied kilos of a process.
        /// </summary>
        public string ProductorConMasKilos(SqlCommand Comando, string tipo, long num, string Cod_Tem, string Id_Planta)
        {
            // Only the "RE" branch uses Comando; the process branch runs on its own connection
            // through Consultar, outside the caller's transaction.
            if (tipo != "RE")
                return ProductorMayorEntrada(tipo, num, Cod_Tem, Id_Planta);
            return DatoRecepcion(Comando, "Cod_Productor", num, Cod_Tem, Id_Planta);
        }

        /// <summary>
        /// Farm of the grower: the reception's ("RE"), or the one its tags emptied into the process came from.
        /// </summary>
        public string GetPredioTarja(SqlCommand Comando, string idTarja, string codProductor, long num, string tipo, string Cod_Tem, string Id_Planta)
        {
            if (tipo == "RE")
                return DatoRecepcion(Comando, "Cod_Predio", num, Cod_Tem, Id_Planta);

            Comando.Parameters.Clear();
            // ParametrosProceso fills the names FiltroProceso("I") uses, and @Cod_Productor is
            // added after them.
            Comando.Parameters.AddRange(ParametrosProceso(tipo, num, Cod_Tem, Id_Planta));
            Comando.Parameters.AddWithValue("@Cod_Productor", codProductor ?? "");
            // Joins the process's input tags to their per-grower farm rows and keeps the given
            // grower's rows. With no ORDER BY, if several farms match, any one may come back; no
            // match gives null, which Convert.ToString turns into "".
            Comando.CommandText = "SELECT TOP 1 D.Cod_Predio FROM Input_Proceso I INNER JOIN Det_TarjaProductorRot D ON D.Id_Tarja = I.Id_Tarja AND D.Cod_Tem = I.Cod_Tem" +
                                  FiltroProceso("I") + " AND D.Cod_Productor = @Cod_Productor";
            return Convert.ToString(Comando.ExecuteScalar());
        }

        /// <summary>
        /// ZPL label (^XA to ^XZ) with each given text and the tag id as a barcode.
        /// </summary>
        public string GenerarEtiquetaZPL(string Productor, string Variedad, string Producto, double Peso, string Tarja, string Cod_Productor,
                                         string Proceso, string Detalle, string Fecha, string EstadoFruta, string ClienteInterno, string TotalBultos,
                                         int NumEnvases, long NumLote, int Copias, string Cod_Tem)
        {
            // Lines are in print order. ENVASES is blank when NumEnvases is 0 or less, and any
            // blank line, such as an empty TotalBultos or Detalle, is dropped below so the rest
            // close up. Peso always prints with a dot and two decimals, so 12.5 prints as "12.50
            // KG".
            string[] lineas = {
                ClienteInterno, "PRODUCTOR: " + Cod_Productor + " " + Productor, "VARIEDAD: " + Variedad, "PRODUCTO: " + Producto,
                "ESTADO: " + EstadoFruta, "PESO: " + Peso.ToString("0.00", CultureInfo.InvariantCulture) + " KG", Proceso + "  LOTE: " + NumLote,
                "TEMPORADA: " + Cod_Tem + "  FECHA: " + Fecha, TotalBultos, NumEnvases > 0 ? "ENVASES: " + NumEnvases : "", Detalle };

            // ^XA opens the label and ^CI28 selects UTF-8, so accented text prints as sent.
            StringBuilder zpl = new StringBuilder("^XA^CI28");
            int y = 30;
            foreach (string linea in lineas.Where(l => !string.IsNullOrWhiteSpace(l)))
            {
                // Each line is a field at x 40 in font 0, 28 dots high, placed 38 dots below the
                // one before. With 9 lines kept they sit at y 30 to 334, and y ends at 372.
                zpl.Append("^FO40," + y + "^A0N,28,28^FD" + linea + "^FS");
                y += 38;
            }
            // The barcode sits 10 dots below the last step (382 in that example). It is Code 128,
            // 120 dots high, module width 3, with its readable text printed underneath.
            zpl.Append("^FO40," + (y + 10) + "^BY3^BCN,120,Y,N,N^FD" + Tarja + "^FS");
            // Math.Max makes 0 or a negative Copias print one copy; ^XZ closes the label.
            zpl.Append("^PQ" + Math.Max(1, Copias) + "^XZ");
            return zpl.ToString();
        }

        private static string FiltroProceso(string alias)
        {
            return " WHERE " + alias + ".Cod_Tip_Proceso = @Tipo AND " + alias + ".Num_Proceso = @Num AND " + alias + ".Cod_Tem = @Cod_Tem AND " + alias + ".Id_Planta = @Id_Planta";
        }

        /// <summary>
        /// Builds new SqlParameter objects on every call, because a parameter already held by one
        /// command's collection cannot be added to another; null text becomes "" so every value is
        /// sent.
        /// </summary>
        private static SqlParameter[] ParametrosProceso(string tipo, long num, string Cod_Tem, string Id_Planta)
        {
            return new SqlParameter[] {
                new SqlParameter("@Tipo", tipo ?? ""),
                new SqlParameter("@Num", num),
                new SqlParameter("@Cod_Tem", Cod_Tem ?? ""),
                new SqlParameter("@Id_Planta", Id_Planta ?? "") };
        }

        /// <summary>
        /// Replaces the share rows of tabla (grouped by claves, share in porcentaje) of every output tag of the process:
        /// one per group of the input tags, its kilos (by the input tags' own shares) over the total emptied.
        /// </summary>
        private string Repartir(string tabla, string claves, string porcentaje, string tipo, long num, string Cod_Tem, string Id_Planta, double TotKilosVac)
        {
            // Zero is refused before anything is written, since it divides every share.
            if (TotKilosVac == 0)
                return "El total de kilos vaciados es cero";

            // Prefixes each key column, so "Num_Recep, Cod_Tipo_Proceso" becomes "P.Num_Recep,
            // P.Cod_Tipo_Proceso"; keys must be separated by exactly ", ".
            string clavesP = "P." + claves.Replace(", ", ", P.");
            string clavesE = "E." + claves.Replace(", ", ", E.");
            string borrar = "DELETE FROM " + tabla + " WHERE Cod_Tem = @Cod_Tem AND Id_Tarja IN (SELECT O.Id_Tarja FROM Output_Proceso O" + FiltroProceso("O") + ")";
            // E sums each group's kilos over the input tags as Peso_Neto × Num_Envases × that
            // tag's own share. The CROSS JOIN then gives every output tag one row per group,
            // holding Kilos / TotKilosVac. For example, input tag A of 200 kg all grower X and tag
            // B of 300 kg all grower Y, with TotKilosVac 500, give every output tag X 0.4 and Y
            // 0.6.
            string insertar = "INSERT INTO " + tabla + " (Id_Tarja, " + claves + ", " + porcentaje + ", Cod_Tem, Id_Planta) " +
                              "SELECT O.Id_Tarja, " + clavesE + ", E.Kilos / @TotKilosVac, O.Cod_Tem, O.Id_Planta FROM Output_Proceso O CROSS JOIN " +
                              "(SELECT " + clavesP + ", SUM(T.Peso_Neto * T.Num_Envases * P." + porcentaje + ") AS Kilos FROM Input_Proceso I " +
                              "INNER JOIN Tarjas T ON T.Id_Tarja = I.Id_Tarja AND T.Cod_Tem = I.Cod_Tem " +
                              "INNER JOIN " + tabla + " P ON P.Id_Tarja = I.Id_Tarja AND P.Cod_Tem = I.Cod_Tem" + FiltroProceso("I") +
                              " GROUP BY " + clavesP + ") E" + FiltroProceso("O");

            AccesoDatosSQL db = new AccesoDatosSQL();
            // The delete runs before the insert in one transaction, so rerunning for the same
            // process replaces the rows instead of adding a second set; finTransaccion's result is
            // the only success signal.
            db.iniTransaccion();
            db.ejecutarQueryTransaccion(borrar, ParametrosProceso(tipo, num, Cod_Tem, Id_Planta));
            db.ejecutarQueryTransaccion(insertar, ParametrosProceso(tipo, num, Cod_Tem, Id_Planta)
                .Concat(new[] { new SqlParameter("@TotKilosVac", TotKilosVac) }).ToArray());
            return db.finTransaccion() ? "OK" : "No se pudieron establecer las proporciones en " + tabla;
        }

        /// <summary>
        /// Grower with the most kilos (Peso_Neto x Num_Envases) among the tags emptied into the process; "" when none.
        /// </summary>
        private string ProductorMayorEntrada(string tipo, long num, string Cod_Tem, string Id_Planta)
        {
            // Each grower's kilos are Peso_Neto × Num_Envases summed over the input tags, so 10 kg
            // × 20 envases gives 200. Growers that tie come back in no set order, and no input or
            // a failed query gives "".
            DataTable dt = Consultar("SELECT TOP 1 T.Cod_Productor FROM Input_Proceso I " +
                                     "INNER JOIN Tarjas T ON T.Id_Tarja = I.Id_Tarja AND T.Cod_Tem = I.Cod_Tem" + FiltroProceso("I") +
                                     " GROUP BY T.Cod_Productor ORDER BY SUM(T.Peso_Neto * T.Num_Envases) DESC",
                ParametrosProceso(tipo, num, Cod_Tem, Id_Planta));
            return dt != null && dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
        }

        private string DatoRecepcion(SqlCommand Comando, string campo, long num, string Cod_Tem, string Id_Planta)
        {
            // Reads one column of the reception header through the caller's command; a missing
            // reception gives "".
            Comando.Parameters.Clear();
            Comando.Parameters.AddWithValue("@Num_Recep", num);
            Comando.Parameters.AddWithValue("@Cod_Tem", Cod_Tem ?? "");
            Comando.Parameters.AddWithValue("@Id_Planta", Id_Planta ?? "");
            Comando.CommandText = "SELECT " + campo + " FROM Enc_Recep WHERE Num_Recep = @Num_Recep AND Cod_Tem = @Cod_Tem AND Id_Planta = @Id_Planta";
            return Convert.ToString(Comando.ExecuteScalar());
        }

        private static DataTable Seleccionar(RetornaDatoRequest RetornaDatorequest, params SqlParameter[] parametros)
        {
            AccesoDatosSQL db = new AccesoDatosSQL();
            // The statement comes from db.select, and parametros are passed along; RetornaFoto
            // passes none.
            return db.ejecutarSelectDt(db.select(RetornaDatorequest.Tabla, RetornaDatorequest.Campo, RetornaDatorequest.Filtro), parametros);
        }

        private DataTable Consultar(string sql, params SqlParameter[] parametros)
        {
            // Every call opens and closes its own connection, so it takes part in no caller's
            // transaction.
            AccesoDatosSQL db = new AccesoDatosSQL();
            SqlConnection conexion = new SqlConnection();
            try
            {
                db.AbreConexion(conexion);
                SqlCommand comando = db.AsignaCommand(conexion);
                comando.CommandText = sql;
                comando.Parameters.AddRange(parametros);
                DataTable dt = new DataTable();
                new SqlDataAdapter(comando).Fill(dt);
                return dt;
            }
            catch (Exception e)
            {
                // The error goes only to the console; every caller treats the null as "no rows".
                Console.WriteLine("Error: " + e.Message);
                return null;
            }
            finally
            {
                // The connection is closed even when Fill throws.
                db.CierraConexion(conexion);
            }
        }

        private bool Existe(string sql, params SqlParameter[] parametros)
        {
            DataTable dt = Consultar(sql, parametros);
            // Expects a count in the first column; a failed query gives false.
            return dt != null && dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0]) > 0;
        }

        private static int Entero(object valor)
        {
            // NULL becomes 0; Convert.ToInt32 accepts any numeric column type and throws above int
            // range.
            return valor == DBNull.Value ? 0 : Convert.ToInt32(valor);
        }
    }
}
