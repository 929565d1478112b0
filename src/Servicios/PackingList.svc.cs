/*
 * Handles packing-list operations over SQL: listing the open packing lists of a season and plant,
 * listing the tarjas already emptied into one packing list, and emptying a tarja into a packing
 * list. Queries are built by concatenation, with text values passed through EscaparSql and numeric
 * values written as plain text. The emptying method first loads the tarja and the packing list
 * header into the instance fields tar and pack. It then runs a chain of checks that each return
 * early with a message. Only after all of them pass does it write the detail row, mark the tarja
 * and link it to the sales order inside one transaction.
 */
using System;
using System.Collections.Generic;
using VelviTra.Clases;
using System.Data;
using VelviTra.Modelo;

namespace VelviTra.Servicios
{
    public class PackingList : IPackingList
    {
        /// <summary>
        /// Holds the tarja row read at the start of VaciadarTarjaPackingList; its product,
        /// packaging, plant, subspecies, inspection state and date feed the later checks.
        /// </summary>
        Clases.xTarja tar = new Clases.xTarja();
        /// <summary>
        /// Holds the packing list header (shipment, client, internal client, date) read by
        /// VaciadarTarjaPackingList; the ownership check, the order checks and the sales-order
        /// lookup all read it.
        /// </summary>
        Clases.xPackingList pack = new Clases.xPackingList();
        /// <summary>
        /// Shared query text used only by VaciadarTarjaPackingList; the two listing methods declare
        /// a local sql that hides this field.
        /// </summary>
        string sql = "";

        /// <summary>
        /// Escapa las comillas simples de un valor que se inserta entre comillas en SQL
        /// </summary>
        private static string EscaparSql(object valor)
        {
            // Null becomes an empty string, and each single quote is doubled so the value stays
            // inside its quoted literal, e.g. ab'c becomes ab''c. It only makes sense for values
            // written between quotes; numbers are concatenated without it.
            return valor == null ? string.Empty : valor.ToString().Replace("'", "''");
        }

        #region IPackingList Members

        /// <summary>
        /// Lista PackingList que no han sido cerradas
        /// </summary>
        public ResponseListadoPrincipalPackingList ListadoPrincipalPackingList(ListadoPrincipalPackingListRequest ListadoPrincipalPackingListrequest)
        {
            ResponseListadoPrincipalPackingList response = new ResponseListadoPrincipalPackingList();
            AccesoDatosSQL objAccesoDatos = new AccesoDatosSQL();
            DataTable dtLista = new DataTable();
            // A null Cerrado counts as 0, so packing lists never marked closed are listed too; the
            // newest packing list number comes first.
            string sql = " SELECT Num_Plist, Nro_Embarque, Fecha "
                            + " From Packing_List Where isnull(Cerrado,0)=0"
                            + " and Cod_Tem='" + EscaparSql(ListadoPrincipalPackingListrequest.Cod_Tem) + "'"
                            + " AND Id_Planta = '" + EscaparSql(ListadoPrincipalPackingListrequest.Id_Planta) + "'"
                            + " Order by Num_Plist Desc";
            dtLista = objAccesoDatos.ejecutarSelectDt(sql);
            // MensajeSalida and Valido are only set inside the loop, so an empty result returns
            // the response with its default message, validity and list.
            foreach (System.Data.DataRow dr in dtLista.Rows)
            {
                ListadoPackingList ListaPackingList = new ListadoPackingList();
                // The number is read through its string form and parsed to long.
                ListaPackingList.Num_Plist = Convert.ToInt64(dr["Num_Plist"].ToString());
                ListaPackingList.Nro_Embarque = dr["Nro_Embarque"].ToString();
                ListaPackingList.Fecha = dr["Fecha"].ToString().Trim();
                response.lista.Add(ListaPackingList);
                // Rewritten on every row with the same total, e.g. three rows give "3 Registros
                // encontrados".
                response.MensajeSalida = dtLista.Rows.Count.ToString() + " Registros encontrados";
                response.Valido = true;
            }
            return response;
        }

