/*
 * Implements the reception service over SQL Server: listing open receptions, reading one reception
 * with its tags, saving a reception and splitting it into one tag per package, spreading measured
 * weights across those tags, and printing a tag label. Saving runs in two steps. First the
 * Enc_Recep header is inserted and its transaction ended. Then a second transaction inserts, for
 * each package, a Tarjas row and its Det_Recep, Herencia, Prod_Tarja, Prod_Lotes and
 * Det_TarjaProductorRot rows. ActualizarPesosTarjaDetalle selects tags through the Det_Recep links
 * that saving creates, so it has an effect only on receptions that were saved. Single-value
 * lookups go through Funciones.RetornaDato, and statement parameters are built by two private
 * helpers.
 */
using System;
using System.Linq;
using System.Web;
using VelviTra.Clases;
using VelviTra.Modelo;
using System.Data;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
namespace VelviTra.Servicios
{
    /// <summary>
    /// Every public method creates its own AccesoDatosSQL and Funciones instances, and the class
    /// has no fields, so nothing is kept between calls on a Recepcion object.
    /// </summary>
    public class Recepcion : IRecepcion
    {
        /// <summary>
        /// Builds the list of open receptions for one Cod_Tem and Id_Planta. It adds one
        /// ListadoRecepcion per row of the SGN2_RecepcionSeca_Listado view and reports the row
        /// count in MensajeSalida.
        /// </summary>
        public ResponseListadoPrincipalRecepcion ListadoPrincipalRecepcion(ListadoPrincipalRecepcionRequest ListadoPrincipalRecepcionrequest)
        {
            ResponseListadoPrincipalRecepcion response = new ResponseListadoPrincipalRecepcion();
            AccesoDatosSQL objSQL = new AccesoDatosSQL();
            DataTable dt = new DataTable();

            // Only receptions whose CerradoValor is 0 or NULL, in the requested Cod_Tem and
            // Id_Planta, are returned, newest Num_Recep first.
            string StrSql = " SELECT Num_Recep,Fecha,Num_Guia,Nom_ClienteInt," +
                                " Nom_Productor,Des_Variedad" +
                                " From SGN2_RecepcionSeca_Listado" +
                                " Where isnull(CerradoValor,0)=0 and Cod_Tem=@Cod_Tem" +
                                " AND Id_Planta = @Id_Planta Order by Num_Recep Desc";

            // A null Cod_Tem or Id_Planta is sent as an empty string, because SqlClient treats a
            // parameter whose value is null as not supplied.
            dt = objSQL.ejecutarSelectDt(StrSql, new SqlParameter("@Cod_Tem", ListadoPrincipalRecepcionrequest.Cod_Tem ?? ""),
                                         new SqlParameter("@Id_Planta", ListadoPrincipalRecepcionrequest.Id_Planta ?? ""));
            // With no rows, the list gets a single placeholder entry with Num_Recep and Num_Guia
            // of -1 and the current local time, and Valido is false; the loop below then adds
            // nothing.
            if (dt.Rows.Count == 0)
            {
                ListadoRecepcion l = new ListadoRecepcion();
                l.Nom_ClienteInterno = "Cliente Prueba";
                l.Num_Recep = -1;
                l.Nom_Productor = "productor de prueba";
                l.Des_Variedad = "variedad de prueba";
                l.Fecha = System.DateTime.Now.ToString();
                l.Num_Guia = -1;
                response.lista.Add(l);
                response.MensajeSalida = "1 Registro de prueba encontrados";
                response.Valido = false;
            }
            foreach (DataRow row in dt.Rows)
            {
                ListadoRecepcion l = new ListadoRecepcion();
                l.Nom_ClienteInterno = row["Nom_ClienteInt"].ToString();
                // Numbers are read through their text form, so a NULL Num_Recep or Num_Guia
                // becomes an empty string and Convert.ToInt64 throws FormatException, which ends
                // the listing.
                l.Num_Recep = Convert.ToInt64(row["Num_Recep"].ToString());
                l.Nom_Productor = row["Nom_Productor"].ToString();
                l.Des_Variedad = row["Des_Variedad"].ToString();
                l.Fecha = row["Fecha"].ToString().Trim();
                l.Num_Guia = Convert.ToInt64(row["Num_Guia"].ToString());
                response.lista.Add(l);
                // The message is set on every row with the same total, so 12 rows give "12
                // Registros encontrados". Valido is true whenever at least one row exists.
                response.MensajeSalida = dt.Rows.Count.ToString() + " Registros encontrados";
                response.Valido = true;
            }
            return response;

        }

