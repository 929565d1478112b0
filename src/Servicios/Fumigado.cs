/*
 * Backs the fumigation screens by building SQL text, running it through AccesoDatosSQL and copying
 * each DataRow into response objects. Text parameters go through EscaparSql before they are
 * spliced into the statements, and numeric parameters are appended with ToString.
 * ListadoPrincipalFumigado and ListadoTarjasVaciadasFumigado read views of open fumigations and of
 * the tarjas already emptied into one. ListadoTarjasaVaciarFumigadoPorTipo and
 * ValidarNumeroRecepcionPorTipo share the same two join-and-filter pairs, so a number that passes
 * validation also returns rows from the listing. InsertarDetalle collects the destination, the
 * current position and the lot through Funciones, then writes a detail row and moves the tarja in
 * one transaction.
 */
using System;
using System.Data;
using VelviTra.Clases;
using VelviTra.Modelo;
using System.Web;
using System.Data.SqlClient;
using VelviTra.Servicios;

namespace VelviTra.Servicios
{
    public class Fumigado : IFumigado
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal. For
        /// example, a'b becomes a''b. Null is returned as null, and concatenating it adds no
        /// characters.
        /// </summary>
        private static string EscaparSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Returns one item per open fumigation for the given Cod_Tem and Id_Planta, newest first.
        /// The list is empty when nothing matches, and Valido and MensajeSalida are never set by
        /// this method.
        /// </summary>
        public ResponseListadoPrincipalFumigado ListadoPrincipalFumigado(ListadoPrincipalFumigadoRequest ListadoFumigadorequest)
        {
            ResponseListadoPrincipalFumigado response = new ResponseListadoPrincipalFumigado();
            AccesoDatosSQL conn = new AccesoDatosSQL();

            string query;

            // Rows whose Cerrado is NULL or 0 count as open. Grouping on every descriptive column
            // collapses the view to one row per fumigation and sums Total_Tarjas and Peso. For
            // example, two view rows for fumigation 15 with 4 and 6 tarjas become one item with
            // Total_Tarjas 10. Fecha_Inicio is converted with style 103 (dd/mm/yyyy) so the sort
            // uses a real date and not the text, and Hora_Inicio is added to it to form the sort
            // key.
            query =
                        " SELECT "
                      + "Num_Fumigado,"
                      + "Fecha_Inicio, "
                      + "Hora_Inicio, "
                      + "Fecha_Termino, "
                      + "Hora_Termino, "
                      + "Des_Bodega, "
                      + "Orden_Trabajo, "
                      + "Agente, "
                      + "Dosis,  "
                      + "Cod_Personal, "
                      + "Cod_Bodega, "
                      + "Cod_Tem, "
                      + "Id_Planta, "
                      + "Cerrado, "
                      + "Sum(Total_Tarjas) as Total_Tarjas, "
                      + "EstadoMostrar, "
                      + "Cod_ClienteInt ,"
                      + "Nom_ClienteInt, "
                      + "Sum(Peso) as Peso "
                      + "From SGN2_ProcesoFumigado_Listado Where isnull(Cerrado,0)=0  and Cod_Tem='" + EscaparSql(ListadoFumigadorequest.Cod_Tem) + "' AND Id_Planta = '" + EscaparSql(ListadoFumigadorequest.Id_Planta) + "' "
                      + "Group by Num_Fumigado,Fecha_Inicio, Hora_Inicio, Fecha_Termino, Hora_Termino, Des_Bodega, Orden_Trabajo, Agente,  Dosis, Cod_Personal, Cod_Bodega, Cod_Tem, Id_Planta, Cerrado, EstadoMostrar, Cod_ClienteInt ,Nom_ClienteInt "
                      + "Order by convert(datetime,Fecha_Inicio,103) + Hora_Inicio Desc";

            // Convert.ToInt64 and Convert.ToInt32 throw on a NULL or empty Num_Fumigado,
            // Orden_Trabajo, Dosis or Total_Tarjas, which aborts the whole listing. Only
            // Fecha_Termino, Cerrado and Peso are checked before conversion.
            foreach (DataRow r in conn.ejecutarSelectDt(query).Rows)
            {
                ListadoFumigado listadoF = new ListadoFumigado();

                listadoF.Num_Fumigado = Convert.ToInt64(r["Num_Fumigado"]);
                listadoF.Fecha_Inicio = r["Fecha_Inicio"].ToString();
                listadoF.Hora_Inicio = r["Hora_Inicio"].ToString();
                // A NULL or empty Fecha_Termino leaves the property at its default instead of
                // storing an empty string.
                if (!string.IsNullOrEmpty(r["Fecha_Termino"].ToString()))
                    listadoF.Fecha_Termino = r["Fecha_Termino"].ToString();

                listadoF.Hora_Termino = r["Hora_Termino"].ToString().Trim();
                listadoF.Des_Bodega = r["Des_Bodega"].ToString().Trim();
                listadoF.Orden_Trabajo = Convert.ToInt64(r["Orden_Trabajo"].ToString());
                listadoF.Agente = r["Agente"].ToString();
                listadoF.Dosis = Convert.ToInt64(r["Dosis"].ToString());
                listadoF.Cod_Personal = r["Cod_Personal"].ToString().Trim();
                listadoF.Cod_Bodega = r["Cod_Bodega"].ToString().Trim();
                listadoF.Cod_Tem = r["Cod_Tem"].ToString().Trim();
                listadoF.Id_Planta = r["Id_Planta"].ToString().Trim();
                // Because of the WHERE clause, Cerrado here is either NULL, which skips the
                // assignment, or a false value. Convert.ToBoolean on a string accepts only "True"
                // or "False" text, case-insensitive.
                if (!string.IsNullOrEmpty(r["Cerrado"].ToString()))
                    listadoF.Cerrado = Convert.ToBoolean(r["Cerrado"].ToString());
                listadoF.Total_Tarjas = Convert.ToInt32(r["Total_Tarjas"].ToString());
                listadoF.EstadoMostrar = r["EstadoMostrar"].ToString();
                listadoF.Cod_ClienteInt = r["Cod_ClienteInt"].ToString();
                listadoF.Nom_ClienteInt = r["Nom_ClienteInt"].ToString();
                // Peso is a SUM, so it is NULL when every grouped weight is NULL. This check keeps
                // Convert.ToDecimal from failing in that case.
                if (!string.IsNullOrEmpty(r["Peso"].ToString()))
                    listadoF.Peso = Convert.ToDecimal(r["Peso"].ToString());

                response.lista.Add(listadoF);
            }
            return response;
        }

