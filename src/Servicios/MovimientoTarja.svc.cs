/*
 * Handles tarja moves between bodegas: it lists the latest movement headers, lists the tarjas in
 * one movement, and moves a single tarja. The listings run a SELECT built from escaped request
 * values and map each row; the header listing also runs one extra query per header to find a
 * destination bodega. MoverTarja runs a chain of existence and state checks through Funciones, and
 * each failed check returns Realizado false with its own message before anything is written. Only
 * after every check passes does it open one transaction on its AccesoDatosSQL to insert a header
 * when needed, insert the detail and update the tarja. Every call creates its own AccesoDatosSQL,
 * so no instance is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using VelviTra.Modelo;
using System.Data;
using VelviTra.Clases;

namespace VelviTra.Servicios
{
    public class MovimientoTarja : IMovimientoTarja
    {
        /// <summary>
        /// Returns at most ten movement headers for a season and plant, highest Nro_MovimientoTarja
        /// first, with the responsible person's name taken from Personal through Cod_Persona. The
        /// INNER JOIN drops any header whose Cod_Persona has no Personal row.
        /// </summary>
        public ResponseListadoPrincipalMovimientoTarja ListadoPrincipalMovimientoTarja(ListadoPrincipalMovimientoTarjaRequest ListadoPrincipalMovimientoTarjarequest)
        {
            ResponseListadoPrincipalMovimientoTarja ResponseListadoPrincipalMovimientoTarja = new ResponseListadoPrincipalMovimientoTarja();

            AccesoDatosSQL db = new AccesoDatosSQL();
            DataTable dataTable = new DataTable();

            //Pedir a la base de dato el listado
            string strSQl = (" SELECT top 10 Enc_MovimientoTarja.Nro_MovimientoTarja, Enc_MovimientoTarja.FechaHora,  Enc_MovimientoTarja.Cod_Persona, Personal.Des_Personal, Enc_MovimientoTarja.Nombre_Pc " +
				 " FROM Enc_MovimientoTarja INNER JOIN " +
                 " Personal ON Enc_MovimientoTarja.Cod_Persona = Personal.Cod_Personal " +
             " Where Enc_MovimientoTarja.Cod_Tem= '" + EscaparSql(ListadoPrincipalMovimientoTarjarequest.Cod_Tem) +
             "' and Enc_MovimientoTarja.Id_Planta='" + EscaparSql(ListadoPrincipalMovimientoTarjarequest.Id_Planta) + "' " +  
             " Order by Enc_MovimientoTarja.Nro_MovimientoTarja Desc");

            dataTable = db.ejecutarSelectDt(strSQl);

            // When no header matches, one row built from literal values is added, with Valido
            // false and a message saying one record was found. Callers must check Valido, not the
            // list length, to know whether real movements exist.
            if (dataTable.Rows.Count == 0)
            {
                ListadoMovimientoTarja obj = new ListadoMovimientoTarja();

                obj.Nro_MovimientoTarja = 1;
                obj.Fecha = DateTime.Now.ToString();
                obj.Des_Responsable = "Pedrito Pingón";
                obj.Equipo = "Equipo 1";
                obj.Cod_BodegaDestino = "Cod XXXXXX";
                obj.Des_BodegaDestino = "Bodega XXXXXX";

                // Agregar el objeto a la lista de resultado
                ResponseListadoPrincipalMovimientoTarja.lista.Add(obj);
                ResponseListadoPrincipalMovimientoTarja.MensajeSalida = "1 Registro de prueba encontrados";
                ResponseListadoPrincipalMovimientoTarja.Valido = false;
            }

            // With rows present this loop sets Valido true; with none it does nothing and the
            // literal row above is what the caller receives.
            foreach (DataRow row in dataTable.Rows)
            {
                ListadoMovimientoTarja obj = new ListadoMovimientoTarja();
                obj.Nro_MovimientoTarja = Convert.ToInt64(row["Nro_MovimientoTarja"].ToString());
                obj.Fecha = row["FechaHora"].ToString();
                obj.Des_Responsable = row["Des_Personal"].ToString();
                obj.Equipo = row["Nombre_Pc"].ToString();

                // A second query per header fetches a destination bodega. Top 1 keeps a single
                // detail row, so a movement whose tarjas went to several bodegas shows only one of
                // them, and with no ORDER BY which one is not fixed. With no detail rows, the two
                // bodega fields stay unset.
                DataTable dataTable2 = new DataTable();
                // The movement number was already parsed into a long, so it goes into the filter
                // unquoted.
                string strSQl2 = (" select top 1 Det_MovimientoTarja.Cod_BodegaDestino, Bodega.Des_Bodega "+
                                  " from Det_MovimientoTarja inner join bodega on Det_MovimientoTarja.Cod_BodegaDestino=bodega.Cod_Bodega " +
                                  " where Det_MovimientoTarja.Nro_MovimientoTarja=" + obj.Nro_MovimientoTarja.ToString());

                dataTable2 = db.ejecutarSelectDt(strSQl2);
                foreach (DataRow row2 in dataTable2.Rows)
                {
                    obj.Cod_BodegaDestino = row2["Cod_BodegaDestino"].ToString();
                    obj.Des_BodegaDestino = row2["Des_Bodega"].ToString();
                }

                // Agregar el objeto a la lista de resultado
                ResponseListadoPrincipalMovimientoTarja.lista.Add(obj);
                // The message reports the header count, which is at most 10 because of top 10.
                ResponseListadoPrincipalMovimientoTarja.MensajeSalida = dataTable.Rows.Count.ToString() + " Registros encontrados";
                ResponseListadoPrincipalMovimientoTarja.Valido = true;
            }



            return ResponseListadoPrincipalMovimientoTarja;
        }
        /// <summary>
        /// Lists the tarjas recorded in one movement, ordered by Id_Tarja, with the descriptions of
        /// the origin bodega, envase and producto. The INNER JOINs leave out any detail row whose
        /// Bodega_Origen, Cod_Producto or Cod_Envase has no matching row.
        /// </summary>
        public ResponseListadoTarjasMovidas ListadoTarjasMovidas(ListadoTarjasMovidasRequest ListadoTarjasMovidasrequest)
        {
            ResponseListadoTarjasMovidas ResponseListadoTarjasMovidas = new ResponseListadoTarjasMovidas();

            AccesoDatosSQL db = new AccesoDatosSQL();
            DataTable dataTable = new DataTable();

            //Pedir a la base de dato el listado
            string strSQl = (" SELECT  Det_MovimientoTarja.Id_Tarja, Bodega.Des_Bodega, Envase.Des_Envase, Producto.Des_Producto,  Det_MovimientoTarja.Peso_Neto " +
   							 " FROM Det_MovimientoTarja INNER JOIN " +               	
                             " Bodega ON Det_MovimientoTarja.Bodega_Origen = Bodega.Cod_Bodega INNER JOIN " +
                             " Producto ON Det_MovimientoTarja.Cod_Producto = Producto.Cod_Producto INNER JOIN " +
                             " Envase ON Det_MovimientoTarja.Cod_Envase = Envase.Cod_Envase " +
                             " Where Det_MovimientoTarja.Nro_MovimientoTarja=" + ListadoTarjasMovidasrequest.Nro_MovimientoTarja.ToString() + " order by Det_MovimientoTarja.Id_Tarja");

            dataTable = db.ejecutarSelectDt(strSQl);

           // Same rule as the header listing: with no rows a single literal row is returned with
           // Valido false, so Valido, not the list, tells whether the movement has tarjas.
           if (dataTable.Rows.Count == 0)
            {
                ListadoTarjasMovidas obj = new ListadoTarjasMovidas();

                obj.Id_Tarja = "000000xxxx";
                obj.Des_BodegaOrigen = "Bodega de prueba";
                obj.Des_Envase = "Envase 1";
                obj.Des_Producto = "Producto 1";
                obj.Kilos = 1000;

                // Agregar el objeto a la lista de resultado
                ResponseListadoTarjasMovidas.lista.Add(obj);
                ResponseListadoTarjasMovidas.MensajeSalida = "1 Registro de prueba encontrados";
                ResponseListadoTarjasMovidas.Valido = false;
            } 

            foreach (DataRow row in dataTable.Rows)
            {
                ListadoTarjasMovidas obj = new ListadoTarjasMovidas();

                obj.Id_Tarja = row["Id_Tarja"].ToString();
                obj.Des_BodegaOrigen = row["Des_Bodega"].ToString();
                obj.Des_Envase = row["Des_Envase"].ToString();
                obj.Des_Producto = row["Des_Producto"].ToString();
                // Kilos is a decimal here, parsed from the text of Peso_Neto in the current
                // culture; MoverTarja writes this column with a dot as separator.
                obj.Kilos = Convert.ToDecimal(row["Peso_Neto"].ToString());

                // Agregar el objeto a la lista de resultado
                ResponseListadoTarjasMovidas.lista.Add(obj);
                ResponseListadoTarjasMovidas.MensajeSalida = dataTable.Rows.Count.ToString() + " Registros encontrados";
                ResponseListadoTarjasMovidas.Valido = true;
            }



            return ResponseListadoTarjasMovidas;
        }

        private Dictionary<string, string> ValidarEstibaBodega(string Cod_Bodega, int Banda, int Piso, int Altura, AccesoDatosSQL db)
        {
            Dictionary<String, string> Dicc = new Dictionary<string, string>();

            //Si la posición es 0, indica que es un pallet nuevo.
            if (Banda == 0 && Piso == 0 && Altura == 0)
            {
                //Nuevo pallet
                Dicc.Add("ok", "1");
                return Dicc;
            }

            return null;
        }

        /// <summary>
        /// Moves one tarja to CodBodegaDestino at position Banda, Piso and Altura. A
        /// Nro_MovimientoTarja of 0 opens a new movement and a positive one adds to an existing
        /// movement. The checks run in order and the first to fail returns: the tarja exists in the
        /// season, the position is valid, the movement exists, the tarja is still in stock, the
        /// tarja is in the plant, it is not already in this movement, the destination differs from
        /// its current bodega, and the user has personnel. Writes happen only after all of these
        /// pass.
        /// </summary>
        public ResponseMoverTarja MoverTarja(MoverTarjaRequest MoverTarjarequest)
        {
            ResponseMoverTarja ResponseMoverTarja = new ResponseMoverTarja();

            AccesoDatosSQL db = new AccesoDatosSQL();
            DataTable dataTable = new DataTable();
            // Funciones supplies ValidarExiste, ValidarPosicionBodega and RetornaDato, which the
            // checks below call with a table text and a filter text.
            Funciones funcion = new Funciones();

            string strSQL = "";

            ValidarExisteRequest ValidarExisterequest = new ValidarExisteRequest();
            ResponseValidarExiste responseValidarExiste = new ResponseValidarExiste();

            // The nolock hint travels inside the Tabla text. This first check uses only Id_Tarja
            // and Cod_Tem; the plant is checked later, when the tarja's data is loaded.
            ValidarExisterequest.Tabla = "Tarjas with (nolock)";
            ValidarExisterequest.Filtro = "Id_Tarja='" + EscaparSql(MoverTarjarequest.Id_Tarja) + "' AND Cod_Tem = '" + EscaparSql(MoverTarjarequest.Cod_Tem) + "'";
            responseValidarExiste = funcion.ValidarExiste(ValidarExisterequest);
            //Validar si existe la tarja
            if (!responseValidarExiste.Existe)
            {

                ResponseMoverTarja.Realizado = false;
                ResponseMoverTarja.MensajeSalida = "La Tarja " + MoverTarjarequest.Id_Tarja + " no existe";
                return ResponseMoverTarja;

            }

            // Only the position check runs inside try. Any exception from ValidarPosicionBodega
            // turns into the fixed message "Algo fallo" with Realizado false, so its details don't
            // reach the caller.
            try
            {
                //Validar posición de pallet
                ValidacionPosicionBodegaRequest ValidacionPosicionBodegarequest = new ValidacionPosicionBodegaRequest();
                ResponseValidacionPosicionBodega ResponseValidacionPosicionBodega = new ResponseValidacionPosicionBodega();

                ValidacionPosicionBodegarequest.CodBodega = MoverTarjarequest.CodBodegaDestino;
                ValidacionPosicionBodegarequest.Banda = MoverTarjarequest.Banda;
                ValidacionPosicionBodegarequest.Piso = MoverTarjarequest.Piso;
                ValidacionPosicionBodegarequest.Altura = MoverTarjarequest.Altura;

                ResponseValidacionPosicionBodega = funcion.ValidarPosicionBodega(ValidacionPosicionBodegarequest);
                if (!ResponseValidacionPosicionBodega.Valido)
                {
                    ResponseMoverTarja.Realizado = false;
                    ResponseMoverTarja.MensajeSalida = ResponseValidacionPosicionBodega.MensajeSalida;
                    return ResponseMoverTarja;
                }

            }
            catch (Exception)
            {
                ResponseMoverTarja.Realizado = false;
                ResponseMoverTarja.MensajeSalida = "Algo fallo";
                return ResponseMoverTarja;
            }


           //Validar si nro de movimiento es valido 
            if (MoverTarjarequest.Nro_MovimientoTarja>0)
            {
                ValidarExisterequest = new ValidarExisteRequest();
                responseValidarExiste = new ResponseValidarExiste();

                ValidarExisterequest.Tabla = "Enc_MovimientoTarja with (nolock)";
                ValidarExisterequest.Filtro = "Cod_Tem = '" + EscaparSql(MoverTarjarequest.Cod_Tem) + "' and Nro_MovimientoTarja=" + MoverTarjarequest.Nro_MovimientoTarja.ToString() ;
                responseValidarExiste = funcion.ValidarExiste(ValidarExisterequest);
                if (!responseValidarExiste.Existe)
                {

                    ResponseMoverTarja.Realizado = false;
                    ResponseMoverTarja.MensajeSalida = "El número de movimiento enviado : "+ MoverTarjarequest.Nro_MovimientoTarja.ToString()+" no es válido"; 
                    return ResponseMoverTarja;

                }

            }
            //Validar si tarja si fue  despachada 
            ValidarExisterequest.Tabla = "Tarjas with (nolock)";
            // This reuses whichever request object an earlier check last set, but Tabla and Filtro
            // are both overwritten. A tarja counts as out of stock when Tip_Proc_Final is
            // non-empty; a NULL Tip_Proc_Final fails the <> test in SQL and so counts as in stock.
            ValidarExisterequest.Filtro = "Id_Tarja='" + EscaparSql(MoverTarjarequest.Id_Tarja) + "' AND Cod_Tem = '" + EscaparSql(MoverTarjarequest.Cod_Tem) + "' and Tip_Proc_Final<>''";
            if (funcion.ValidarExiste(ValidarExisterequest).Existe)
            {

                ResponseMoverTarja.Realizado = false;
                ResponseMoverTarja.MensajeSalida = "La Tarja " + MoverTarjarequest.Id_Tarja + " no se encuentra en stock";
                return ResponseMoverTarja;

            }

            // oTarja collects the stored values of the tarja that the detail insert copies:
            // product, envase, weight, count, variety, producer, date and current bodega.
            xTarja oTarja = new xTarja();

            // Loads the tarja for its season and plant, joined to Variedad and Producto. isnull
            // turns a null Peso_Neto into 0, and a tarja whose variety or product has no matching
            // row returns nothing, so it is reported as not in the plant.
            strSQL = (" SELECT  isnull(Tarjas.Peso_Neto,0) as Peso_Neto,Tarjas.Num_Envases,Tarjas.Cod_Variedad,Tarjas.Cod_Productor,Tarjas.Cod_Bodega,Tarjas.Fecha_Tarja, Tarjas.Cod_Producto, Tarjas.Cod_Envase, Tarjas.Estado_Inspeccion, Variedad.Cod_Especie, Producto.Cod_SubEsp, Tarjas.Id_Planta_Actual " +
                      " from Tarjas  inner join Variedad on Tarjas.Cod_Variedad=Variedad.Cod_Variedad inner join Producto on Tarjas.cod_producto=Producto.cod_producto " +
                      " Where Tarjas.Id_Tarja='" + EscaparSql(MoverTarjarequest.Id_Tarja) + "' AND Cod_Tem='" + EscaparSql(MoverTarjarequest.Cod_Tem) + "' AND Id_Planta = '" + EscaparSql(MoverTarjarequest.Id_Planta) + "'");
            dataTable = db.ejecutarSelectDt(strSQL);
            // Should several rows come back, each pass overwrites oTarja and the last row's values
            // are kept.
            foreach (DataRow row in dataTable.Rows)
            {
                oTarja.CodProducto = row["Cod_Producto"].ToString();
                oTarja.CodEnvase = row["Cod_Envase"].ToString();
                oTarja.EstadoInspec = Convert.ToInt32(row["Estado_Inspeccion"].ToString());
                oTarja.CodEspecie = row["Cod_Especie"].ToString();
                oTarja.IdPlantaActual = row["Id_Planta_Actual"].ToString();
                oTarja.CodSubEspecie = Convert.ToInt32(row["Cod_SubEsp"].ToString()); 
                oTarja.FechaTarja = row["Fecha_Tarja"].ToString();
                oTarja.CodBodega= row["Cod_Bodega"].ToString();
                oTarja.PesoNeto = Convert.ToDecimal(row["Peso_Neto"].ToString());
                oTarja.NumEnvases = Convert.ToInt32(row["Num_Envases"].ToString());
                oTarja.CodVariedad = row["Cod_Variedad"].ToString();
                oTarja.CodProductor = row["Cod_Productor"].ToString();
            }
            // Checked after the loop: with no row, oTarja keeps its defaults, and returning here
            // keeps them out of the insert.
            if (dataTable.Rows.Count == 0)
            {
                ResponseMoverTarja.Realizado = false;
                ResponseMoverTarja.MensajeSalida = "La Tarja " + MoverTarjarequest.Id_Tarja + " no se encuentra en la planta";
                return ResponseMoverTarja;
            }

            //Validar si la tarja ya ha sido movida
            ValidarExisterequest = new ValidarExisteRequest();
            responseValidarExiste = new ResponseValidarExiste();

            ValidarExisterequest.Tabla = "Det_MovimientoTarja with (nolock)";
            // The same tarja may appear in other movements; only a repeat within the requested
            // movement number is refused.
            ValidarExisterequest.Filtro = "Id_Tarja='" + EscaparSql(MoverTarjarequest.Id_Tarja) + "' AND Cod_Tem = '" + EscaparSql(MoverTarjarequest.Cod_Tem) + "' and Nro_MovimientoTarja=" + MoverTarjarequest.Nro_MovimientoTarja.ToString();
            if (funcion.ValidarExiste(ValidarExisterequest).Existe)
            {

                ResponseMoverTarja.Realizado = false;
                ResponseMoverTarja.MensajeSalida = "La Tarja " + MoverTarjarequest.Id_Tarja + " ya fué ingresada en este numero de movimiento";
                return ResponseMoverTarja;

            }

            //Validar si la misma bodega 
            if (MoverTarjarequest.CodBodegaDestino== oTarja.CodBodega)
            {
                // String == compares ordinally, so codes that differ only in case or trailing
                // spaces count as different bodegas and the move goes ahead.
                ResponseMoverTarja.Realizado = false;
                ResponseMoverTarja.MensajeSalida = "La Tarja "+ MoverTarjarequest.Id_Tarja+ " ya se encuentra en la bodega seleccionada";
                return ResponseMoverTarja;
            }


            // The movement number that the detail row and the response use: either the new
            // header's id or the number sent in.
            long LNro_MovimientoTarja = 0;
            if (MoverTarjarequest.Nro_MovimientoTarja == 0)
            {
                string strCodPersonal = "";

                RetornaDatoRequest retornaDatorequest = new RetornaDatoRequest();
               ResponseRetornaDato responseRetornaDato = new ResponseRetornaDato();
                retornaDatorequest.Tabla = "Usuarios with (nolock)";
                retornaDatorequest.Campo = "Cod_Personal";
                // The personnel code comes from Usuarios by Cod_Usuario. A failed lookup and an
                // empty value both stop the move with the same message, before any transaction
                // starts.
                retornaDatorequest.Filtro = "Cod_Usuario='" + EscaparSql(MoverTarjarequest.CodUsuario) + "'";

                responseRetornaDato = funcion.RetornaDato(retornaDatorequest);
                if (responseRetornaDato.Valido)
                {
                    if (responseRetornaDato.DatoCampo != string.Empty)
                    {
                        strCodPersonal = responseRetornaDato.DatoCampo;
                    }
                    else
                    {
                        ResponseMoverTarja.Realizado = false;
                        ResponseMoverTarja.MensajeSalida = "El usuario no tiene un Personal asociado.";
                        return ResponseMoverTarja;
                    }
                }
                else
                {
                    ResponseMoverTarja.Realizado = false;
                    ResponseMoverTarja.MensajeSalida = "El usuario no tiene un Personal asociado.";
                    return ResponseMoverTarja;
                }


                //Crear cabecera de movimiento de tarja
                db.iniTransaccion();
                // The header is written inside the transaction opened just above, with the
                // server's local time formatted yyyyMMdd HH:mm:ss, the personnel code found above,
                // and the request's Equipo, plant and season.
                string strEnc_MovimientoTarja = (" Insert Into Enc_MovimientoTarja (FechaHora,Cod_Persona,Nombre_Pc,Id_Planta,Cod_Tem) " +
                                 " Values ('" + DateTime.Now.ToString("yyyyMMdd HH:mm:ss") + "','" + EscaparSql(strCodPersonal) + "', '" + EscaparSql(MoverTarjarequest.Equipo) + "','" + EscaparSql(MoverTarjarequest.Id_Planta) + "','" + EscaparSql(MoverTarjarequest.Cod_Tem) + "')");
                db.ejecutarQueryTransaccion(strEnc_MovimientoTarja);

                // Read after the insert and through the same db object, so the number refers to
                // the header just written; idtrx receives the table name and key column name.
                LNro_MovimientoTarja = Convert.ToInt64(db.idtrx("Enc_MovimientoTarja", "Nro_MovimientoTarja"));
            }
            else
            {
                // The existing-movement branch also opens the transaction, so both branches reach
                // the detail insert with a transaction started and LNro_MovimientoTarja set.
                db.iniTransaccion();
                LNro_MovimientoTarja = MoverTarjarequest.Nro_MovimientoTarja;
            }

            //Crear detalle de movimiento de tarja
            string strDet_MovimientoTarja = (" Insert Into Det_MovimientoTarja (Nro_MovimientoTarja,Id_Tarja,Cod_Tem,Fecha_Tarja,Peso_Neto,Cod_Envase,Num_Envases,Bodega_Origen,Cod_Producto,Cod_Variedad,Cod_Productor, Id_Planta_Origen,Id_PlantaDestino,Cod_BodegaDestino) " +
                                " Values (" + LNro_MovimientoTarja.ToString() + ", '" + EscaparSql(MoverTarjarequest.Id_Tarja) + "','" + EscaparSql(MoverTarjarequest.Cod_Tem) + "'" +
                                ",'" + EscaparSql(oTarja.FechaTarja) + "'," + oTarja.PesoNeto.ToString().Replace(',', '.') + ", '" + EscaparSql(oTarja.CodEnvase) + "'," + oTarja.NumEnvases.ToString() +
                                ",'" + EscaparSql(oTarja.CodBodega) + "','" + EscaparSql(oTarja.CodProducto) + "','" + EscaparSql(oTarja.CodVariedad) + "','" + EscaparSql(oTarja.CodProductor) + "'" +
                                ",'" + EscaparSql(MoverTarjarequest.Id_Planta) + "','" + EscaparSql(MoverTarjarequest.Id_Planta) + "','" + EscaparSql(MoverTarjarequest.CodBodegaDestino) + "')");
            // The detail copies the tarja's stored data and records its current bodega as
            // Bodega_Origen. Id_Planta_Origen and Id_PlantaDestino both get the request's
            // Id_Planta. Commas in PesoNeto become dots, so 1234,5 formatted under a comma culture
            // becomes the SQL number 1234.5.
            db.ejecutarQueryTransaccion(strDet_MovimientoTarja);

            //Actualizar ficha de tarja con nueva bodega
            string strUpdate = (" Update TT Set Cod_Bodega='" + EscaparSql(MoverTarjarequest.CodBodegaDestino) + "', Bod_Calle = " + MoverTarjarequest.Banda.ToString() + ", Bod_Profundidad = " + MoverTarjarequest.Piso.ToString() + ", Bod_Altura = " + MoverTarjarequest.Altura.ToString() + " from  Tarjas  as TT Where id_tarja='" + EscaparSql(MoverTarjarequest.Id_Tarja) + "' and Cod_Tem='" + EscaparSql(MoverTarjarequest.Cod_Tem) + "' and Id_Planta_Actual = '"+ EscaparSql(MoverTarjarequest.Id_Planta) + "'");
            // Sets the tarja's new bodega and position, mapping Banda to Bod_Calle, Piso to
            // Bod_Profundidad and Altura to Bod_Altura. The row is matched on Id_Planta_Actual,
            // whereas the load above filtered on Id_Planta.
            db.ejecutarQueryTransaccion(strUpdate);


            // The movement number is returned whether or not the transaction reports success.
            ResponseMoverTarja.Nro_MovimientoTarjaCreado = LNro_MovimientoTarja;
            // Realizado is the boolean finTransaccion returns, and the output message is chosen
            // from it.
            ResponseMoverTarja.Realizado = db.finTransaccion();
            if (ResponseMoverTarja.Realizado)
            {
                ResponseMoverTarja.MensajeSalida = "Mover tarja realizado con éxito";
            }
            else
            {
                ResponseMoverTarja.MensajeSalida = "Se produjo un error al mover tarja";
            }

            return ResponseMoverTarja;
        }

        /// <summary>
        /// Doubles every single quote so text can sit inside a quoted SQL literal, as in the
        /// Listado service; null becomes an empty string.
        /// </summary>
        private static string EscaparSql(object valor)
        {
            return Convert.ToString(valor).Replace("'", "''");
        }

    }
}