        /// <summary>
        /// Saves a reception and creates one tag per package, using two separate transactions. The
        /// header goes in first under a new NumRecep. If that transaction ends successfully, the
        /// pallet base, server time and product state are looked up through RetornaDato, and a
        /// second transaction then runs the per-tag inserts. Any failing step returns at once with
        /// Realizado false and a message naming the record that failed.
        /// </summary>
        public ResponseGuardarRecepcionSinPelonCamionCompleto GuardarRecepcionSinPelonCamionCompleto(GuardarRecepcionSinPelonCamionCompletoRequest GuardarRecepcionSinPelonCamionCompletorequest)
        {
            ResponseGuardarRecepcionSinPelonCamionCompleto response = new ResponseGuardarRecepcionSinPelonCamionCompleto();

            AccesoDatosSQL objSQL = new AccesoDatosSQL();
            Funciones funciones = new Funciones();

            long NumRecep = 0;
            string Cod_Base = "";

            SqlConnection Conn = new SqlConnection();
            // objSQL holds the transaction. ejecutarQueryTransaccionRealizado and finTransaccion
            // receive no connection or command, so the same objSQL instance must be used from the
            // first statement to the last.
            Conn = objSQL.iniTransaccionCon();
            SqlCommand sqlComando = new SqlCommand();
            sqlComando = objSQL.asignaTransaccionComando(sqlComando, Conn);


            // The new reception number is taken through the transactional command, for the
            // request's Cod_Tem and Id_Planta, before the header that uses it is inserted.
            NumRecep = funciones.GetNuevoNroProceso(sqlComando, "Rec_Ini", GuardarRecepcionSinPelonCamionCompletorequest.Cod_Tem,GuardarRecepcionSinPelonCamionCompletorequest.Id_Planta);
             bool guardo = false;
            // The header is created with Total_Kilos, Peso_Salida, peso_carro, cerrado and the
            // other totals set to zero; only Peso_Entrada comes from the request. Total_Kilos and
            // Peso_Salida are filled later by ActualizarPesosTarjaDetalle. Id_Planta is stored
            // both as Id_Planta and as Id_PlantaOrigen, and style 103 of CONVERT is the dd/mm/yyyy
            // format.
            string SqlEnc = "Insert Into Enc_Recep (Num_Recep, Cod_Tem, Fecha, Num_Guia," +
                                " Total_Kilos, Num_Contrato, Cod_Bodega, Cod_Productor, Cod_Predio," +
                                " Cod_Variedad, Cod_Producto, Cod_Estado, kilos_guia, Num_Bultos," +
                                " Id_Planta, Patente, Rut_Chofer, Nom_Chofer, Num_OrdenCompra, Humedad_Inicial," +
                                " TotalHumAjustada, Cod_Envase, Peso_Salida, cerrado," +
                                " peso_carro, peso_carroSal,Peso_Entrada,Cod_ClienteInt,Cod_OriDest,Id_PlantaOrigen) VALUES (" +
                                "@Num_Recep, @Cod_Tem, Convert(Varchar,@Fecha,103), @Num_Guia, 0, 0, @Cod_Bodega, @Cod_Productor, @Cod_Predio," +
                                " @Cod_Variedad, @Cod_Producto, @Cod_Estado, @Kilos_Guia, @Num_Bultos, @Id_Planta, @Patente, @Rut_Chofer, @Nom_Chofer, 0," +
                                " @Humedad_Inicial, 0, @Cod_Envase, 0, 0, 0, 0, @Peso_Entrada, @Cod_ClienteInt, @Cod_OriDest, @Id_Planta)";
            // Only header values are needed here, so the tag arguments of ParametrosRecepcion keep
            // their empty defaults.
            objSQL.ejecutarQueryTransaccionRealizado(SqlEnc, ref guardo, ParametrosRecepcion(GuardarRecepcionSinPelonCamionCompletorequest, NumRecep));

            // When the header insert fails, the method returns before any tag work, with Realizado
            // false.
            if (!guardo)
            {
                response.MensajeSalida = "Se Produjo un problema al crear registro de encabezado";
                response.Realizado = false;
                return response;
            }
            // Tags are created only when ending this first transaction succeeds. Otherwise the
            // response is returned as constructed, with no message set.
            bool transaccion = objSQL.finTransaccion();

            if (transaccion)
            {
                #region Datos para generar tarja

                RetornaDatoRequest RetornaDatorequest = new RetornaDatoRequest();
                ResponseRetornaDato ResponseRetornaDato = new ResponseRetornaDato();

                // The first pallet base with zero tare becomes the Cod_Base of every tag. Without
                // such a base the method stops, and the header saved above stays in place.
                RetornaDatorequest.Tabla = "Base_Pallet with (nolock)";
                RetornaDatorequest.Campo = "TOP 1 Cod_Base";
                RetornaDatorequest.Filtro = "Tara_Base = 0";
                ResponseRetornaDato = funciones.RetornaDato(RetornaDatorequest);
                if (!ResponseRetornaDato.Valido)
                {
                    response.Realizado = false;
                    response.MensajeSalida = "Falta definir base de pallet sin tara.";
                    return response;
                }
                else
                {
                    Cod_Base = ResponseRetornaDato.DatoCampo;
                }

                int TarjasCreadas = 0;
                // Local time is the fallback when the GETDATE query through Tempor fails. Only its
                // time of day is used below.
                DateTime FechaSistema = System.DateTime.Now;
                RetornaDatorequest.Tabla = "Tempor with (nolock)";
                RetornaDatorequest.Campo = "Top 1 GETDATE()";
                RetornaDatorequest.Filtro = "1=1";

                ResponseRetornaDato = funciones.RetornaDato(RetornaDatorequest);
                if (ResponseRetornaDato.Valido)
                {
                    FechaSistema = Convert.ToDateTime(ResponseRetornaDato.DatoCampo);
                }

                // If the selected product has no Cod_Estado row, the method stops here, before the
                // second transaction, with the header already saved.
                RetornaDatorequest.Tabla = "Producto with (nolock)";
                RetornaDatorequest.Campo = "Cod_Estado";
                RetornaDatorequest.Filtro = "Cod_Producto = @Cod_Producto";

                ResponseRetornaDato = funciones.RetornaDato(RetornaDatorequest, new SqlParameter("@Cod_Producto", GuardarRecepcionSinPelonCamionCompletorequest.Cod_Producto ?? ""));

                if (!ResponseRetornaDato.Valido)
                {
                    response.Realizado = false;
                    response.MensajeSalida = "Falta definir estado del producto seleccionado.";
                    return response;

                }

                string CodEstadoProducto = ResponseRetornaDato.DatoCampo;
                #endregion
                SqlConnection conn = new SqlConnection();
                //Transaccion 2
                conn = objSQL.iniTransaccionCon();
                SqlCommand sqlComando2 = new SqlCommand();
                conn = objSQL.iniTransaccionCon();
                // All tag statements below share this second transaction. A failure anywhere in
                // the loop calls finTransaccion and returns with Realizado false.
                sqlComando2 = objSQL.asignaTransaccionComando(sqlComando2, conn);

                // One tag is created per package, so CantidadBultos of 3 runs the loop three
                // times. A count of zero creates no tag and still ends the transaction, giving "0
                // de 0 tarjas creadas".
                int Envases = GuardarRecepcionSinPelonCamionCompletorequest.CantidadBultos;

                for (int i=0; i<Envases;i++)
                {

                        //Lee productor con mas kilos
                        string Prod_Cod_Productor = funciones.ProductorConMasKilos(sqlComando2, "RE", NumRecep, GuardarRecepcionSinPelonCamionCompletorequest.Cod_Tem, GuardarRecepcionSinPelonCamionCompletorequest.Id_Planta);

                        #region Define variables tarjas
                        // The tag date keeps the day of the request's Fecha and takes the time of
                        // day from FechaSistema. Convert.ToDateTime parses with the current
                        // culture and throws FormatException on text it cannot read. The result is
                        // passed as text through @Fecha_Tarja.
                        DateTime TempFecha = System.Convert.ToDateTime(GuardarRecepcionSinPelonCamionCompletorequest.Fecha);
                        TempFecha = new DateTime(TempFecha.Year, TempFecha.Month, TempFecha.Day, FechaSistema.Hour, FechaSistema.Minute, FechaSistema.Second);
                        string tarjafecha = TempFecha.ToString();


                        // Every tag starts unfumigated with Estado_Control "False". These values
                        // are written as literals into both Tarjas and Herencia, where
                        // Convert.ToInt32(false) gives 0.
                        bool tarjaFumigada = false;
                        string tarjaCalidad = "False";
                        // A new tag id is read through the transactional command for this Cod_Tem.
                        // It is recorded by SetNuevoNroTarja only at the end of the iteration,
                        // after every insert for the tag has succeeded.
                        string tarjaIdTarja = funciones.GetNuevoNroTarja(sqlComando2, "Ultima_Tarja", "Ultima_Tarja", GuardarRecepcionSinPelonCamionCompletorequest.Cod_Tem);
                        #endregion
                        // guardo is reset before each statement so that a true left by the
                        // previous statement cannot pass for this one's result.
                        guardo = false;
                        //Genera tarjas
                        string SqlTarja = "INSERT INTO Tarjas (Id_Tarja, Cod_Tem, Fecha_Tarja, Peso_Neto, " +
                            "Tip_Proc_Origen, Num_Proc_Origen, Tip_Proc_Final, Num_Proc_Final, " +
                            "Cod_Envase, Num_Envases, " +
                            "Bod_Altura, Bod_Calle, Bod_Profundidad, " +
                            "Estado_Control, Estado_Fumigado, " +
                            "Cod_Producto, Cod_Base, Cod_Bodega, Peso_Bruto, " +
                            "Cod_variedad, cod_estado, tara_base, cod_productor, Id_Planta, Id_Planta_Actual,Completo, Orden_Venta,Cod_ClienteInt,Estado_Inspeccion, Id_PlantaOrigen) VALUES (" +
                            "@Id_Tarja, @Cod_Tem, Convert(Varchar,@Fecha_Tarja,103), 0,'RE', @Num_Recep, '', 0, " +
                            "@Cod_Envase,1,0,0,0, '" + tarjaCalidad + "', " + Convert.ToInt32(tarjaFumigada).ToString() + ", " +
                            "@Cod_Producto, @Cod_Base, @Cod_Bodega, 0, @Cod_Variedad, @Cod_Estado, 0, @Prod_Cod_Productor, @Id_Planta, @Id_Planta, 0, '0', @Cod_ClienteInt, 0, @Id_Planta)";
                        // The Tarjas row starts with zero Peso_Neto and Peso_Bruto, with origin
                        // 'RE' and this reception's number. Its weights are set later by
                        // ActualizarPesosTarjaDetalle.
                        objSQL.ejecutarQueryTransaccionRealizado(SqlTarja, ref guardo, ParametrosRecepcion(GuardarRecepcionSinPelonCamionCompletorequest, NumRecep, tarjaIdTarja, tarjafecha, Cod_Base, Prod_Cod_Productor));

                        if (!guardo)
                        {
                            response.MensajeSalida = "Se Produjo un problema al crear registro de tarja";
                            objSQL.finTransaccion();
                            response.Realizado = false;
                            return response;
                        }
                        guardo = false;
                        //Genera det_recep
                        string SqlDetRecep = "INSERT INTO Det_Recep (Cod_Tem, Id_Tarja, Num_Recep, Id_Planta) VALUES (@Cod_Tem, @Id_Tarja, @Num_Recep, @Id_Planta)";
                        objSQL.ejecutarQueryTransaccionRealizado(SqlDetRecep, ref guardo, ParametrosRecepcion(GuardarRecepcionSinPelonCamionCompletorequest, NumRecep, tarjaIdTarja));
                        if (!guardo)
                        {
                            response.MensajeSalida = "Se Produjo un problema al crear registro de detalle recepción";
                            objSQL.finTransaccion();
                            response.Realizado = false;
                            return response;
                        }
                        guardo = false;

                        //Genera tarja herencia
                        string SqlTarjasHerencia = "INSERT INTO Herencia (Id_Tarja,Fumigado_H, Calidad_H, Cod_Tem, Fecha) VALUES (@Id_Tarja," +
                            Convert.ToInt32(tarjaFumigada).ToString() + ",'" + tarjaCalidad + "', @Cod_Tem, Convert(Varchar,@Fecha_Tarja,103))";
                        objSQL.ejecutarQueryTransaccionRealizado(SqlTarjasHerencia, ref guardo, ParametrosRecepcion(GuardarRecepcionSinPelonCamionCompletorequest, NumRecep, tarjaIdTarja, tarjafecha));

                        if (!guardo)
                        {
                            response.MensajeSalida = "Se Produjo un problema al crear registro de herencia";
                            objSQL.finTransaccion();
                            response.Realizado = false;
                            return response;
                        }
                        guardo = false;

                        //Genera prod_tarata
                        string Prod_Tarja = "INSERT INTO Prod_Tarja (Id_Tarja, Cod_Productor, Porc_Prod, Cod_Tem, Id_Planta) VALUES (@Id_Tarja, @Prod_Cod_Productor, 1, @Cod_Tem, @Id_Planta)";
                        // The productor with the most kilos owns the whole tag, with Porc_Prod 1.
                        // Named arguments skip Fecha_Tarja and Cod_Base, which this statement does
                        // not use.
                        objSQL.ejecutarQueryTransaccionRealizado(Prod_Tarja, ref guardo, ParametrosRecepcion(GuardarRecepcionSinPelonCamionCompletorequest, NumRecep, tarjaIdTarja, Prod_Cod_Productor: Prod_Cod_Productor));
                        if (!guardo)
                        {
                            response.MensajeSalida = "Se Produjo un problema al crear registro de Productor tarja";
                            objSQL.finTransaccion();
                            response.Realizado = false;
                            return response;
                        }
                        guardo = false;

                        //Genera prod_lotes
                        string Prod_Lotes = "INSERT INTO Prod_Lotes (Id_Tarja, Num_Recep, Porc_Lote, Cod_Tem, Id_Planta, Cod_Tipo_Proceso) VALUES (@Id_Tarja, @Num_Recep, 1, @Cod_Tem, @Id_Planta, 'RE')";

                        // A lot share of 1 ties the whole tag to this reception as an 'RE'
                        // process.
                        objSQL.ejecutarQueryTransaccionRealizado(Prod_Lotes, ref guardo, ParametrosRecepcion(GuardarRecepcionSinPelonCamionCompletorequest, NumRecep, tarjaIdTarja));
                        if (!guardo)
                        {
                            response.MensajeSalida = "Se Produjo un problema al crear registro de Productor lote";
                            objSQL.finTransaccion();
                            response.Realizado = false;
                            return response;
                        }

                        //Obtener predio productor
                        string Prod_Cod_Predio = funciones.GetPredioTarja(sqlComando2,tarjaIdTarja, Prod_Cod_Productor, NumRecep, "RE", GuardarRecepcionSinPelonCamionCompletorequest.Cod_Tem, GuardarRecepcionSinPelonCamionCompletorequest.Id_Planta);
                        guardo = false;
                        string SqlDet_TarjaProductorRot = "INSERT INTO Det_TarjaProductorRot (Id_Tarja, Cod_Tem, Cod_Productor, Cod_Predio, Num_Envases) VALUES (@Id_Tarja, @Cod_Tem, @Prod_Cod_Productor, @Prod_Cod_Predio, 1)";
                        // The predio comes from GetPredioTarja, which is called after this tag's
                        // Det_Recep, Prod_Tarja and Prod_Lotes rows are inserted in the same
                        // transaction. This row records a single package.
                        objSQL.ejecutarQueryTransaccionRealizado(SqlDet_TarjaProductorRot, ref guardo, ParametrosRecepcion(GuardarRecepcionSinPelonCamionCompletorequest, NumRecep, tarjaIdTarja,
                                                                 Prod_Cod_Productor: Prod_Cod_Productor, Prod_Cod_Predio: Prod_Cod_Predio));

                        if (!guardo)
                        {
                            response.MensajeSalida = "Se Produjo un problema al crear registro de detalle tarja productor";
                            objSQL.finTransaccion();
                            response.Realizado = false;
                            return response;
                        }

                        // This runs only after all six inserts for the tag have succeeded, and its
                        // result is not checked.
                        funciones.SetNuevoNroTarja(sqlComando2, "Ultima_Tarja", "Ultima_Tarja", tarjaIdTarja, GuardarRecepcionSinPelonCamionCompletorequest.Cod_Tem);
                    TarjasCreadas++;
               }
                    // Reaching this point means the loop ran in full, so TarjasCreadas equals
                    // Envases, as in "4 de 4 tarjas creadas". Realizado is whatever ending the
                    // second transaction returns.
                    response.NumRecep=NumRecep;
                    response.MensajeSalida = TarjasCreadas.ToString() + " de " + Envases.ToString() + " tarjas creadas";
                    response.Realizado = objSQL.finTransaccion();
                }
              

            return response;
        }

