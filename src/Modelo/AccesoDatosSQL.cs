/*
 * Runs SQL text against the database named by the BeldebexConnectionString setting, using one
 * SqlConnection per instance, and builds Select, Update, Insert and max-id statements by string
 * concatenation. The execute methods close and reopen that shared connection before each call and,
 * except for the reader, close it again afterwards. Errors are written to the console and turned
 * into false, null or nothing rather than thrown. Transactions follow a fixed order:
 * iniTransaccion opens the connection and starts one, the ejecutarQueryTransaccion variants run
 * inside it, and finTransaccion commits or rolls back and closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;

namespace VelviTra.Modelo
{
    public class AccesoDatosSQL
    {
        /// <summary>
        /// Read when the instance is built, so a missing connection string entry fails
        /// construction; every method on the instance shares this one connection.
        /// </summary>
        public SqlConnection Conexion = new SqlConnection(ConfigurationManager.ConnectionStrings["BeldebexConnectionString"].ConnectionString);

        public SqlDataReader dr;
        /// <summary>
        /// Set by iniTransaccion or iniTransaccionCon and read by the transactional execute methods
        /// and finTransaccion; it stays null until one of those starters runs.
        /// </summary>
        public SqlTransaction transaccion;

        public bool ejecutarQuery(String sql)
        {
            try
            {
                // Closing first lets the method work whether an earlier call left the connection
                // open or closed, since Close on a closed connection does nothing.
                Conexion.Close();
                Conexion.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conexion;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                Conexion.Close();

                return true;
            }
            catch (Exception e)
            {
                // Any failure, from opening the connection to executing the statement, yields
                // false with only a console message.
                Console.WriteLine("Error: " + e.Message);
                Conexion.Close();
                return false;
            }
        }


        public bool ejecutarQueryEscalar(String sql)
        {
            bool VExisteRegistro = false;

            try
            {
                int rowsAfected;

                Conexion.Close();
                Conexion.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conexion;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                // ExecuteScalar returns the first column of the first row. No rows gives null,
                // which Convert.ToInt32 turns into 0, so the result is false. For example, a COUNT
                // returning 3 gives true and 0 gives false.
                rowsAfected = Convert.ToInt32(cmd.ExecuteScalar());
                Conexion.Close();

                if (rowsAfected > 0)
                {
                    VExisteRegistro = true;
                }
                else
                {
                    VExisteRegistro = false;
                }

                return VExisteRegistro;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                Conexion.Close();
                return false;
            }

        }


        public SqlDataReader ejecutarQueryReader(String sql)
        {
            try
            {
                Conexion.Close();
                Conexion.Open();
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conexion;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;

                // The connection is left open because the reader still needs it. The caller must
                // close the reader and the connection, and any later call on this instance closes
                // the connection first, which cuts the reader off.
                return cmd.ExecuteReader();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                Conexion.Close();
                // Null on failure, so callers must check the result before reading.
                return null;
            }
        }

        /// <summary>
        /// Only concatenates: update("T","A=1","B=2") gives "Update T Set A=1 Where B=2". Arguments
        /// go in verbatim, so quoting values is the caller's job.
        /// </summary>
        public String update(String tabla, String parametros, String where)
        {
            String SQL = "Update ";
            SQL = SQL + tabla + " Set " + parametros + " Where " + where;

            return SQL;
        }

        /// <summary>
        /// Fill opens the connection if it is closed and restores that state afterwards, so no
        /// Close/Open is needed here. The given parameters are attached to the select command
        /// before filling.
        /// </summary>
        public DataTable ejecutarSelectDt(string sql, params SqlParameter[] parametros)
        {
            try
            {
                DataTable dt = new DataTable();
                SqlDataAdapter da = new SqlDataAdapter(sql, Conexion);
                da.SelectCommand.Parameters.AddRange(parametros);

                da.Fill(dt);
                return dt;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                // An error returns null, whereas a query with no rows returns an empty table.
                return null;
            }

        }

        public String select(String tabla, String campos, String where)
        {
            String SQL = "Select ";

            SQL = SQL + campos + " From " + tabla + " Where " + where;

            return SQL;
        }

        /// <summary>
        /// Reads the column named by cod_opciones from the first row of Opciones. The helper
        /// instance only builds the text; the query runs on this instance's connection through
        /// ejecutarSelectString.
        /// </summary>
        public String codOpciones(String cod_opciones)
        {
            AccesoDatosSQL objAccesoDatos = new AccesoDatosSQL();

            String valorOpcion = "";

            valorOpcion = ejecutarSelectString(cod_opciones, objAccesoDatos.select("Opciones", cod_opciones, "1=1"));

            return valorOpcion;
        }

        public String ejecutarSelectString(String campo, String sql)
        {
            try
            {
                DataTable dt = new DataTable();

                SqlDataAdapter da = new SqlDataAdapter(sql, Conexion);

                da.Fill(dt);

                // No rows, an error, or a column name missing from the result all give null; a
                // missing column throws inside the try and is caught.
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0][campo].ToString();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                return null;
            }

        }

        /// <summary>
        /// Returns the largest value of column codigo in tabla, cast to int, as a string. The query
        /// runs on a fresh instance and therefore on a separate connection, outside any transaction
        /// open on this one. For example, codes "7" and "12" give "12" because the cast compares
        /// numbers, not text, and an empty table gives "0" through isNull.
        /// </summary>
        public String idtrx(String tabla, String codigo)
        {
            AccesoDatosSQL objDatos = new AccesoDatosSQL();

            DataTable dts = objDatos.ejecutarSelectDt(selectMaxIdtrx(tabla, codigo));

            int i = 0;

            foreach (DataRow row in dts.Rows)
            {
                // The query yields a single row, so the loop just copies its MaxId.
                i = Convert.ToInt32(row["MaxId"]);
            }

            return Convert.ToString(i);
        }

        public String selectMaxIdtrx(String tabla, String parametros)
        {
            // NOLOCK reads without waiting on locks, so values written by uncommitted transactions
            // can be counted.
            String SQL = "Select isNull(max(cast(";

            SQL = SQL + parametros + " as int)),0) as MaxId From " + tabla + " WITH(NOLOCK)";

            return SQL;
        }

        /// <summary>
        /// Same as selectMaxIdtrx, but with a Where filter and without NOLOCK.
        /// </summary>
        public String selectMaxId(String tabla, String parametros, String filtro)
        {
            String SQL = "Select isNull(max(cast(";

            SQL = SQL + parametros + " as int)),0) as MaxId From " + tabla + " Where " + filtro;

            return SQL;
        }

        /// <summary>
        /// Like idtrx, but the maximum is taken only over the rows matching filtro.
        /// </summary>
        public String id(String tabla, String codigo, String filtro)
        {
            AccesoDatosSQL objDatos = new AccesoDatosSQL();

            DataTable dts = objDatos.ejecutarSelectDt(selectMaxId(tabla, codigo, filtro));

            int i = 0;

            foreach (DataRow row in dts.Rows)
            {
                i = Convert.ToInt32(row["MaxId"]);
            }

            return Convert.ToString(i);
        }


        /// <summary>
        /// insertInto("T","A,B","1,2") gives "Insert Into T (A,B) Values (1,2)", with values
        /// inserted verbatim.
        /// </summary>
        public String insertInto(String tabla, String parametros, String values)
        {
            String SQL = "Insert Into ";
            SQL = SQL + tabla + " (" + parametros + ") Values (" + values + ")";

            return SQL;
        }

        /// <summary>
        /// Must run before the transactional execute methods. Reopening discards whatever state
        /// earlier calls left on the connection, including a pending reader.
        /// </summary>
        public void iniTransaccion()
        {
            Conexion.Close();
            Conexion.Open();
            transaccion = Conexion.BeginTransaction();

        }

        /// <summary>
        /// Same as iniTransaccion, but it also returns the connection so that outside commands can
        /// be enlisted through asignaTransaccionComando.
        /// </summary>
        public SqlConnection iniTransaccionCon()
        {
            Conexion.Close();
            Conexion.Open();
            transaccion = Conexion.BeginTransaction();

            return Conexion;
        }

        /// <summary>
        /// A command used inside the transaction needs both the connection and this transaction
        /// set, otherwise SqlClient refuses to execute it.
        /// </summary>
        public SqlCommand asignaTransaccionComando(SqlCommand Comando, SqlConnection sqlConex)
        {
            Comando.Connection = sqlConex;
            Comando.Transaction = transaccion;
            return Comando;
        }

        public void ejecutarQueryTransaccion(string sql)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conexion;
                cmd.Transaction = transaccion;

                cmd.CommandType = CommandType.Text;

                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                // Closing the connection ends the pending transaction with a rollback. Nothing is
                // returned, so the caller learns of the failure only when finTransaccion cannot
                // commit and returns false.
                Conexion.Close();
            }

        }

        public void ejecutarQueryTransaccion(string sql, SqlParameter[] parametros)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conexion;
                cmd.Transaction = transaccion;

                cmd.CommandType = CommandType.Text;

                cmd.CommandText = sql;
                // The array is attached to this command's collection, so the same SqlParameter
                // objects cannot be added to another command.
                cmd.Parameters.AddRange(parametros);
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                Conexion.Close();
            }

        }

        public void ejecutarQueryTransaccionRealizado(string sql, ref bool Realizado, params SqlParameter[] parametros)
        {
            try
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = Conexion;
                cmd.Transaction = transaccion;

                cmd.CommandType = CommandType.Text;

                cmd.CommandText = sql;
                cmd.Parameters.AddRange(parametros);
                cmd.ExecuteNonQuery();

                // Realizado is only ever set to true, never reset, so the caller must pass false
                // in and read true as success.
                Realizado = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                Conexion.Close();
            }

        }

        public bool finTransaccion()
        {
            try
            {
                // Commit fails if a transactional step already closed the connection. The rollback
                // attempt then fails too, and the inner catch still returns false.
                transaccion.Commit();
                Conexion.Close();
                return true;

            }
            catch (Exception e)
            {
                try
                {
                    Console.WriteLine("Error: " + e.Message);
                    transaccion.Rollback();
                    Conexion.Close();
                    return false;
                }
                catch (Exception e2)
                {

                    Console.WriteLine("Error: " + e2.Message);
                    Conexion.Close();
                    return false;
                }
            }

        }

        /// <summary>
        /// Works on a connection supplied by the caller, separate from Conexion; the caller must
        /// close it, for example with CierraConexion.
        /// </summary>
        public SqlConnection AbreConexion(SqlConnection sqlConex)
        {
            sqlConex.ConnectionString = ConfigurationManager.ConnectionStrings["BeldebexConnectionString"].ConnectionString;
            sqlConex.Open();
            return sqlConex;


        }

        public SqlCommand AsignaCommand(SqlConnection sqlConex)
        {
            SqlCommand sqlComma = new SqlCommand();
            sqlComma.Connection = sqlConex;
            return sqlComma;
        }

        /// <summary>
        /// Returns true unconditionally.
        /// </summary>
        public bool CierraConexion(SqlConnection sqlConex)
        {
            sqlConex.Close();
            return true;


        }


    }

}
