/*
 * Serves two read-only listings: the open processes of a plant, season and process type, and the
 * tarjas emptied into one process. Each method builds a SELECT by concatenating request values
 * passed through EscaparSql, runs it on a fresh AccesoDatosSQL and maps every returned row into
 * one list item. Valido and MensajeSalida are set only inside the row loop, so they change only
 * when at least one row comes back.
 */
using System;
using System.ServiceModel;
using VelviTra.Modelo;
using System.Data;
using VelviTra.Clases;

namespace VelviTra.Servicios
{
    public class Listado : IListado
    {

        /// <summary>
        /// Only open processes are listed: isnull(Cerrado,0)=0 treats a null Cerrado as open. Rows
        /// come newest first because they are ordered by Fecha_Proc + H_Inicio descending.
        /// </summary>
        public ResponseListadoPrincipalProceso ListadoPrincipalProceso(ListadoPrincipalProcesoRequest ListadoPrincipalProcesorequest)
        {
            ResponseListadoPrincipalProceso ResponseListadoPrincipalProceso = new ResponseListadoPrincipalProceso();

            AccesoDatosSQL db = new AccesoDatosSQL();
            DataTable dataTable = new DataTable();

            //Pedir a la base de dato el listado
            string strSQl = (" SELECT Num_Proceso,Fecha_Proc, Num_Calibradora, H_Inicio, Nom_ClienteInt, Cod_ClienteInt, Num_Lote, TipoLote  " +
                              "From SGN2_ListadoPrincipalProcesos " +
                              "Where isnull(Cerrado,0)=0 and Cod_Tem='" + EscaparSql(ListadoPrincipalProcesorequest.Cod_Tem) + 
                              "' AND Id_Planta = '" + EscaparSql(ListadoPrincipalProcesorequest.Id_Planta) + "' and Cod_Tip_Proceso = '" + EscaparSql(ListadoPrincipalProcesorequest.Tipo_Proceso) + "' " +
                              "Order by Fecha_Proc + H_Inicio Desc");

            // The query text is sent as built; on return every row of the table becomes one
            // ListadoProceso.
            dataTable = db.ejecutarSelectDt(strSQl);
            foreach (DataRow row in dataTable.Rows)
            {
                ListadoProceso obj = new ListadoProceso();

                // Num_Proceso, Num_Lote and TipoLote go through Convert.ToInt64 on the raw cell,
                // so these columns must hold a numeric value in every row.
                obj.Num_Proceso = Convert.ToInt64(row["Num_Proceso"]);
                obj.Fecha_Proc = row["Fecha_Proc"].ToString();
                // Trim removes surrounding spaces from these two values only; the other text
                // fields are passed as stored.
                obj.Num_Calibradora = row["Num_Calibradora"].ToString().Trim();
                obj.H_Inicio = row["H_Inicio"].ToString().Trim();
                obj.Cod_ClienteInt = row["Cod_ClienteInt"].ToString();
                obj.Nom_ClienteInt = row["Nom_ClienteInt"].ToString();
                obj.Num_Lote = Convert.ToInt64(row["Num_Lote"]);
                obj.Tipo_Lote = Convert.ToInt64(row["TipoLote"]);

                // Agregar el objeto a la lista de resultado
                ResponseListadoPrincipalProceso.lista.Add(obj);
                // The text uses the total row count, so every pass writes the same message; with 3
                // rows it reads "3 Registros encontrados". With zero rows the loop never runs, and
                // Valido stays false and MensajeSalida unset.
                ResponseListadoPrincipalProceso.MensajeSalida = dataTable.Rows.Count.ToString() + " Registros encontrados";
                ResponseListadoPrincipalProceso.Valido = true;
            }



            return ResponseListadoPrincipalProceso;
        }
        /// <summary>
        /// Lists the tarjas of one process for a season, plant and process type, highest Id_Tarja
        /// first. Num_Proceso is appended unquoted through ToString instead of going through
        /// EscaparSql.
        /// </summary>
        public ResponseListadoTarjasVaciadasProceso ListadoTarjasVaciadasProceso(ListadoTarjasVaciadasProcesoRequest ListadoTarjasVaciadasProcesorequest)
        {
            ResponseListadoTarjasVaciadasProceso ResponseListadoTarjasVaciadasProceso = new ResponseListadoTarjasVaciadasProceso();

            AccesoDatosSQL db = new AccesoDatosSQL();
            DataTable dataTable = new DataTable();

            //Pedir a la base de dato el listado
            string strSQl = (" SELECT Id_Tarja, Cod_Productor, Nom_Productor, Des_Envase, Des_Producto ,Peso_Neto " +
                              " From SGN2_ListadoTarjasVaciadasProceso " +
                              " Where  Cod_Tem='" + EscaparSql(ListadoTarjasVaciadasProcesorequest.Cod_Tem) +
                              "' AND Id_Planta = '" + EscaparSql(ListadoTarjasVaciadasProcesorequest.Id_Planta) + "' and Cod_Tip_Proceso = '" + EscaparSql(ListadoTarjasVaciadasProcesorequest.Tipo_Proceso) + "'" +
                              " and Num_Proceso="+ ListadoTarjasVaciadasProcesorequest.Num_Proceso.ToString() +
                              " Order by Id_Tarja Desc");

            dataTable = db.ejecutarSelectDt(strSQl);
            foreach (DataRow row in dataTable.Rows)
            {
                ListadoTarjasVaciadas obj = new ListadoTarjasVaciadas();

                obj.Id_Tarja = row["Id_Tarja"].ToString();
                obj.Cod_Productor = row["Cod_Productor"].ToString();
                obj.Nom_Productor = row["Nom_Productor"].ToString().Trim();
                obj.Des_Envase = row["Des_Envase"].ToString().Trim();
                obj.Des_Producto	 = row["Des_Producto"].ToString().Trim();
                // Peso_Neto is turned into text and parsed back with the current culture, so both
                // steps use the same decimal separator.
                obj.Peso_Neto =Convert.ToDouble( row["Peso_Neto"].ToString());

                // Agregar el objeto a la lista de resultado
                ResponseListadoTarjasVaciadasProceso.lista.Add(obj);
                // As in the listing above, the message depends only on the row count and is unset
                // when nothing matches.
                ResponseListadoTarjasVaciadasProceso.MensajeSalida = dataTable.Rows.Count.ToString() + " Registros encontrados";
                ResponseListadoTarjasVaciadasProceso.Valido = true;
            }



            return ResponseListadoTarjasVaciadasProceso;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a single-quoted SQL literal: a'b
        /// becomes a''b. A null argument becomes an empty string through Convert.ToString.
        /// </summary>
        private static string EscaparSql(object valor)
        {
            return Convert.ToString(valor).Replace("'", "''");
        }
    }
}