        /// <summary>
        /// Reads one reception from SGN2_RecepcionSeca_EncabezadoDetalle, where each row pairs the
        /// header with one of its tags. Header fields are reassigned on every row and end with the
        /// last row's values, while each row adds one entry to listaDetalle. With no rows the
        /// response keeps its initial values and no MensajeSalida is set.
        /// </summary>
        public ResponseObtenerDatosRecepcion ObtenerDatosRecepcion(ObtenerDatosRecepcionRequest ObtenerDatosRecepcionrequest)
        {

            ResponseObtenerDatosRecepcion response=new ResponseObtenerDatosRecepcion();
            AccesoDatosSQL objSQL= new AccesoDatosSQL();
            DataTable dt=new DataTable();

            string StrSql = " SELECT Num_Recep,Cod_Tem,Fecha,Num_Guia,Rut_Chofer,Nom_Chofer,Patente,kilos_guia,Peso_Entrada,Peso_Salida,Num_Bultos,Humedad_Inicial, " +
                            " Cod_ClienteInt,Cod_OriDest,Nom_OriDest,Nom_ClienteInt ,Cod_Variedad,Des_Variedad,Cod_Especie,Des_Especie,Cod_Productor," +
                            " Nom_Productor,Cod_Predio,Nom_Predio,Cod_Producto,Des_Producto,Cod_Envase,Des_Envase,Tara_Envase,Id_Tarja, " +
                            "Peso_Neto,Peso_Bruto,Id_Planta,Cerrado " +
                            " FROM SGN2_RecepcionSeca_EncabezadoDetalle " +
                            "Where Cod_Tem=@Cod_Tem AND Id_Planta = @Id_Planta and Num_Recep=@Num_Recep"+
                            " Order by Num_Recep Desc";

            dt = objSQL.ejecutarSelectDt(StrSql, new SqlParameter("@Cod_Tem", ObtenerDatosRecepcionrequest.Cod_Tem ?? ""),
                                         new SqlParameter("@Id_Planta", ObtenerDatosRecepcionrequest.Id_Planta ?? ""), new SqlParameter("@Num_Recep", ObtenerDatosRecepcionrequest.NumRecep));
            foreach (DataRow row in dt.Rows)
            {
                
                response.Rut_Chofer = row["Rut_Chofer"].ToString();
                response.Nom_Chofer = row["Nom_Chofer"].ToString();
                response.Patente = row["Patente"].ToString();

                // Numeric columns go through ToString and Convert, so a NULL in any of them
                // becomes an empty string and the conversion throws FormatException.
                response.GuiaProductor = Convert.ToInt64(row["Num_Guia"].ToString());
                response.KilosGuia = Convert.ToDouble(row["kilos_guia"].ToString());
                response.PesoEntrada = Convert.ToDouble(row["Peso_Entrada"].ToString());
                response.PesoSalida = Convert.ToDouble(row["Peso_Salida"].ToString());
                response.Fecha = row["Fecha"].ToString();

                response.Cod_Origen = row["Cod_OriDest"].ToString();
                response.Nom_Origen = row["Nom_OriDest"].ToString();

                response.Cod_ClienteInt = row["Cod_ClienteInt"].ToString();
                response.Nom_ClienteInt = row["Nom_ClienteInt"].ToString();

                response.Cod_Especie = row["Cod_Especie"].ToString();
                response.Des_Especie = row["Des_Especie"].ToString();

                response.Cod_Variedad = row["Cod_Variedad"].ToString();
                response.Des_Variedad = row["Des_Variedad"].ToString();

                response.Cod_Productor = row["Cod_Productor"].ToString();
                response.Nom_Productor = row["Nom_Productor"].ToString();

                response.Cod_Predio = row["Cod_Predio"].ToString();
                response.Nom_Predio = row["Nom_Predio"].ToString();

                response.Cod_Producto = row["Cod_Producto"].ToString();
                response.Des_Producto = row["Des_Producto"].ToString();

                response.Cod_Envase = row["Cod_Envase"].ToString();
                response.Des_Envase = row["Des_Envase"].ToString();

                response.CantidadBultos = Convert.ToInt32(row["Num_Bultos"].ToString());
                response.HumedadInicial = Convert.ToDecimal(row["Humedad_Inicial"].ToString());

                ListadoTarjasVaciadasRecepcion l = new ListadoTarjasVaciadasRecepcion();
                l.Cod_Productor = row["Cod_Productor"].ToString();
                l.Des_Envase = row["Des_Envase"].ToString();
                l.Nom_Productor = row["Nom_Productor"].ToString();
                l.Id_Tarja = row["Id_Tarja"].ToString();
                l.Peso_Neto = Convert.ToDouble(row["Peso_Neto"].ToString());
                l.Peso_Bruto = Convert.ToDouble(row["Peso_Bruto"].ToString());

                response.listaDetalle.Add(l);
                response.MensajeSalida = dt.Rows.Count.ToString() + " Registros encontrados";


            }


            return response;
        }

