/*
 * Empties a tarja into a process. VaciarTarja validates the request through Funciones, records
 * which productor had the most input kilos, inserts the input row and marks the tarja's final
 * process. Only when the process already has output does it recalculate proportions by process and
 * by lot, then the productor with most kilos. Each step runs only if the previous one succeeded,
 * and the first failure returns Realizado false with a message. Insertar makes its two writes in
 * one transaction through AccesoDatosSQL; later queries are built as filter text, with TextoSql
 * doubling apostrophes.
 */
using System;
using System.ServiceModel;
using VelviTra.Clases;
using System.Data.SqlClient;
using VelviTra.Modelo;

namespace VelviTra.Servicios
{
    public class Vaciado:IVaciado 
    {
        /// <summary>
        /// Instance state written during VaciarTarja and read later in the same call; each call
        /// overwrites it before reading it.
        /// </summary>
        private string CodProductor_Mas_kilos = "";
        
        public ResponseVaciarTarja VaciarTarja(VaciarTarjaRequest VaciarTarjarequest)
        {
            ResponseVaciarTarja Response = new ResponseVaciarTarja();
            Funciones Fnc = new Funciones();

            // Stays 0 unless the weight query succeeds with a positive total, and that 0 is then
            // what the proportion steps receive.
            double DatoPesoNeto = 0;

            //VALIDAR TARJA PARA VACIADO
            ValidacionesTarjaVaciadoRequest ValidaTarjaRequest = new ValidacionesTarjaVaciadoRequest();
            ResponseValidacionesTarjaVaciado ValidaTarjaResponse = new ResponseValidacionesTarjaVaciado();

            // Request fields are copied one by one, so a new request field reaches validation only
            // once it is copied here too.
            ValidaTarjaRequest.ClienteInterno = VaciarTarjarequest.ClienteInterno;
            ValidaTarjaRequest.Cod_Tem = VaciarTarjarequest.Cod_Tem;
            ValidaTarjaRequest.Condicion = VaciarTarjarequest.Condicion;
            ValidaTarjaRequest.Id_Planta = VaciarTarjarequest.Id_Planta;
            ValidaTarjaRequest.NumProceso = VaciarTarjarequest.NumProceso;
            ValidaTarjaRequest.TipoProceso = VaciarTarjarequest.TipoProceso;
            ValidaTarjaRequest.ValidaTarja = VaciarTarjarequest.ValidaTarja;
            ValidaTarjaRequest.xfecha = VaciarTarjarequest.xfecha;
            ValidaTarjaRequest.xfechaproc = VaciarTarjarequest.xfechaproc;
            ValidaTarjaRequest.xhora = VaciarTarjarequest.xhora;
            ValidaTarjaRequest.xtarja = VaciarTarjarequest.xtarja;
            ValidaTarjaRequest.Excluir = VaciarTarjarequest.Excluir;

            ValidaTarjaResponse = Fnc.ValidacionesTarjaVaciado(ValidaTarjaRequest);

            // A validation failure returns before anything is written.
            if (!ValidaTarjaResponse.Valido)
            {
                Response.MensajeSalida = ValidaTarjaResponse.MensajeSalida;
                Response.Realizado = false;
                return Response;
            }

            //OBENER PRODUCTOR CON MAS KILOS EN ENTRADA
			ProductorConMasKilosEntradaRequest ProductorkilosRequest=new ProductorConMasKilosEntradaRequest();
			ResponseProductorConMasKilosEntrada ProductorkilosResponse=new ResponseProductorConMasKilosEntrada();

			ProductorkilosRequest.Cod_Tem=VaciarTarjarequest.Cod_Tem;
			ProductorkilosRequest.Id_Planta=VaciarTarjarequest.Id_Planta;
			ProductorkilosRequest.NumProcesoOrigen=VaciarTarjarequest.NumProceso;
			ProductorkilosRequest.TipoProcesoOrigen=VaciarTarjarequest.TipoProceso;

			// Queried before Insertar adds this tarja, so the result reflects the process input as
			// it stood before; it is passed on later as Prod_Anterior.
			ProductorkilosResponse=Fnc.ProductorConMasKilosEntrada(ProductorkilosRequest);
			
			CodProductor_Mas_kilos=ProductorkilosResponse.CodProductor_Mas_kilos;

            //INSERTAR INPUT PROCESO
            if (!Insertar(VaciarTarjarequest.NumProceso, VaciarTarjarequest.xtarja, VaciarTarjarequest.TipoProceso, VaciarTarjarequest.xfecha, VaciarTarjarequest.xhora, VaciarTarjarequest.Id_Planta,
                           VaciarTarjarequest.Cod_Tem, VaciarTarjarequest.Id_Linea))
            {
                // Insertar returns false when its transaction did not commit, so no partial input
                // row or tarja update remains.
                Response.Realizado = false;
                Response.MensajeSalida = "Se produjo un error al vaciar tarja";
                return Response;
            }

            //OBTENER PESO NETO VACIADO
            RetornaDatoRequest retornadato = new RetornaDatoRequest();
            ResponseRetornaDato RetornaPesoNetoResponse = new ResponseRetornaDato();

            // The join matches each input row to its tarja in the tarja's current planta. The sum
            // covers every tarja already emptied into this process, not only the one just added;
            // for example, 10 envases of 20 and 5 of 30 give 200 + 150 = 350.
            retornadato.Tabla = @"dbo.Tarjas INNER JOIN dbo.Input_Proceso ON dbo.Tarjas.Id_Tarja = dbo.Input_Proceso.Id_Tarja AND dbo.Tarjas.Cod_Tem = dbo.Input_Proceso.Cod_Tem AND dbo.Tarjas.Id_Planta_Actual = dbo.Input_Proceso.Id_Planta";
            retornadato.Campo = @"SUM(dbo.Tarjas.Num_Envases * dbo.Tarjas.Peso_Neto) AS Peso_Neto";
            // TextoSql doubles apostrophes in each text value, so O'Neil becomes O''Neil;
            // NumProceso is numeric and goes in unquoted.
            retornadato.Filtro = @"dbo.Input_Proceso.Cod_Tip_Proceso = '" + TextoSql(VaciarTarjarequest.TipoProceso) + "' AND dbo.Input_Proceso.Num_Proceso = " + VaciarTarjarequest.NumProceso.ToString()
                        + " AND dbo.Tarjas.Cod_Tem='" + TextoSql(VaciarTarjarequest.Cod_Tem) + "' AND dbo.Input_Proceso.Id_Planta = '" + TextoSql(VaciarTarjarequest.Id_Planta) + @"' " 
                        + " GROUP BY dbo.Tarjas.Cod_Tem,dbo.Input_Proceso.Cod_Tip_Proceso, dbo.Input_Proceso.Num_Proceso, dbo.Input_Proceso.Id_Planta";

            RetornaPesoNetoResponse = Fnc.RetornaDato(retornadato);
            // The && stops before the conversion when the query did not succeed.
            if (RetornaPesoNetoResponse.Valido && Convert.ToDouble(RetornaPesoNetoResponse.DatoCampo) > 0)
            {
                DatoPesoNeto = Convert.ToDouble(RetornaPesoNetoResponse.DatoCampo);
            }


            //VALIDAR OUTPUT CREADO

            ValidarExisteRequest ValidarExisteTotalKilosRequest = new ValidarExisteRequest();
            ResponseValidarExiste ValidarExisteTotalKilosResponse = new ResponseValidarExiste();

            ValidarExisteTotalKilosRequest.Tabla = "Output_Proceso with (nolock)";
            // Uses the same keys as the weight query: process type and number, Cod_Tem and planta.
            ValidarExisteTotalKilosRequest.Filtro = "Cod_Tip_Proceso =  '" + TextoSql(VaciarTarjarequest.TipoProceso) + "' AND Num_Proceso = " + VaciarTarjarequest.NumProceso.ToString()
            + " AND Cod_tem = '" + TextoSql(VaciarTarjarequest.Cod_Tem) + "' AND Id_Planta = '" + TextoSql(VaciarTarjarequest.Id_Planta) + "'";

            ValidarExisteTotalKilosResponse = Fnc.ValidarExiste(ValidarExisteTotalKilosRequest);

            // With no output rows yet there is nothing to apportion, so the call ends in success
            // right after the insert.
            if (ValidarExisteTotalKilosResponse.Existe)
            {
                //EXIISTE OUTPUT, ESTABLECER TOTAL KILOS

                //PERPORCION DE TARJAS POR PROCESO
                EstablecerProporcionesTarjasPorProcesoRequest ProporcionesTarjaProcesoRequest = new EstablecerProporcionesTarjasPorProcesoRequest();
                ResponseEstablecerProporcionesTarjasPorProceso ProporcionesTarjaProcesoResponse = new ResponseEstablecerProporcionesTarjasPorProceso();

                ProporcionesTarjaProcesoRequest.Cod_Tem = VaciarTarjarequest.Cod_Tem;
                ProporcionesTarjaProcesoRequest.Id_Planta = VaciarTarjarequest.Id_Planta;
                ProporcionesTarjaProcesoRequest.Num_Proc_Final = VaciarTarjarequest.NumProceso;
                ProporcionesTarjaProcesoRequest.Tip_Proc_Final = VaciarTarjarequest.TipoProceso;
                ProporcionesTarjaProcesoRequest.TotKilosVac = DatoPesoNeto;

                ProporcionesTarjaProcesoResponse = Fnc.EstablecerProporcionesTarjasPorProceso(ProporcionesTarjaProcesoRequest);
                
                // The input row is already committed at this point, so returning failure here
                // leaves the tarja emptied into the process.
                if (!ProporcionesTarjaProcesoResponse.valido)
                {
                    Response.Realizado = false;
                    Response.MensajeSalida = "No se pudo establecer proporciones por proceso";
                    return Response;
                }


                //PORPORCIONES TARJAS LOTE 
                EstablecerProporcionesTarjasLotesRequest ProporcionesTarjaLoteRequest = new EstablecerProporcionesTarjasLotesRequest();
                ResponseEstablecerProporcionesTarjasLotes ProporcionesTarjaLoteResponse = new ResponseEstablecerProporcionesTarjasLotes();

                ProporcionesTarjaLoteRequest.Cod_Tem = VaciarTarjarequest.Cod_Tem;
                ProporcionesTarjaLoteRequest.Id_Planta = VaciarTarjarequest.Id_Planta;
                ProporcionesTarjaLoteRequest.Num_Proc_Final = VaciarTarjarequest.NumProceso;
                ProporcionesTarjaLoteRequest.Tip_Proc_Final = VaciarTarjarequest.TipoProceso;
                ProporcionesTarjaLoteRequest.TotKilosVac = DatoPesoNeto;

                ProporcionesTarjaLoteResponse = Fnc.EstablecerProporcionesTarjasLotes(ProporcionesTarjaLoteRequest);

                if (!ProporcionesTarjaLoteResponse.valido)
                {
                    Response.Realizado = false;
                    Response.MensajeSalida = "No se pudo establecer proporciones por lote";
                    return Response;
                }


                //PRODUCTOR CON MAS KILOS
                EstablecerProductorConMasKilosRequest ProductorConMasKilosRequest = new EstablecerProductorConMasKilosRequest();
                ResponseEstablecerProductorConMasKilos ProductorConMasKilosResponse = new ResponseEstablecerProductorConMasKilos();
                
                ProductorConMasKilosRequest.Cod_Tem = VaciarTarjarequest.Cod_Tem;
                ProductorConMasKilosRequest.Id_Planta = VaciarTarjarequest.Id_Planta;
                ProductorConMasKilosRequest.TipoProceso = VaciarTarjarequest.TipoProceso;
                ProductorConMasKilosRequest.NumProceso = VaciarTarjarequest.NumProceso;
                // Passes the productor read before the insert, not a fresh value.
                ProductorConMasKilosRequest.Prod_Anterior = CodProductor_Mas_kilos;
        
                ProductorConMasKilosResponse = Fnc.EstablecerProductorConMasKilos(ProductorConMasKilosRequest);

                if (!ProductorConMasKilosResponse.valido)
                {
                    Response.Realizado = false;
                    Response.MensajeSalida = "No se pudo establecer productor con más kilos";
                    return Response;
                }

            }

            // Reached both when output exists and every step succeeded, and when there is no
            // output yet.
            Response.MensajeSalida = "Vaciado realizado con éxito";
            Response.Realizado = true;
            return Response;
        }