        /// <summary>
        /// Listado de tarjas vaciadas
        /// </summary>
        public ResponseListadoTarjasVaciadasPackingList ListadoTarjasVaciadasPackingList(ListadoTarjasVaciadasPackingListRequest ListadoTarjasVaciadasPackingListrequest)
        {
            ResponseListadoTarjasVaciadasPackingList response = new ResponseListadoTarjasVaciadasPackingList();
            AccesoDatosSQL objAccesoDatos = new AccesoDatosSQL();
            DataTable dtLista = new DataTable();
            // Num_Plist goes into the filter unquoted as number text, while season and plant are
            // quoted and escaped; the highest Id_Tarja comes first.
            string sql = " SELECT Id_Tarja, Cod_Productor, Des_Envase, Num_Envases  "
                        + " From sgn2_procesoPackinglist_detalle_carga Where Num_Plist=" + ListadoTarjasVaciadasPackingListrequest.Num_Plist.ToString()
                        + " and Cod_Tem='" + EscaparSql(ListadoTarjasVaciadasPackingListrequest.Cod_Tem) + "'"
                        + " AND Id_Planta = '" + EscaparSql(ListadoTarjasVaciadasPackingListrequest.Id_Planta) + "'"
                        + " Order by Id_Tarja Desc";
            dtLista = objAccesoDatos.ejecutarSelectDt(sql);
            foreach (System.Data.DataRow dr in dtLista.Rows)
            {
                ListadoTarjasVaciadasPackingList ListaTarjasvaciadasPackingList = new ListadoTarjasVaciadasPackingList();
                ListaTarjasvaciadasPackingList.Id_Tarja = dr["Id_Tarja"].ToString();
                ListaTarjasvaciadasPackingList.Cod_Productor = dr["Cod_Productor"].ToString();
                ListaTarjasvaciadasPackingList.Des_Envase = dr["Des_Envase"].ToString().Trim();
                // The package count is trimmed before being parsed to int.
                ListaTarjasvaciadasPackingList.Num_Envases = Convert.ToInt32(dr["Num_Envases"].ToString().Trim());
                response.lista.Add(ListaTarjasvaciadasPackingList);
                response.MensajeSalida = dtLista.Rows.Count.ToString() + " Registros encontrados";
                response.Valido = true;
            }
            return response;
        }

        /// <summary>
        /// Vaciado de tarja
        /// </summary>
        public ResponseVaciadarTarjaPackingList VaciadarTarjaPackingList(VaciadarTarjaPackingListRequest VaciadarTarjaPackingListrequest)
        {
            ResponseVaciadarTarjaPackingList response = new ResponseVaciadarTarjaPackingList();
            AccesoDatosSQL objAccesoDatos = new AccesoDatosSQL();
            Funciones objFunciones = new Funciones();
            DataTable dtLista = new DataTable(); 

            // The inner joins bring in the species through Variedad and the subspecies through
            // Producto, so a tarja without a matching variety or product returns no row here.
            sql = " SELECT Tarjas.Fecha_Tarja, Tarjas.Cod_Producto, Tarjas.Cod_Envase, Tarjas.Estado_Inspeccion, Variedad.Cod_Especie, Producto.Cod_SubEsp, Tarjas.Id_Planta_Actual from Tarjas  inner join Variedad on Tarjas.Cod_Variedad=Variedad.Cod_Variedad inner join Producto on Tarjas.cod_producto=Producto.cod_producto "
                + " Where Tarjas.Id_Tarja='" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "'"
                + " AND Cod_Tem='" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'"
                + " AND Id_Planta = '" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Planta) + "'";

                
                dtLista = objAccesoDatos.ejecutarSelectDt(sql);
                 // One row is expected; if several come back, each overwrites tar and the last one
                 // wins.
                 foreach (System.Data.DataRow dr in dtLista.Rows)
                {
                    tar.CodProducto = dr["Cod_Producto"].ToString();
                    tar.CodEnvase = dr["Cod_Envase"].ToString();
                    // The inspection state is later compared with the order's Cod_CondicionTarja
                    // and sent as the condition to ValidacionesTarjaVaciado.
                    tar.EstadoInspec = Convert.ToInt32(dr["Estado_Inspeccion"].ToString());
                    tar.CodEspecie = dr["Cod_Especie"].ToString();
                    tar.IdPlantaActual = dr["Id_Planta_Actual"].ToString();
                    tar.CodSubEspecie = Convert.ToInt32(dr["Cod_SubEsp"].ToString());
                    tar.FechaTarja = dr["Fecha_Tarja"].ToString();
                }