        /// <summary>
        /// Spreads the weight measured for a reception evenly across its tags and adds the net
        /// total to the header, both in one transaction. The tare of the request's Cod_Envase is
        /// subtracted once per package before the result is divided by Cantidad.
        /// </summary>
        public ResponseActualizarPesosTarjaDetalle ActualizarPesosTarjaDetalle(ActualizarPesosTarjaDetalleRequest ActualizarPesosTarjaDetallerequest)
        {
            ResponseActualizarPesosTarjaDetalle response = new ResponseActualizarPesosTarjaDetalle();

            AccesoDatosSQL objSQL = new AccesoDatosSQL();
            SqlConnection conn = new SqlConnection();
            Funciones func = new Funciones();

            double Tara_Envase = 0;
            double Peso_Neto=0;

            RetornaDatoRequest RetornaDatorequest = new RetornaDatoRequest();
            ResponseRetornaDato ResponseRetornaDato = new ResponseRetornaDato();
            RetornaDatorequest.Tabla = "Envase with (nolock)";
            RetornaDatorequest.Campo = "isnull(Tara_Envase,0) as Tara_Envase";
            RetornaDatorequest.Filtro = "Cod_Envase = @Cod_Envase";

            // A missing envase row yields zero tare, so the whole net weight is split with no tare
            // taken off.
            ResponseRetornaDato = func.RetornaDato(RetornaDatorequest, new SqlParameter("@Cod_Envase", ActualizarPesosTarjaDetallerequest.Cod_Envase ?? ""));
            if (!ResponseRetornaDato.Valido)
            {
                Tara_Envase = 0;
            }
            else
            {
                Tara_Envase = Convert.ToDouble(ResponseRetornaDato.DatoCampo);
            }
            // Net weight per tag, worked through: with Peso_Entrada 1000, Peso_Salida 200, tare 10
            // and Cantidad 4, 1000 − 200 = 800, minus 10 × 4 leaves 760, and 760 / 4 gives 190.
            Peso_Neto = (ActualizarPesosTarjaDetallerequest.Peso_Entrada - ActualizarPesosTarjaDetallerequest.Peso_Salida);
            Peso_Neto = Peso_Neto - (Tara_Envase * ActualizarPesosTarjaDetallerequest.Cantidad);
            Peso_Neto = Peso_Neto / ActualizarPesosTarjaDetallerequest.Cantidad;

            conn = objSQL.iniTransaccionCon();
            SqlCommand sqlComando = new SqlCommand();
            sqlComando = objSQL.asignaTransaccionComando(sqlComando, conn);

            bool guardo = false;

            // TotalKilos is the net weight after tare, for example 190 × 4 = 760. It is added to
            // the header's existing Total_Kilos, so a second call for the same reception adds it
            // again.
            double TotalKilos = Peso_Neto * ActualizarPesosTarjaDetallerequest.Cantidad;



            //Actualiza Enc_Recep
            
            string Sql = "UPDATE Enc_Recep SET " +
                "Peso_Salida=" + ActualizarPesosTarjaDetallerequest.Peso_Salida.ToString().Replace(",", ".")+", " +
                "Total_Kilos = Total_Kilos + "+TotalKilos.ToString().Replace(",", ".")+" "+

                "WHERE Num_Recep = @Num_Recep AND Cod_Tem= @Cod_Tem AND Id_Planta = @Id_Planta" ;
            // Numbers are written into the SQL text. Replace turns a decimal comma produced by the
            // current culture into the dot SQL Server expects, so 190,5 becomes 190.5.
            objSQL.ejecutarQueryTransaccionRealizado(Sql, ref guardo, ParametrosPesos(ActualizarPesosTarjaDetallerequest));
            // When the header update fails, the method returns before any tag is touched.
            if (!guardo)
            {
                response.MensajeSalida = "Se Produjo un problema al actualizar registro de encabezado.";
                response.Realizado = false;
                return response;
            }

            // Every tag of the reception gets the same weights. Gross weight is net plus one
            // envase tare, for example 190 + 10 = 200.
            double Peso_Bruto = Peso_Neto + Tara_Envase;
            Sql= "UPDATE Tarjas SET "+
                "Peso_Neto = "+Peso_Neto.ToString().Replace(",", ".") + ", " +
                "Peso_Bruto = " + Peso_Bruto.ToString().Replace(",", ".") + " " +
               
                "WHERE Cod_Tem=@Cod_Tem and  Id_Tarja in (Select Id_Tarja from Det_Recep where Num_Recep = @Num_Recep AND Cod_Tem = @Cod_Tem AND Id_Planta = @Id_Planta)";
            // Realizado is decided by finTransaccion below, not by the guardo value from this
            // update.
            objSQL.ejecutarQueryTransaccionRealizado(Sql, ref guardo, ParametrosPesos(ActualizarPesosTarjaDetallerequest));
            
            if (objSQL.finTransaccion())
            {
                response.MensajeSalida = "Pesos actualizados correctamente.";
                response.Realizado = true;
            }
            else
            {
                response.MensajeSalida = "Se Produjo un problema al actualizar registro de pesos.";
                response.Realizado = false;
            }

            return response;
        }