        /// <summary>
        /// Adds a tarja to a fumigation in four steps: it resolves the destination, checks the
        /// tarja's current position, gets its lot, and then inserts the detail row and moves the
        /// tarja inside one transaction. If the position or lot check fails, the method returns
        /// before any transaction starts, copies that check's MensajeSalida, and never sets
        /// Realizado.
        /// </summary>
        public ResponseInsertarDetalle InsertarDetalle(InsertarDetalleRequest InsertarDetallerequest)
        {
            ResponseInsertarDetalle response = new ResponseInsertarDetalle();
            AccesoDatosSQL conn = new AccesoDatosSQL();
            Funciones func = new Funciones();

            string sql_insert;
            RetornaDatoRequest requestTarja = new RetornaDatoRequest();
            ResponseRetornaDato responsetarja = new ResponseRetornaDato();
            // The fumigation header's Cod_Camara, matched by Num_Fumigado, Cod_Tem and Id_Planta,
            // becomes Bod_Destino and overwrites the request's value. When the lookup is not
            // Valido, the caller's Bod_Destino is used unchanged.
            requestTarja.Tabla = "Enc_FumigadoValbi";
            requestTarja.Campo = "Cod_Camara";
            requestTarja.Filtro = "Num_Fumigado=" + InsertarDetallerequest.Num_Fumigado.ToString() + " AND Cod_Tem = '" + EscaparSql(InsertarDetallerequest.Cod_Tem) + "' and Id_Planta='" + EscaparSql(InsertarDetallerequest.Id_Planta) + "'";
            responsetarja = func.RetornaDato(requestTarja);
            if (responsetarja.Valido)
            {
                InsertarDetallerequest.Bod_Destino = responsetarja.DatoCampo;
            }

            ObtenerPosicionActualTarjaRequest requestVerificarTarja = new ObtenerPosicionActualTarjaRequest();
            ResponseObtenerPosicionActualTarja responseVerificarTarja = new ResponseObtenerPosicionActualTarja();

            requestVerificarTarja.Id_Tarja = InsertarDetallerequest.Id_Tarja;
            requestVerificarTarja.Id_Planta = InsertarDetallerequest.Id_Planta;
            // The Cod_Bodega and cod_estado returned here are written later as the origin bodega
            // and origin state of the detail row, so this call must succeed before the insert is
            // built.
            responseVerificarTarja = func.ObtenerPosicionActualTarja(requestVerificarTarja);
            if (responseVerificarTarja.valido == false)
            {
                response.MensajeSalida = responseVerificarTarja.MensajeSalida;
                return response;
            }

            RetornaLoteTarjaRequest requestRetLote = new RetornaLoteTarjaRequest();
            ResponseRetornaLoteTarja responseRetLote = new ResponseRetornaLoteTarja();
            requestRetLote.Id_Tarja = InsertarDetallerequest.Id_Tarja;
            requestRetLote.Cod_Tem = InsertarDetallerequest.Cod_Tem;
            requestRetLote.Tipo = false;
            // Tipo is passed as false. The NumLote returned here is written to the Num_Lote column
            // of the detail row.
            responseRetLote = func.RetornaLoteTarja(requestRetLote);
            if (responseRetLote.valido == false)
            {
                response.MensajeSalida = responseRetLote.MensajeSalida;
                return response;
            }

            // Both statements below run on this transaction, and the boolean from finTransaccion
            // becomes Realizado.
            conn.iniTransaccion();

            // Al_Origen, Ca_Origen and Pr_Origen are always inserted as 0. Num_Fumigado and
            // Num_Lote are written unquoted as numbers, and every text value is quoted after
            // EscaparSql.
            sql_insert = "Insert Into Det_FumigadoValbi (Num_Fumigado, Id_Tarja, Cod_Tem, Bod_Destino, Bod_Origen, Al_Origen, Ca_Origen, Pr_Origen, Id_Planta,Estado_Origen, Num_Lote)  Values (" + InsertarDetallerequest.Num_Fumigado.ToString() + ", '" + EscaparSql(InsertarDetallerequest.Id_Tarja) + "','" + EscaparSql(InsertarDetallerequest.Cod_Tem) + "','" + EscaparSql(InsertarDetallerequest.Bod_Destino) + "','" + EscaparSql(responseVerificarTarja.Cod_Bodega) + "',0,0,0,'" + EscaparSql(InsertarDetallerequest.Id_Planta) + "','" + EscaparSql(responseVerificarTarja.cod_estado) + "'," + responseRetLote.NumLote.ToString() + ")";
            conn.ejecutarQueryTransaccion(sql_insert);
            //  tarja nueva bodega
            string sql_tarja = "UPDATE TT SET Cod_Bodega = '" + EscaparSql(InsertarDetallerequest.Bod_Destino) + "' FROM Tarjas As TT WITH (NOLOCK) WHERE Id_Tarja = '" + EscaparSql(InsertarDetallerequest.Id_Tarja) + "' and Cod_Tem='" + EscaparSql(InsertarDetallerequest.Cod_Tem) + "'";
            // This update matches the tarja on Id_Tarja and Cod_Tem only, so Id_Planta plays no
            // part in it.
            conn.ejecutarQueryTransaccion(sql_tarja);

            response.Realizado = conn.finTransaccion();

            if (response.Realizado)
            {
                response.MensajeSalida = "Vaciado fumigado realizado con éxito";
            }
            else
            {
                response.MensajeSalida = "Se produjo un error al vaciar tarja a fumigado";
            }
            return response;

        }