                // Here the packing list number is written between quotes, unlike the unquoted
                // filters elsewhere, so SQL Server compares it after converting the text.
                sql = " SELECT Nro_Embarque, Cod_ClienteInt, Fecha, Cod_Cliente from Packing_List " 
                    + " Where Num_Plist='" + VaciadarTarjaPackingListrequest.Num_Plist.ToString() + "'"
                    + " AND Cod_Tem='" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'"
                    + " AND Id_Planta = '" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Planta) + "'";

                 dtLista = objAccesoDatos.ejecutarSelectDt(sql);
                 foreach (System.Data.DataRow dr in dtLista.Rows)
                 {
                     pack.Nro_Embarque = dr["Nro_Embarque"].ToString();
                     pack.Cod_ClienteInt = dr["Cod_ClienteInt"].ToString();
                     pack.Fecha = dr["Fecha"].ToString();
                     pack.Cod_Cliente = dr["Cod_Cliente"].ToString();
                 }

                #region Validar_Inicialmente
                //en stock
                ValidarExisteRequest validar = new ValidarExisteRequest();
                ResponseValidarExiste rValidar = new ResponseValidarExiste();
                validar.Tabla = "Tarjas with (nolock)";
                // A non-empty Tip_Proc_Final means the tarja already went to a final process, so a
                // match stops here with the "no stock" message. In SQL a null Tip_Proc_Final does
                // not satisfy <>'', so such a tarja counts as in stock.
                validar.Filtro = "Id_Tarja='" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "' AND Cod_Tem = '" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "' and Tip_Proc_Final<>''";
                if (objFunciones.ValidarExiste(validar).Existe)
                {
                    response.Realizado = false;
                    response.MensajeSalida = "La Tarja " + VaciadarTarjaPackingListrequest.Id_Tarja + " no se encuentra en stock";
                    return response;
                }

                //ver si está asignada a otro packing list
                validar.Tabla = "Det_PackingList with (nolock)";
                // Only a row in a different packing list of the same season blocks the tarja; a
                // row in this same packing list passes this check.
                validar.Filtro = "Id_Tarja='" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "' AND Num_PList<> " + VaciadarTarjaPackingListrequest.Num_Plist.ToString() + " AND Cod_Tem = '" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'";
                if (objFunciones.ValidarExiste(validar).Existe)
                {
                    response.Realizado = false;
                    response.MensajeSalida = "La Tarja " + VaciadarTarjaPackingListrequest.Id_Tarja + " se encuentra en otro Packing List";
                    return response;
                }

                //validar que la tarja no este reservada para otro proceso
                RetornaDatoRequest retornar = new RetornaDatoRequest();
                ResponseRetornaDato rretornar = new ResponseRetornaDato();

                retornar.Tabla = "Tarjas with (nolock)";
                // The isnull turns a null reservation into an empty string, so only a non-empty
                // code blocks the tarja. If RetornaDato reports not valid, the check is passed.
                retornar.Campo = "isnull(Cod_Tipo_ProcesoReserva,'') as Cod_Tipo_ProcesoReserva";
                retornar.Filtro = "Id_Tarja='" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "' AND Cod_Tem = '" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'";
                rretornar = objFunciones.RetornaDato(retornar);
                if (rretornar.Valido && rretornar.DatoCampo!=string.Empty)
                {
                    response.Realizado = false;
                    response.MensajeSalida = "Esta tarja esta reservada para ser vaciada a otro proceso. Quite la reserva en Herramientas->Reserva Tarja.";
                    return response;
                }