        /// <summary>
        /// Prints one tag label on the network printer configured for 'CAJA'. The label combines
        /// request fields with the fruit state read for the reception, and the printer's outcome is
        /// reported in MensajeSalida and Realizado.
        /// </summary>
        public ResponseImprimirEtiquetaTarja ImprimirEtiquetaTarja(ImprimirEtiquetaTarjaRequest ImprimirEtiquetaTarjarequest)
        {
            ResponseImprimirEtiquetaTarja response = new ResponseImprimirEtiquetaTarja();

            Funciones func = new Funciones();
            RetornaDatoRequest RetornaDatorequest = new RetornaDatoRequest();
            ResponseRetornaDato ResponseRetornaDato = new ResponseRetornaDato();

            string IpImpresora = "";
            // The printer address and port come from the PC_Etiquetadora row for 'CAJA' and 'RED',
            // read in two lookups with the same filter. With no such row, an empty address and
            // port 0 are passed on to Impresion.
            RetornaDatorequest.Tabla = "PC_Etiquetadora with (nolock)";
            RetornaDatorequest.Campo = "IP_Impresora";
            RetornaDatorequest.Filtro = "Uso_Impresora='CAJA' and Tipo_Impresora='RED'";
            ResponseRetornaDato = func.RetornaDato(RetornaDatorequest);
            if (ResponseRetornaDato.Valido)
            {
                IpImpresora = ResponseRetornaDato.DatoCampo;
            }

            int PuertoImpresora = 0;
            RetornaDatorequest.Tabla = "PC_Etiquetadora with (nolock)";
            RetornaDatorequest.Campo = "Puerto_Impresora";
            RetornaDatorequest.Filtro = "Uso_Impresora='CAJA' and Tipo_Impresora='RED'";
            ResponseRetornaDato = func.RetornaDato(RetornaDatorequest);
            if (ResponseRetornaDato.Valido)
            {
                PuertoImpresora = Convert.ToInt32(ResponseRetornaDato.DatoCampo);
            }

            #region Variables Etiqueta
            string EstadoFruta="";
            // Num_Lote is used as the reception number here, and EstadoFruta stays empty when no
            // row matches.
            RetornaDatorequest.Tabla = "SGN2_RecepcionSeca_EncabezadoDetalle with (nolock)";
            RetornaDatorequest.Campo = "Top 1 Des_Estado";
            RetornaDatorequest.Filtro = "Num_Recep=@Num_Recep and Cod_Tem=@Cod_Tem and Id_Planta=@Id_Planta";
            ResponseRetornaDato = func.RetornaDato(RetornaDatorequest, new SqlParameter("@Num_Recep", ImprimirEtiquetaTarjarequest.Num_Lote),
                                                   new SqlParameter("@Cod_Tem", ImprimirEtiquetaTarjarequest.Cod_Tem ?? ""), new SqlParameter("@Id_Planta", ImprimirEtiquetaTarjarequest.Id_Planta ?? ""));
            if (ResponseRetornaDato.Valido)
            {
                EstadoFruta = ResponseRetornaDato.DatoCampo;
            }
            #endregion

            // GenerarEtiquetaZPL builds the label text. The lot appears as "RE " plus the number,
            // so Num_Lote 57 gives "RE 57", and the package total appears as "TOT BULTOS: " plus
            // TotalBins.
            string EtiquetaZPL = func.GenerarEtiquetaZPL(ImprimirEtiquetaTarjarequest.Productor, ImprimirEtiquetaTarjarequest.Variedad, ImprimirEtiquetaTarjarequest.Producto, ImprimirEtiquetaTarjarequest.Peso, ImprimirEtiquetaTarjarequest.Tarja, ImprimirEtiquetaTarjarequest.Cod_Productor, "RE " + ImprimirEtiquetaTarjarequest.Num_Lote.ToString(), "", ImprimirEtiquetaTarjarequest.Fecha, EstadoFruta, ImprimirEtiquetaTarjarequest.Nom_ClienteInt, "TOT BULTOS: " + ImprimirEtiquetaTarjarequest.TotalBins, 0, ImprimirEtiquetaTarjarequest.Num_Lote, 1, ImprimirEtiquetaTarjarequest.Cod_Tem);
            Impresion impresion = new Impresion();
            ImprimirEtiquetaZPLRequest ImprimirEtiquetaZPLrequest = new ImprimirEtiquetaZPLRequest();
            ResultadoImprimirEtiquetaZPL ResultadoImprimirEtiquetaZPL = new ResultadoImprimirEtiquetaZPL();

            ImprimirEtiquetaZPLrequest.IpImpresora = IpImpresora;
            ImprimirEtiquetaZPLrequest.PuertoImpresora = PuertoImpresora;
            ImprimirEtiquetaZPLrequest.ZplEtiqueta = EtiquetaZPL;

            // The printer's message is returned in both outcomes, and Realizado mirrors realizado.
            ResultadoImprimirEtiquetaZPL = impresion.ImprimirEtiquetaZPL(ImprimirEtiquetaZPLrequest);
            if (ResultadoImprimirEtiquetaZPL.realizado)
            {
                response.MensajeSalida = ResultadoImprimirEtiquetaZPL.mensaje;
                response.Realizado = true;
            }
            else
            {
                response.MensajeSalida = ResultadoImprimirEtiquetaZPL.mensaje;
                response.Realizado = false;
            }


            return response;
        }

