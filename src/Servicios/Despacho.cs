/*
 * Serves the dispatch operations. It lists open dispatches, the tarjas loaded onto one dispatch,
 * the packing lists still without a dispatch and the container photo slots, and it can load a
 * tarja onto a dispatch or save a photo. Every operation builds its SQL text by joining request
 * values together, passes string values through Limpiar, and runs the text through its own new
 * AccesoDatosSQL. When a list query returns no rows, the list methods give a placeholder result
 * with Valido set to false. VaciarTarjaDespacho fills the shared fields pack and tar, runs five
 * existence checks through Funciones, and then writes three statements in one transaction. It may
 * then open a second transaction to store a SAG number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using VelviTra.Clases;
using System.Data;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Implements IDespacho. The instance fields pack and tar live as long as the service object,
    /// and VaciarTarjaDespacho overwrites them on each call instead of starting from new objects.
    /// </summary>
    public class Despacho : IDespacho

    {
        /// <summary>
        /// Receives the product, packaging, inspection state, species, subspecies, current plant
        /// and date of the tarja that VaciarTarjaDespacho reads. If the join returns several rows,
        /// the last row wins.
        /// </summary>
        VelviTra.Clases.xTarja tar = new xTarja();
        /// <summary>
        /// Holds the internal client and date of the packing list read in VaciarTarjaDespacho. Its
        /// Cod_ClienteInt is the value that the ownership check compares against.
        /// </summary>
        VelviTra.Clases.xDespacho pack = new xDespacho();
        /// <summary>
        /// SQL buffer shared only by VaciarTarjaDespacho. The other methods declare their own local
        /// sql.
        /// </summary>
        String sql = "";
       
       // Clase:   Despacho.cs
        // Objetivo:   Listado de Despacho principal
       public ResponseListadoPrincipalDespacho ListadoPrincipalDespacho(ListadoPrincipalDespachoRequest ListadoPrincipalDespachorequest)
        {
            ResponseListadoPrincipalDespacho response = new ResponseListadoPrincipalDespacho();
            // Each call creates its own AccesoDatosSQL, so no connection or transaction state
            // passes between methods.
            VelviTra.Modelo.AccesoDatosSQL acceso = new Modelo.AccesoDatosSQL();
            DataTable dt = new DataTable();
            // Lists only dispatches that are not closed, because isnull(Cerrado,0)=0 treats a NULL
            // flag as open. The highest dispatch number comes first.
            string sql = " SELECT Num_Despacho, Contenedor, Fecha, Num_Guia, Cod_Cliente, Cod_ClienteInt,   Nom_ClienteInt, Nom_Cliente, Cod_SPS, Patente, Rut_Chofer, Nombre_Chofer, Nro_Booking, Sello_Planta, Sello_Sag,  Cod_TtransOrdenPedido, Desc_TtransOrdenPedido, Cod_TipoContenedor, Nom_TipoContenedor " +
                "  From SGN2_ProcesoDespacho_Listado Where isnull(Cerrado,0)=0 and Cod_Tem='" + Limpiar(ListadoPrincipalDespachorequest.Cod_Tem) + "' AND Id_Planta = '" + Limpiar(ListadoPrincipalDespachorequest.Id_Planta) + "' Order by Num_Despacho Desc";

            dt = acceso.ejecutarSelectDt(sql);

            // An empty result gives one placeholder row with Num_Despacho and Num_Guia set to -1
            // and Valido set to false. A caller tells it apart from real data by Valido, not by
            // the list being empty.
            if (dt.Rows.Count == 0)
            {
                VelviTra.Clases.ListadoDespacho linea = new ListadoDespacho();
                linea.Cod_Cliente = "Cliente Prueba";
                linea.Cod_ClienteInt = "Cliente interno Prueba";
                linea.Num_Despacho = -1;
                linea.Contenedor = "Contenedor de prueba";
                // The placeholder date is the server's current time, formatted with the current
                // culture, not a database value.
                linea.Fecha = DateTime.Now.ToString();
                linea.Num_Guia = -1;

                response.lista.Add(linea);
                response.MensajeSalida = "1 Registro de prueba encontrados";
                response.Valido = false;
            }

            // The loop does nothing when the placeholder was added, since dt has no rows then.
            foreach (DataRow dr in dt.Rows)
            {
                VelviTra.Clases.ListadoDespacho linea = new ListadoDespacho();
                linea.Cod_Cliente = dr["Cod_Cliente"].ToString();
                linea.Cod_ClienteInt = dr["Cod_ClienteInt"].ToString();
                // Numeric columns go through ToString and then Convert.ToInt64. A NULL column
                // becomes an empty string, so the conversion throws FormatException and ends the
                // whole call.
                linea.Num_Despacho = Convert.ToInt64(dr["Num_Despacho"].ToString());
                linea.Contenedor = dr["Contenedor"].ToString();
                // Trim removes leading and trailing spaces. Cod_Cliente, Cod_ClienteInt and
                // Contenedor above are passed on untrimmed.
                linea.Fecha = dr["Fecha"].ToString().Trim();
                linea.Num_Guia = Convert.ToInt64(dr["Num_Guia"].ToString());
                linea.Nom_ClienteInt = dr["Nom_ClienteInt"].ToString().Trim();
                linea.Nom_Cliente = dr["Nom_Cliente"].ToString().Trim();
                linea.Cod_SPS = dr["Cod_SPS"].ToString().Trim();
                linea.Patente = dr["Patente"].ToString().Trim();
                linea.Rut_Chofer = dr["Rut_Chofer"].ToString().Trim();
                linea.Nombre_Chofer = dr["Nombre_Chofer"].ToString().Trim();
                linea.Nro_Booking = dr["Nro_Booking"].ToString().Trim();
                linea.Sello_Planta = dr["Sello_Planta"].ToString().Trim();
                linea.Sello_Sag = dr["Sello_Sag"].ToString().Trim();
                linea.Cod_TtransOrdenPedido = dr["Cod_TtransOrdenPedido"].ToString().Trim();
                linea.Desc_TtransOrdenPedido = dr["Desc_TtransOrdenPedido"].ToString().Trim();
                linea.Cod_TipoContenedor = dr["Cod_TipoContenedor"].ToString().Trim();
                linea.Nom_TipoContenedor = dr["Nom_TipoContenedor"].ToString().Trim();

                response.lista.Add(linea);
                // The message and flag are rewritten on every pass with the same values; for
                // example, 3 rows give "3 Registros encontrados".
                response.MensajeSalida = dt.Rows.Count.ToString() + " Registros encontrados";
                response.Valido = true;
            }

            return response;
        }

       // Clase:   Despacho.cs
        // Objetivo:   Listado de Tarjas vaciadas a un Despacho
       public ResponseListadoTarjasVaciadasDespacho ListadoTarjasVaciadasDespacho(ListadoTarjasVaciadasDespachoRequest ListadoTarjasVaciadasDespachorequest)
        {
            ResponseListadoTarjasVaciadasDespacho response = new ResponseListadoTarjasVaciadasDespacho();
            VelviTra.Modelo.AccesoDatosSQL acceso = new Modelo.AccesoDatosSQL();
            DataTable dt = new DataTable();
            // Num_Despacho is numeric and is added unquoted through ToString; only the string
            // filters go through Limpiar. The highest tarja id comes first.
            string sql = " SELECT Id_Tarja, Cod_Productor, Des_Envase, Num_Envases, Des_Producto " +
                "  From SGN2_ProcesoDespacho_Listado_Detalle_Tarjas Where Num_Despacho=" + ListadoTarjasVaciadasDespachorequest.Num_Despacho.ToString() + " and Cod_Tem='" + Limpiar(ListadoTarjasVaciadasDespachorequest.Cod_Tem) + "' AND Id_Planta = '" + Limpiar(ListadoTarjasVaciadasDespachorequest.Id_Planta) + "' Order by Id_Tarja Desc";

            dt = acceso.ejecutarSelectDt(sql);

            // The placeholder row has an id of ten zeros, producer 10101 and 10 envases, leaves
            // Des_Producto unset, and sets Valido to false.
            if (dt.Rows.Count == 0)
            {
                VelviTra.Clases.ListadoTarjasVaciadasDespacho linea = new ListadoTarjasVaciadasDespacho();
                linea.Id_Tarja = "0000000000";
                linea.Cod_Productor = "10101";
                linea.Des_Envase = "Envase prueba";
                linea.Num_Envases = 10;

                response.lista.Add(linea);
                response.MensajeSalida = "1 Registro de prueba encontrados";
                response.Valido = false;
            }

            foreach (DataRow dr in dt.Rows)
            {
                VelviTra.Clases.ListadoTarjasVaciadasDespacho linea = new ListadoTarjasVaciadasDespacho();
                linea.Id_Tarja = dr["Id_Tarja"].ToString();
                linea.Cod_Productor = dr["Cod_Productor"].ToString();
                linea.Des_Envase = dr["Des_Envase"].ToString().Trim();
                // Num_Envases is trimmed before Convert.ToInt32, so " 12 " parses as 12. An empty
                // or NULL value throws.
                linea.Num_Envases = Convert.ToInt32(dr["Num_Envases"].ToString().Trim());
                linea.Des_Producto = dr["Des_Producto"].ToString();

                response.lista.Add(linea);
                response.MensajeSalida = dt.Rows.Count.ToString() + " Registros encontrados";
                response.Valido = true;
            }

            return response;
        }

        //Clase: Despacho.cs
       //Objetivo: Vaciar tarjas a un despacho
       public ResponseVaciarTarjaDespacho VaciarTarjaDespacho(VaciarTarjaDespachoRequest VaciarTarjaDespachorequest)
        {
            ResponseVaciarTarjaDespacho response = new ResponseVaciarTarjaDespacho();
            VelviTra.Modelo.AccesoDatosSQL acceso = new Modelo.AccesoDatosSQL();
            // Funciones supplies the ValidarExiste, RetornaDato and ObtenerNumSAG helpers used by
            // the checks and by the SAG step.
            Funciones funcion = new Funciones();
            DataTable dt = new DataTable();

            // Each string input is escaped once here and reused in every statement below.
            // Num_Plist and Num_Despacho are numeric and are joined in directly.
            string idTarja = Limpiar(VaciarTarjaDespachorequest.Id_Tarja);
            string codTem = Limpiar(VaciarTarjaDespachorequest.Cod_Tem);
            string idPlanta = Limpiar(VaciarTarjaDespachorequest.Id_Planta);

            // Reads the packing list header. Of its fields, only Cod_ClienteInt is used later, by
            // check 4.
            sql = " SELECT Cod_ClienteInt,Fecha " +
            " from Packing_List " +
              "Where Num_Plist=" + VaciarTarjaDespachorequest.Num_Plist.ToString() + " AND Cod_Tem='" + codTem + "' AND Id_Planta = '" + idPlanta + "'";

            // With no matching header row the loop does nothing, and pack is not reset here.
            foreach (DataRow dr in acceso.ejecutarSelectDt(sql).Rows)
            {
                pack.Cod_ClienteInt = dr["Cod_ClienteInt"].ToString();
                pack.Fecha = dr["Fecha"].ToString();
            }
            // Loads the tarja joined with Variedad for the species and with Producto for the
            // subspecies, limited to the request's plant and season.
            sql = " SELECT Tarjas.Fecha_Tarja, Tarjas.Cod_Producto, Tarjas.Cod_Envase, Tarjas.Estado_Inspeccion, " +
            " Variedad.Cod_Especie, Producto.Cod_SubEsp, Tarjas.Id_Planta_Actual" +
            " from Tarjas " +
            " inner join Variedad " +
            " on Tarjas.Cod_Variedad=Variedad.Cod_Variedad " +
            " inner join Producto " +
            " on Tarjas.cod_producto=Producto.cod_producto " +
            " Where Tarjas.Id_Tarja='" + idTarja + "' AND Cod_Tem='" + codTem + "' AND Id_Planta = '" + idPlanta + "'";

            foreach (DataRow dr in acceso.ejecutarSelectDt(sql).Rows)
            {
                tar.CodProducto = dr["Cod_Producto"].ToString();
                tar.CodEnvase = dr["Cod_Envase"].ToString();
                // Estado_Inspeccion and Cod_SubEsp must hold integer text. A NULL there throws
                // FormatException before any check runs.
                tar.EstadoInspec = Convert.ToInt32(dr["Estado_Inspeccion"].ToString());
                tar.CodEspecie = dr["Cod_Especie"].ToString();
                tar.IdPlantaActual = dr["Id_Planta_Actual"].ToString();
                tar.CodSubEspecie = Convert.ToInt32(dr["Cod_SubEsp"].ToString());
                tar.FechaTarja = dr["Fecha_Tarja"].ToString();
            }

            #region Validaciones Iniciales

            // ------------------------  Inicio Validaciones --------------------------------
            ValidarExisteRequest ValidaExisteRequest = new ValidarExisteRequest();
            ResponseValidarExiste ValidaExisteResponse = new ResponseValidarExiste();

            // 1) Validar que la tarja esté en stock
            ValidaExisteRequest.Tabla = "Tarjas with (nolock)";
            // Check 1: a row with a non-empty Tip_Proc_Final means the tarja already has a final
            // process, so it counts as out of stock and the call stops. The update below sets this
            // field to 'DE', so a tarja that was already loaded fails here on a second attempt.
            ValidaExisteRequest.Filtro = "Id_Tarja='" + idTarja + "' AND Cod_Tem = '" + codTem + "' and Tip_Proc_Final<>''";
            ValidaExisteResponse = funcion.ValidarExiste(ValidaExisteRequest);
            if (ValidaExisteResponse.Existe)
            {
                response.Realizado = false;
                response.MensajeSalida = "La Tarja " + VaciarTarjaDespachorequest.Id_Tarja + " no se encuentra en stock";
                return response;
            }

            // 2) Validar que la tarja no se encuentre en otro Packing List
            ValidaExisteRequest.Tabla = "Det_Despacho with (nolock)";
            // Check 2 looks only for Det_Despacho rows in the same season under a different
            // packing list. A row under the same Num_Plist passes this check.
            ValidaExisteRequest.Filtro = "Id_Tarja='" + idTarja + "' AND Num_PList<> " + VaciarTarjaDespachorequest.Num_Plist.ToString() + " AND Cod_Tem = '" + codTem + "'";
            ValidaExisteResponse = funcion.ValidarExiste(ValidaExisteRequest);
            if (ValidaExisteResponse.Existe)
            {
                response.Realizado = false;
                response.MensajeSalida = "La Tarja " + VaciarTarjaDespachorequest.Id_Tarja + " se encuentra en otro Packing List";
                return response;
            }

            // 3) Validar que la tarja no se encuentre reservada a otro proceso
            RetornaDatoRequest RetornaDataRequest = new RetornaDatoRequest();
            ResponseRetornaDato RetornaDataResponse = new ResponseRetornaDato();
            RetornaDataRequest.Tabla = "Tarjas with (nolock)";
            // isnull turns a missing reservation into an empty string, so an unreserved tarja
            // returns an empty DatoCampo.
            RetornaDataRequest.Campo = "isnull(Cod_Tipo_ProcesoReserva,'') as Cod_Tipo_ProcesoReserva";
            RetornaDataRequest.Filtro = "Id_Tarja='" + idTarja + "' AND Cod_Tem = '" + codTem + "'";

            RetornaDataResponse = funcion.RetornaDato(RetornaDataRequest);
            // Blocks only when the lookup succeeded and returned a code. A failed lookup (Valido
            // false) lets the call go on.
            if (RetornaDataResponse.Valido && RetornaDataResponse.DatoCampo != String.Empty)
            {
                response.Realizado = false;
                response.MensajeSalida = "Esta tarja esta reservada para ser vaciada a otro proceso. Quite la reserva en Herramientas->Reserva Tarja.";
                return response;
            }

            // 4) Validar que la tarja pertenezca al cliente
            ValidaExisteRequest.Tabla = "Tarjas with (nolock)";
            // Check 4 compares with pack.Cod_ClienteInt, read from the packing list header. The
            // value is escaped again because it comes from the database, not from the request.
            ValidaExisteRequest.Filtro = "Id_Tarja='" + idTarja + "' AND Cod_ClienteInt='" + Limpiar(pack.Cod_ClienteInt) + "' AND Cod_Tem = '" + codTem + "'";
            ValidaExisteResponse = funcion.ValidarExiste(ValidaExisteRequest);
            // Checks 1 and 2 fail when a row exists; checks 4 and 5 fail when the row is missing.
            if (!ValidaExisteResponse.Existe)
            {
                response.Realizado = false;
                response.MensajeSalida = "La Tarja " + VaciarTarjaDespachorequest.Id_Tarja + " no pertenece al cliente interno del Packing List";
                return response;
            }

            // 5) Validar que la tarja exista en el packing list
            ValidaExisteRequest.Tabla = "det_PackingList with (nolock)";
            // Check 5: the tarja must appear in det_PackingList under this Num_Plist in the same
            // season.
            ValidaExisteRequest.Filtro = "Num_PList=" + VaciarTarjaDespachorequest.Num_Plist.ToString() + " AND Id_Tarja='" + idTarja + "' AND Cod_Tem = '" + codTem + "'";
            ValidaExisteResponse = funcion.ValidarExiste(ValidaExisteRequest);
            if (!ValidaExisteResponse.Existe)
            {
                response.Realizado = false;
                response.MensajeSalida = "La Tarja " + VaciarTarjaDespachorequest.Id_Tarja + " no se encuentra en el packing list N°: " + VaciarTarjaDespachorequest.Num_Plist.ToString();
                return response;
            }
            // ------------------------  Fin Validaciones --------------------------------
            #endregion

            acceso.iniTransaccion();

            // The insert, the tarja update and the packing list update all run inside the
            // transaction opened just before. All the checks have already passed by this point,
            // and the outcome of the three statements is reported by the single finTransaccion
            // result below.
            string sqlIns = " Insert Into det_Despacho (Num_Despacho, Id_Tarja, Cod_Tem, Id_Planta, Num_PList, Cod_AreaContenedor) " +
                " Values (" + VaciarTarjaDespachorequest.Num_Despacho.ToString() + ", '" + idTarja + "','" + codTem + "','" + idPlanta + "'," + VaciarTarjaDespachorequest.Num_Plist.ToString() + ",'" + Limpiar(VaciarTarjaDespachorequest.Cod_AreaContenedor) + "')";
            acceso.ejecutarQueryTransaccion(sqlIns);

            // Marks the tarja with final process 'DE' and this dispatch number, which is what
            // makes check 1 reject it later. This filter uses Id_Planta_Actual, not Id_Planta.
            string sqlUpd = " Update Tarjas Set Num_Proc_Final=" + VaciarTarjaDespachorequest.Num_Despacho.ToString() + ",tip_proc_final='DE' Where id_tarja='" + idTarja + "' and Cod_Tem='" + codTem + "' and Id_Planta_Actual = '" + idPlanta + "'";
            acceso.ejecutarQueryTransaccion(sqlUpd);

            // Links the whole packing list to this dispatch through Num_Desp, so every tarja of
            // that list is tied to it.
            string sqlUpd2 = " Update Packing_List Set Num_Desp=" + VaciarTarjaDespachorequest.Num_Despacho.ToString() +
            " Where Num_PList='" + VaciarTarjaDespachorequest.Num_Plist.ToString() + "' and Cod_Tem='" + codTem + "' and Id_Planta = '" + idPlanta + "'";
            acceso.ejecutarQueryTransaccion(sqlUpd2);

            // Realizado comes straight from finTransaccion, and every branch below sets it again.
            response.Realizado = acceso.finTransaccion();
            if (response.Realizado == true)
            {

                //Ahora validar si es DC/DL y obtener el número SAG
                ValidaExisteRequest.Tabla = "dbo.Enc_Despacho INNER JOIN dbo.Det_Despacho ON dbo.Enc_Despacho.num_Despacho = dbo.Det_Despacho.Num_Despacho AND dbo.Enc_Despacho.Cod_Tem = dbo.Det_Despacho.Cod_Tem AND dbo.Enc_Despacho.Id_Planta = dbo.Det_Despacho.Id_planta INNER JOIN dbo.Packing_List ON dbo.Det_Despacho.Cod_Tem = dbo.Packing_List.Cod_tem AND dbo.Det_Despacho.Num_PList = dbo.Packing_List.Num_Plist INNER JOIN dbo.Enc_OrdenPedido ON dbo.Packing_List.Nro_Embarque = dbo.Enc_OrdenPedido.Nro_Embarque AND dbo.Packing_List.Cod_tem = dbo.Enc_OrdenPedido.Cod_Tem ";
                // After the commit, this join checks whether the dispatch is linked, through its
                // packing lists, to an Enc_OrdenPedido with Cod_CondicionTarja = 2. A SAG number
                // is requested only in that case.
                ValidaExisteRequest.Filtro = "Enc_OrdenPedido.Cod_CondicionTarja = 2 AND Enc_Despacho.Cod_Tem = '" + codTem + "' AND Enc_Despacho.Id_Planta = '" + idPlanta + "' AND Enc_Despacho.Num_Despacho = " + VaciarTarjaDespachorequest.Num_Despacho.ToString();
                if (funcion.ValidarExiste(ValidaExisteRequest).Existe)
                {
                    ObtenerNumSAGRequest ObtenerNumSAGreq = new ObtenerNumSAGRequest();
                    ResponseObtenerNumSAG ObtenerNumSAGres = new ResponseObtenerNumSAG();
                    // ObtenerNumSAG receives the raw request values, not the values returned by
                    // Limpiar.
                    ObtenerNumSAGreq.Cod_Tem = VaciarTarjaDespachorequest.Cod_Tem;
                    ObtenerNumSAGreq.Id_Planta = VaciarTarjaDespachorequest.Id_Planta;
                    ObtenerNumSAGreq.Num_Despacho = VaciarTarjaDespachorequest.Num_Despacho;
                    ObtenerNumSAGres = funcion.ObtenerNumSAG(ObtenerNumSAGreq);
                    // Needs both success and a positive number. A zero or negative UltimoNumero
                    // leads to the message saying the number could not be obtained.
                    if (ObtenerNumSAGres.Realizado && ObtenerNumSAGres.UltimoNumero > 0) //Actualizar número SAG
                    {
                        // This is a second, separate transaction. If it fails, the tarja load
                        // stays committed, so Realizado stays true and only Num_DespSAG is 0, with
                        // a warning message.
                        acceso.iniTransaccion();
                        string sqlUpd3 = " Update Enc_Despacho Set Num_SAG=" + ObtenerNumSAGres.UltimoNumero.ToString() + " Where Num_Despacho='" + VaciarTarjaDespachorequest.Num_Despacho.ToString() + "' and Cod_Tem='" + codTem + "' and Id_Planta = '" + idPlanta + "'";
                        acceso.ejecutarQueryTransaccion(sqlUpd3);
                        if (acceso.finTransaccion())
                        {
                            // Num_DespSAG returns the same number just written to
                            // Enc_Despacho.Num_SAG.
                            response.Num_DespSAG = ObtenerNumSAGres.UltimoNumero;
                            response.MensajeSalida = "Vaciado Despacho realizado con éxito";
                            response.Realizado = true;
                        }
                        else
                        {
                            response.Num_DespSAG = 0;
                            response.MensajeSalida = "Vaciado Despacho realizado con éxito, pero, no ha podido actualizar el número SAG";
                            response.Realizado = true;
                        }
                    }
                    else
                    {
                        response.Num_DespSAG = 0;
                        response.MensajeSalida = "Vaciado Despacho realizado con éxito, pero, no ha podido obtener ni actualizar el número SAG";
                        response.Realizado = true;
                    }
                }
                else
                {
                    // Orders without condition 2 get Num_DespSAG 0 and the plain success message.
                    response.Num_DespSAG = 0;
                    response.MensajeSalida = "Vaciado Despacho realizado con éxito";
                    response.Realizado = true;
                }
            }
            else
            {
                // This failure branch leaves Num_DespSAG unset.
                response.MensajeSalida = "Se produjo un error al vaciar tarja a Despacho";
                response.Realizado = false;
            }

            return response;
        }


        // Clase:   Despacho.cs
        // Objetivo:   Listado de fotos por tipo de contenedor para despacho
        public ResponseListadoFotosContenedorDespacho ListadoFotosContenedorDespacho(ListadoFotosContenedorDespachoRequest ListadoFotosContenedorDespachorequest)
        {
            ResponseListadoFotosContenedorDespacho response = new ResponseListadoFotosContenedorDespacho();
            VelviTra.Modelo.AccesoDatosSQL acceso = new Modelo.AccesoDatosSQL();
            DataTable dt = new DataTable();
            // Valido starts as true and is cleared only by the empty case below, which decides
            // whether the per-photo loop runs.
            response.Valido = true;
            Funciones funcion = new Funciones();


            string sql = "";
            // Lists the photo slots defined for the container type through Sn_Foto_Contenedor,
            // ordered by Orden_Foto. The query does not depend on the dispatch.
            sql = " SELECT Fotos_Contenedor.Cod_FotoContenedor, Fotos_Contenedor.Nom_FotoContenedor " +
            " FROM Sn_Foto_Contenedor INNER JOIN  Fotos_Contenedor ON Sn_Foto_Contenedor.Cod_FotoContenedor = Fotos_Contenedor.Cod_FotoContenedor " +
            " WHERE Sn_Foto_Contenedor.Cod_TipoContenedor = '" + Limpiar(ListadoFotosContenedorDespachorequest.Cod_TipoContenedor) + "' Order By Fotos_Contenedor.Orden_Foto";
            dt = acceso.ejecutarSelectDt(sql);

            if (dt.Rows.Count == 0)
            {
                VelviTra.Clases.ListadoFotosContenedorDespacho linea = new ListadoFotosContenedorDespacho();
                linea.Cod_FotoContenedor = "0000000000";
                linea.Nom_FotoContenedor = "Foto Prueba";
                linea.Foto = "Sin Foto";

                response.lista.Add(linea);
                response.MensajeSalida = "1 Registro de prueba encontrados";
                response.Valido = false;
            }

            if (response.Valido)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    VelviTra.Clases.ListadoFotosContenedorDespacho linea = new ListadoFotosContenedorDespacho();
                    linea.Cod_FotoContenedor = dr["Cod_FotoContenedor"].ToString();
                    linea.Nom_FotoContenedor = dr["Nom_FotoContenedor"].ToString();


                    // For each slot, one more lookup fetches the stored photo bytes for this
                    // plant, season, dispatch and photo code, so n slots cost n+1 queries.
                    RetornaDatoRequest RetornaDataRequest = new RetornaDatoRequest();
                    ResponseRetornaFoto RetornaDataResponse = new ResponseRetornaFoto();
                    RetornaDataRequest.Tabla = "Det_DespachoFotosContenedor with (nolock)";
                    RetornaDataRequest.Campo = "Foto";
                    RetornaDataRequest.Filtro = "Id_Planta='" + Limpiar(ListadoFotosContenedorDespachorequest.Id_Planta) + "' AND Cod_Tem = '" + Limpiar(ListadoFotosContenedorDespachorequest.Cod_Tem) + "'" + RetornaDataRequest.Filtro +
                        " and num_Despacho=" + ListadoFotosContenedorDespachorequest.Num_Despacho.ToString() + " and Cod_FotoContenedor = '" + Limpiar(dr["Cod_FotoContenedor"].ToString()) + "'";
                    RetornaDataResponse = funcion.RetornaFoto(RetornaDataRequest);

                    if (RetornaDataResponse.Valido && RetornaDataResponse.DatoCampo != null)
                    {
                        // Stored bytes are decoded as ASCII, the counterpart of the CAST to
                        // VARBINARY in ActualizarFotoContenedorDespacho. For example, text "AB"
                        // saved there is stored as two bytes and reads back here as "AB".
                        linea.Foto = System.Text.Encoding.ASCII.GetString(RetornaDataResponse.DatoCampo);

                    }

                    // Slots with no stored photo are still returned, with Foto left unset.
                    response.lista.Add(linea);
                    response.MensajeSalida = dt.Rows.Count.ToString() + " Registros encontrados";
                    response.Valido = true;
                }
            }



            return response;
        }



        //Clase: Despacho.cs
       //Objetivo: Actualizar fotos por tipo de contenedor para despacho
       public ResponseActualizarFotoContenedorDespacho ActualizarFotoContenedorDespacho(ActualizarFotoContenedorDespachoRequest ActualizarFotoContenedorDespachorequest)
        {
            ResponseActualizarFotoContenedorDespacho response = new ResponseActualizarFotoContenedorDespacho();
            VelviTra.Modelo.AccesoDatosSQL acceso = new Modelo.AccesoDatosSQL();
            Funciones funcion = new Funciones();

            string idPlanta = Limpiar(ActualizarFotoContenedorDespachorequest.Id_Planta);
            string codTem = Limpiar(ActualizarFotoContenedorDespachorequest.Cod_Tem);
            string codFoto = Limpiar(ActualizarFotoContenedorDespachorequest.Cod_FotoContenedor);
            string codTipo = Limpiar(ActualizarFotoContenedorDespachorequest.Cod_TipoContenedor);
            // The photo arrives as text and is escaped like any other string, because it is placed
            // as a quoted literal inside the CAST below.
            string foto = Limpiar(ActualizarFotoContenedorDespachorequest.Foto);

            ValidarExisteRequest ValidaExisteRequest = new ValidarExisteRequest();
            ResponseValidarExiste ValidaExisteResponse = new ResponseValidarExiste();
            ValidaExisteRequest.Tabla = "Det_DespachoFotosContenedor with (nolock)";
            // The match key is plant, season, dispatch, photo code and container type. Choosing
            // between update and insert below keeps one row for each such key.
            ValidaExisteRequest.Filtro = "Id_Planta='" + idPlanta + "' AND Cod_Tem = '" + codTem + "'" + ValidaExisteRequest.Filtro +
              " and num_Despacho=" + ActualizarFotoContenedorDespachorequest.Num_Despacho.ToString() + " and Cod_FotoContenedor = '" + codFoto + "' and Cod_TipoContenedor ='" + codTipo + "'";

            // The existence check runs before, and outside, the transaction opened next.
            ValidaExisteResponse = funcion.ValidarExiste(ValidaExisteRequest);


            acceso.iniTransaccion();
            if (ValidaExisteResponse.Existe)
            {
                // A CAST of the text literal to VARBINARY(MAX) stores the bytes of the text, which
                // ListadoFotosContenedorDespacho reads back with ASCII decoding.
                string sqlUpd = " UPDATE TT " +
                    " SET foto = CAST('" + foto + "' AS VARBINARY(MAX)) " +
                    " FROM Det_DespachoFotosContenedor As TT WITH (NOLOCK) WHERE Id_Planta='" + idPlanta + "' AND Cod_Tem = '" + codTem + "'" +
                " and num_Despacho=" + ActualizarFotoContenedorDespachorequest.Num_Despacho.ToString() + " and Cod_FotoContenedor = '" + codFoto + "' and Cod_TipoContenedor ='" + codTipo + "'";

                acceso.ejecutarQueryTransaccion(sqlUpd);

            }
            else
            {
                // No row exists for the key yet, so a new row is inserted with the same key fields
                // and the photo.
                string sqlIns = " Insert Into Det_DespachoFotosContenedor (Id_Planta, num_Despacho, Cod_Tem, Cod_TipoContenedor, Cod_FotoContenedor, Foto) " +
                " Values ('" + idPlanta + "', " + ActualizarFotoContenedorDespachorequest.Num_Despacho.ToString() + ", '" + codTem + "','" + codTipo + "','" + codFoto + "', CAST('" + foto + "' AS VARBINARY(MAX)) )";

                acceso.ejecutarQueryTransaccion(sqlIns);
            }

            // Realizado reflects only the finTransaccion result, and the message follows from it.
            response.Realizado = acceso.finTransaccion();
            if (response.Realizado == true)
            {
                response.MensajeSalida = "Foto actualizada con exito";
            }
            else
            {
                response.MensajeSalida = "Se produjo un error al actualizar foto";
            }

            return response;
        }




        // Clase:   Despacho.cs
        // Objetivo:   Listado de Tarjas packing list sin despacho
        public ResponseListadoTarjasPackingListSinDespacho ListadoTarjasPackingListSinDespacho(ListadoTarjasPackingListSinDespachoRequest ListadoTarjasPackingListSinDespachorequest)
        {
            ResponseListadoTarjasPackingListSinDespacho response = new ResponseListadoTarjasPackingListSinDespacho();
            VelviTra.Modelo.AccesoDatosSQL acceso = new Modelo.AccesoDatosSQL();
            DataTable dt = new DataTable();
            // DISTINCT collapses the view's tarja rows to one per packing list number. The result
            // therefore lists packing lists, not tarjas, for the given client, season and plant.
            string sql = " SELECT DISTINCT Num_Plist " +
                "  FROM SGN2_ProcesoDespacho_Tarjas_SinDespacho Where Cod_cliente='" + Limpiar(ListadoTarjasPackingListSinDespachorequest.Cod_cliente) + "' and Cod_Tem='" + Limpiar(ListadoTarjasPackingListSinDespachorequest.Cod_Tem) + "' AND Id_Planta = '" + Limpiar(ListadoTarjasPackingListSinDespachorequest.Id_Planta) + "' Order by Num_Plist";

            dt = acceso.ejecutarSelectDt(sql);

            // When there are no rows, Valido is false and the message is set to the placeholder
            // text.
            if (dt.Rows.Count == 0)
            {
                VelviTra.Clases.ListadoPackingListSinDespacho linea = new ListadoPackingListSinDespacho();
                linea.Num_Plist = 0;
                response.MensajeSalida = "1 Registro de prueba encontrado";
                response.Valido = false;
            }

            foreach (DataRow dr in dt.Rows)
            {
                VelviTra.Clases.ListadoPackingListSinDespacho linea = new ListadoPackingListSinDespacho();
                // Num_Plist is trimmed and then parsed as Int64. A NULL value throws.
                linea.Num_Plist = Convert.ToInt64(dr["Num_Plist"].ToString().Trim());

                response.lista.Add(linea);
                response.MensajeSalida = dt.Rows.Count.ToString() + " Registros encontrados";
                response.Valido = true;
            }

            return response;
        }

        // Escapa las comillas simples de un valor antes de incluirlo en una sentencia SQL
        private static string Limpiar(object valor)
        {
            // Doubles every single quote, so a'b becomes a''b inside a quoted SQL literal. Null
            // becomes an empty string, and any other object uses its ToString.
            return valor == null ? "" : valor.ToString().Replace("'", "''");
        }
    }
}