                //tarja de cliente interno del packing list
                validar.Tabla = "Tarjas with (nolock)";
                // The tarja must belong to the internal client of the packing list header read
                // above; pack.Cod_ClienteInt comes from that earlier select.
                validar.Filtro = "Id_Tarja='" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "' AND Cod_ClienteInt='" + EscaparSql(pack.Cod_ClienteInt) + "' AND Cod_Tem = '" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'";
                if (!objFunciones.ValidarExiste(validar).Existe)
                {
                    response.Realizado = false;
                    response.MensajeSalida = "La Tarja " + VaciadarTarjaPackingListrequest.Id_Tarja + " no pertenece al cliente interno del Packing List";
                    return response;
                }

                //condicion
                validar.Tabla = "Enc_OrdenPedido";
                // The order for this shipment must carry the same condition code as the tarja's
                // inspection state. The int is appended without quotes, e.g. state 2 gives
                // "Cod_CondicionTarja=2".
                validar.Filtro = "Nro_Embarque='" + EscaparSql(pack.Nro_Embarque) + "'"
                              + " and Cod_Tem='" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'"
                              + " and Cod_CondicionTarja=" + tar.EstadoInspec;
                if (!objFunciones.ValidarExiste(validar).Existe)
                {
                    response.Realizado = false;
                    response.MensajeSalida = "La condición SAG de la orden de Pedido, no coincide con la condicion de la Tarja: " + VaciadarTarjaPackingListrequest.Id_Tarja;
                    return response;
                }

                //producto
                validar.Tabla = "Det_OrdenPedido with (nolock) INNER JOIN Enc_OrdenPedido ON Det_OrdenPedido.Nro_Negocio = Enc_OrdenPedido.Nro_Negocio AND Det_OrdenPedido.Cod_Tem = Enc_OrdenPedido.Cod_Tem INNER JOIN Producto ON Det_OrdenPedido.Cod_Producto = Producto.Cod_Producto INNER JOIN Envase ON Det_OrdenPedido.Cod_Envase = Envase.Cod_Envase";
                // At least one order line of the shipment must match the tarja's product,
                // packaging, current plant and subspecies. The subspecies is appended as an
                // unquoted int; the plant is the tarja's Id_Planta_Actual, not the request plant.
                validar.Filtro = "Enc_OrdenPedido.Nro_Embarque='" + EscaparSql(pack.Nro_Embarque) + "'"
                            + " and Det_OrdenPedido.Cod_Tem='" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'"
                            + " and Producto.Cod_Producto='" + EscaparSql(tar.CodProducto) + "'"
                            + " and Envase.Cod_Envase='" + EscaparSql(tar.CodEnvase) + "'"
                            + " and Det_OrdenPedido.Id_Planta='" + EscaparSql(tar.IdPlantaActual) + "'"
                            + " and Producto.Cod_SubEsp=" + tar.CodSubEspecie;
                if (!objFunciones.ValidarExiste(validar).Existe)
                {
                    response.Realizado = false;
                    response.MensajeSalida = "La Especie, sub especie, planta, producto y embalaje de la tarja: " + VaciadarTarjaPackingListrequest.Id_Tarja + ", no corresponde al definido en el pedido";
                    return response;
                }

                //validaciones seleccion
                ValidacionesTarjaVaciadoRequest valida = new ValidacionesTarjaVaciadoRequest();
                ResponseValidacionesTarjaVaciado vali = new ResponseValidacionesTarjaVaciado();
                valida.ClienteInterno = pack.Cod_ClienteInt;
                valida.Cod_Tem = VaciadarTarjaPackingListrequest.Cod_Tem;
                valida.Condicion = tar.EstadoInspec;
                valida.Id_Planta = VaciadarTarjaPackingListrequest.Id_Planta;
                valida.NumProceso = VaciadarTarjaPackingListrequest.Num_Plist;
                valida.TipoProceso = "PL";
                valida.ValidaTarja = true;
                valida.xfecha = tar.FechaTarja;
                valida.xfechaproc = pack.Fecha;
                // The hour and minute come from parsing Fecha_Tarja again, zero-padded to HH:mm,
                // e.g. 7:05 gives "07:05". Convert.ToDateTime uses the current culture to read the
                // string produced by the DataRow.
                valida.xhora = Convert.ToDateTime(tar.FechaTarja).Hour.ToString().PadLeft(2, '0') + ":" + Convert.ToDateTime(tar.FechaTarja).Minute.ToString().PadLeft(2, '0');
                valida.xtarja = VaciadarTarjaPackingListrequest.Id_Tarja;
                valida.Excluir = null;
                vali = objFunciones.ValidacionesTarjaVaciado(valida);
                if (!vali.Valido)
                {
                    response.MensajeSalida = vali.MensajeSalida;
                    response.Realizado = false;
                    return response;
                }
                #endregion