        /// <summary>
        /// Values of the reception, and of the tag being created, as parameters of the statements that save them.
        /// </summary>
        private static SqlParameter[] ParametrosRecepcion(GuardarRecepcionSinPelonCamionCompletoRequest request, long NumRecep, string Id_Tarja = "",
                                                          string Fecha_Tarja = "", string Cod_Base = "", string Prod_Cod_Productor = "", string Prod_Cod_Predio = "")
        {
            // Each statement in the save receives this whole array and uses only the names it
            // references. A fresh array is built on every call because a SqlParameter can belong
            // to only one command's parameter collection at a time.
            return new SqlParameter[] {
                new SqlParameter("@Num_Recep", NumRecep),
                new SqlParameter("@Cod_Tem", request.Cod_Tem ?? ""),
                new SqlParameter("@Id_Planta", request.Id_Planta ?? ""),
                new SqlParameter("@Fecha", request.Fecha ?? ""),
                new SqlParameter("@Num_Guia", request.GuiaProductor),
                new SqlParameter("@Cod_Bodega", request.Cod_Bodega ?? ""),
                new SqlParameter("@Cod_Productor", request.Cod_Productor ?? ""),
                new SqlParameter("@Cod_Predio", request.Cod_Predio ?? ""),
                new SqlParameter("@Cod_Variedad", request.Cod_Variedad ?? ""),
                new SqlParameter("@Cod_Producto", request.Cod_Producto ?? ""),
                new SqlParameter("@Cod_Estado", request.Cod_Estado ?? ""),
                new SqlParameter("@Kilos_Guia", request.KilosGuia),
                new SqlParameter("@Num_Bultos", request.CantidadBultos),
                new SqlParameter("@Patente", request.Patente ?? ""),
                new SqlParameter("@Rut_Chofer", request.Rut_Chofer ?? ""),
                new SqlParameter("@Nom_Chofer", request.Nom_Chofer ?? ""),
                new SqlParameter("@Humedad_Inicial", request.HumedadInicial),
                new SqlParameter("@Cod_Envase", request.Cod_Envase ?? ""),
                new SqlParameter("@Peso_Entrada", request.PesoEntrada),
                new SqlParameter("@Cod_ClienteInt", request.Cod_ClienteInt ?? ""),
                new SqlParameter("@Cod_OriDest", request.Cod_Origen ?? ""),
                new SqlParameter("@Id_Tarja", Id_Tarja),
                new SqlParameter("@Fecha_Tarja", Fecha_Tarja),
                new SqlParameter("@Cod_Base", Cod_Base ?? ""),
                new SqlParameter("@Prod_Cod_Productor", Prod_Cod_Productor ?? ""),
                new SqlParameter("@Prod_Cod_Predio", Prod_Cod_Predio ?? "") };
        }

        /// <summary>
        /// Reception, season and plant whose weights are updated, as parameters.
        /// </summary>
        private static SqlParameter[] ParametrosPesos(ActualizarPesosTarjaDetalleRequest request)
        {
            // Both updates in ActualizarPesosTarjaDetalle get their own array from this helper,
            // for the same single-collection rule.
            return new SqlParameter[] {
                new SqlParameter("@Num_Recep", request.NumRecep),
                new SqlParameter("@Cod_Tem", request.Cod_Tem ?? ""),
                new SqlParameter("@Id_Planta", request.Id_Planta ?? "") };
        }
    }
}