        /// <summary>
        /// Lists the tarjas already emptied into one fumigation, filtered by Cod_Tem and
        /// Num_Fumigado only. Id_Planta is not part of the filter.
        /// </summary>
        public ResponseListadoTarjasVaciadasFumigado ListadoTarjasVaciadasFumigado(ListadoTarjasVaciadasFumigadoRequest ListadoTarjasVaciadasFumigadorequest)
        {
            ResponseListadoTarjasVaciadasFumigado response = new ResponseListadoTarjasVaciadasFumigado();
            AccesoDatosSQL conn = new AccesoDatosSQL();

            DataTable tbl = new DataTable();
            string query;

            query = " SELECT "
                       + "Id_Tarja,"
                       + "Des_Producto, "
                       + "Des_Estado, "
                       + "Fecha_Inicio, "
                       + "Des_Bodega, "
                       + "Peso_Neto, "
                       + "Num_Proc_Origen, "
                       + "Nom_ProcesoAntes,  "
                       + "Cod_Productor "
                       + "From SGN2_ProcesoFumigado_Detalle_Entrada "
                       + " Where Cod_Tem='" + EscaparSql(ListadoTarjasVaciadasFumigadorequest.Cod_Tem) + "' AND Num_Fumigado = " + ListadoTarjasVaciadasFumigadorequest.Num_Fumigado.ToString()
                       + "  Order by Num_Fumigado DESC";

            tbl = conn.ejecutarSelectDt(query);

            foreach (DataRow r in tbl.Rows)
            {
                ListadoTarjasVaciadasFumigado listadoTF = new ListadoTarjasVaciadasFumigado();

                listadoTF.Id_Tarja = r["Id_Tarja"].ToString().Trim();
                listadoTF.Des_Producto = r["Des_Producto"].ToString().Trim();
                listadoTF.Des_Estado = r["Des_Estado"].ToString().Trim();
                listadoTF.Fecha_Inicio = r["Fecha_Inicio"].ToString().Trim();
                listadoTF.Des_Bodega = r["Des_Bodega"].ToString().Trim();
                // A NULL or non-numeric Peso_Neto or Num_Proc_Origen throws here and ends the
                // listing.
                listadoTF.Peso_Neto = Convert.ToDecimal(r["Peso_Neto"].ToString());
                listadoTF.Num_Proc_Origen = Convert.ToInt64(r["Num_Proc_Origen"].ToString());
                listadoTF.Nom_ProcesoAntes = r["Nom_ProcesoAntes"].ToString().Trim();
                listadoTF.Cod_Productor = r["Cod_Productor"].ToString().Trim();

                response.lista.Add(listadoTF);
                // MensajeSalida and Valido are set only inside the loop, so an empty result leaves
                // both unset. With 3 rows, every pass writes "3 Registros encontrados".
                response.MensajeSalida = tbl.Rows.Count.ToString() + " Registros encontrados";
                response.Valido = true;

            }
            return response;
        }