                // Stays 0 when no sales order of the season matches the shipment, client and internal
                // client, and that 0 is what gets written to Det_OrdenPedidoTarjas.
                long nro_negocio = 0;
                retornar.Tabla = "Enc_OrdenPedido with (nolock)";
                retornar.Campo = "Nro_Negocio";
                // This filter also requires the packing list's Cod_Cliente, which none of the
                // checks above used, so an order that passed them may still not be found here.
                retornar.Filtro = "Nro_Embarque='" + EscaparSql(pack.Nro_Embarque) + "' and Cod_Cliente='" + EscaparSql(pack.Cod_Cliente) + "' and Cod_ClienteInt='" + EscaparSql(pack.Cod_ClienteInt) + "'"
                              + " and Cod_Tem='" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'";
                rretornar = objFunciones.RetornaDato(retornar);
                if (rretornar.Valido && rretornar.DatoCampo != string.Empty)
                {
                    nro_negocio = Convert.ToInt64(rretornar.DatoCampo);
                }

                // Every check above has already run outside this transaction, several with nolock
                // reads. Only the writes below are grouped and committed together by
                // finTransaccion.
                objAccesoDatos.iniTransaccion();
                // Adds the tarja to the packing list detail for the season. The packing list
                // number is unquoted; the tarja and season are quoted and escaped.
                string query = "Insert Into det_PackingList (Num_PList, Id_Tarja, Cod_Tem)  Values (" + VaciadarTarjaPackingListrequest.Num_Plist.ToString() + ", '" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "','" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "')";
                objAccesoDatos.ejecutarQueryTransaccion(query);

                // Marks the tarja with Num_Proc_Final -1 and records the shipment number as its
                // Orden_Venta. Matching uses the request plant against Id_Planta_Actual, so a
                // tarja whose current plant differs is left unchanged.
                query = "Update TT Set Num_Proc_Final=-1, Orden_Venta='" + EscaparSql(pack.Nro_Embarque) + "' from  Tarjas  as TT "
                           + "Where id_tarja='" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "' and Cod_Tem='" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "' and Id_Planta_Actual = '" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Planta) + "'";
                objAccesoDatos.ejecutarQueryTransaccion(query);

                //tarjas del pedido
                validar.Tabla = "Det_OrdenPedidoTarjas with (nolock)";
                validar.Filtro = "Id_Tarja='" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "' AND Cod_Tem = '" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "'";
                // This existence check goes through objFunciones rather than the open transaction.
                // The link row is added only when the tarja has none yet for the season, so a
                // second emptying does not duplicate it.
                if (!objFunciones.ValidarExiste(validar).Existe)
                {
                    // nro_negocio is concatenated as a number; when no order was found it writes
                    // 0, as the comment above its declaration notes.
                    query = "INSERT INTO Det_OrdenPedidoTarjas (Nro_Negocio, Id_Tarja, Cod_Tem, Id_Planta) VALUES (" + nro_negocio + ", '" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Tarja) + "', '" + EscaparSql(VaciadarTarjaPackingListrequest.Cod_Tem) + "', '" + EscaparSql(VaciadarTarjaPackingListrequest.Id_Planta) + "')";
                    objAccesoDatos.ejecutarQueryTransaccion(query);
                }

                // The outcome of finTransaccion becomes Realizado and decides which of the two
                // messages below is returned.
                response.Realizado = objAccesoDatos.finTransaccion();

                if (response.Realizado)
                {
                    response.MensajeSalida = "Vaciado Packing List realizado con éxito";
                }
                else
                {
                    response.MensajeSalida = "Se produjo un error al vaciar tarja a Packing List";
                }

            return response;
        }
        #endregion
    }
}