        /// <summary>
        /// Escapes a value for a quoted SQL literal by doubling each apostrophe; null is treated as
        /// an empty string.
        /// </summary>
        private static string TextoSql(string valor)
        {
            return (valor ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Writes the input row and updates the tarja in one transaction on a fresh AccesoDatosSQL,
        /// and returns true only if the commit succeeds.
        /// </summary>
        public bool  Insertar(long Num_Proceso, string Id_Tarja, string Cod_Tip_Proceso, string Fecha_Tarja,
                                            string Hora, string Id_Planta, string Cod_Tem, long Id_Linea)
		{
			AccesoDatosSQL objAccesoDatos = new AccesoDatosSQL();
			objAccesoDatos.iniTransaccion();

            // The date is passed through Convert(Varchar,...,103) on the server, and Id_Linea is
            // stored with the row.
            string _Sql_Insert = "INSERT INTO input_proceso (Cod_Tip_Proceso,Num_proceso, Id_Tarja, Cod_Tem, Id_Planta,Fecha,Hora, Id_Linea) VALUES  " +
                    "(@Cod_Tip_Proceso,@Num_Proceso,@Id_Tarja, @Cod_Tem, @Id_Planta,Convert(Varchar,@Fecha_Tarja,103),@Hora,@Id_Linea)";

			// Each string falls back to an empty string because a SqlParameter whose value is null
			// is sent as not supplied, rather than as NULL.
			objAccesoDatos.ejecutarQueryTransaccion(_Sql_Insert, new SqlParameter[] {
                new SqlParameter("@Cod_Tip_Proceso", Cod_Tip_Proceso ?? ""),
                new SqlParameter("@Num_Proceso", Num_Proceso),
                new SqlParameter("@Id_Tarja", Id_Tarja ?? ""),
                new SqlParameter("@Cod_Tem", Cod_Tem ?? ""),
                new SqlParameter("@Id_Planta", Id_Planta ?? ""),
                new SqlParameter("@Fecha_Tarja", Fecha_Tarja ?? ""),
                new SqlParameter("@Hora", Hora ?? ""),
                new SqlParameter("@Id_Linea", Id_Linea) });

            // Only the tarja with this Cod_Tem in the process's planta, checked through
            // Id_Planta_Actual, is marked. If none matches, nothing changes and the transaction
            // still commits.
            string _Sql_Update = "Update Tarjas Set Num_Proc_Final=@Num_Proceso,Tip_Proc_Final=@Cod_Tip_Proceso Where id_tarja=@Id_Tarja and " +
                    "Cod_Tem=@Cod_Tem and Id_Planta_Actual = @Id_Planta";


			objAccesoDatos.ejecutarQueryTransaccion(_Sql_Update, new SqlParameter[] {
                new SqlParameter("@Num_Proceso", Num_Proceso),
                new SqlParameter("@Cod_Tip_Proceso", Cod_Tip_Proceso ?? ""),
                new SqlParameter("@Id_Tarja", Id_Tarja ?? ""),
                new SqlParameter("@Cod_Tem", Cod_Tem ?? ""),
                new SqlParameter("@Id_Planta", Id_Planta ?? "") });


			// If either statement failed, the connection is already closed, so the commit fails
			// and false is returned.
			return objAccesoDatos.finTransaccion();
		}
    }

}