        /// <summary>
        /// Returns the Id_Tarja values still pending fumigation, meaning Estado_Fumigado is NULL or
        /// 0, for one number. With Tipo "SE", the number is matched against
        /// Output_Proceso.Num_Proceso for process type SE. Any other Tipo, including null, matches
        /// it against Det_Recep.Num_Recep.
        /// </summary>
        public ResponseListadoTarjasaVaciarFumigadoPorTipo ListadoTarjasaVaciarFumigadoPorTipo(ListadoTarjasaVaciarFumigadoPorTipoRequest ListadoTarjasaVaciarFumigadoPorTiporequest)
        {
            ResponseListadoTarjasaVaciarFumigadoPorTipo response = new ResponseListadoTarjasaVaciarFumigadoPorTipo();
            AccesoDatosSQL conn = new AccesoDatosSQL();

            DataTable tbl = new DataTable();
            string query = "";

            if (ListadoTarjasaVaciarFumigadoPorTiporequest.Tipo == "SE")
            {
                // The join uses both Id_Tarja and Cod_Tem, so a tarja never matches rows that
                // belong to another Cod_Tem.
                query = " SELECT "
                                    + "Tarjas.Id_Tarja "
                                    + " FROM Output_Proceso "
                                    + " INNER JOIN  Tarjas "
                                    + "     ON Output_Proceso.Id_Tarja = Tarjas.Id_Tarja "
                                    + "     AND Output_Proceso.Cod_Tem = Tarjas.Cod_Tem "
                                    + " WHERE "
                                    + " Output_Proceso.Cod_Tip_Proceso = 'SE' "
                                    + " AND ISNULL(Tarjas.Estado_Fumigado, 0) = 0 "
                                    + " AND Tarjas.Cod_Tem = '" + EscaparSql(ListadoTarjasaVaciarFumigadoPorTiporequest.Cod_Tem) + "' "
                                    + " AND Output_Proceso.Num_Proceso = " + ListadoTarjasaVaciarFumigadoPorTiporequest.Numero.ToString();
            }
            else
            {
                query = " SELECT "
                                   + "Tarjas.Id_Tarja "

                                   + " FROM Tarjas "
                                   + " INNER JOIN  Det_Recep "
                                   + "     ON Tarjas.Id_Tarja = Det_Recep.Id_Tarja "
                                   + "     AND Tarjas.Cod_Tem = Det_Recep.Cod_Tem "
                                   + " WHERE "
                                   + " ISNULL(Tarjas.Estado_Fumigado, 0) = 0 "
                                   + " AND Tarjas.Cod_Tem = '" + EscaparSql(ListadoTarjasaVaciarFumigadoPorTiporequest.Cod_Tem) + "' "
                                   + " AND Det_Recep.Num_Recep = " + ListadoTarjasaVaciarFumigadoPorTiporequest.Numero.ToString();
            }

            tbl = conn.ejecutarSelectDt(query);
            foreach (DataRow r in tbl.Rows)
            {
                xTarjaSolo listadoTPT = new xTarjaSolo();

                listadoTPT.Id_Tarja = r["Id_Tarja"].ToString();
                // As in the previous listing, MensajeSalida and Valido are only written when at
                // least one row comes back. Unlike the other listings, Id_Tarja is not trimmed
                // here.
                response.MensajeSalida = tbl.Rows.Count.ToString() + " Registros encontrados";
                response.Valido = true;

                response.lista.Add(listadoTPT);
            }
            return response;
        }

        /// <summary>
        /// Uses Funciones.ValidarExiste to check that the number has at least one pending tarja. It
        /// applies the same joins and filters as ListadoTarjasaVaciarFumigadoPorTipo, so a number
        /// that passes here returns rows there. Both branches give the same outcomes: "OK" with
        /// Valido true, or the error text with Valido false.
        /// </summary>
        public ResponseValidarNumeroRecepcionPorTipo ValidarNumeroRecepcionPorTipo(ValidarNumeroRecepcionPorTipoRequest ValidarNumeroRecepcionPorTiporequest)
        {
            ResponseValidarNumeroRecepcionPorTipo response = new ResponseValidarNumeroRecepcionPorTipo();

            Funciones func = new Funciones();
            ValidarExisteRequest ReqValExiste = new ValidarExisteRequest();
            ResponseValidarExiste ResValExiste = new ResponseValidarExiste();

            if (ValidarNumeroRecepcionPorTiporequest.Tipo == "SE")
            {
                // Tabla holds a whole join expression rather than a single table name, and Filtro
                // supplies the conditions that go with it.
                ReqValExiste.Tabla = "Output_Proceso INNER JOIN  Tarjas "
                                   + "     ON Output_Proceso.Id_Tarja = Tarjas.Id_Tarja "
                                   + "     AND Output_Proceso.Cod_Tem = Tarjas.Cod_Tem ";
                ReqValExiste.Filtro = "Output_Proceso.Cod_Tip_Proceso = 'SE' "
                                    + " AND ISNULL(Tarjas.Estado_Fumigado, 0) = 0 "
                                    + " AND Tarjas.Cod_Tem = '" + EscaparSql(ValidarNumeroRecepcionPorTiporequest.Cod_Tem) + "' "
                                    + " AND Output_Proceso.Num_Proceso = " + ValidarNumeroRecepcionPorTiporequest.Numero.ToString();

                if (func.ValidarExiste(ReqValExiste).Existe == false)
                {
                    response.MensajeSalida = "El numero de proceso de secado ingresado no tiene tarjas por fumigar";
                    response.Valido = false;
                }
                else
                {
                    response.MensajeSalida = "OK";
                    response.Valido = true;
                }
            }
            else
            {
                ReqValExiste.Tabla = "Tarjas "
                                   + "INNER JOIN  Det_Recep "
                                   + "     ON Tarjas.Id_Tarja = Det_Recep.Id_Tarja "
                                   + "     AND Tarjas.Cod_Tem = Det_Recep.Cod_Tem ";

                ReqValExiste.Filtro = "ISNULL(Tarjas.Estado_Fumigado, 0) = 0 "
                                    + " AND Tarjas.Cod_Tem = '" + EscaparSql(ValidarNumeroRecepcionPorTiporequest.Cod_Tem) + "' "
                                    + " AND Det_Recep.Num_Recep = " + ValidarNumeroRecepcionPorTiporequest.Numero.ToString();

                if (func.ValidarExiste(ReqValExiste).Existe == false)
                {
                    response.MensajeSalida = "El numero de proceso de secado ingresado no tiene tarjas por fumigar";
                    response.Valido = false;
                }
                else
                {
                    response.MensajeSalida = "OK";
                    response.Valido = true;
                }
            }
            return response;
        }
    }
}
