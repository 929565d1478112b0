using System.Configuration;
using System.Data.SqlClient;
using Xunit;

// Some tables have no season (Base_Pallet, PC_Etiquetadora): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelviTra.Tests
{
    /// <summary>
    /// Writes and reads the rows of a test through the program's connection string. Each test has its own
    /// key k (a season code) and the masters coded with it: product PRk, state ESk, variety VAk, container ENk
    /// (tare 10), warehouses BAk and BBk, growers PAk and PBk, internal client CIk; the plant is PL1.
    /// </summary>
    public static class BaseDatos
    {
        public const string Planta = "PL1";

        static string Cadena => ConfigurationManager.ConnectionStrings["BeldebexConnectionString"].ConnectionString;

        public static void Ejecutar(string sql)
        {
            using (SqlConnection conexion = new SqlConnection(Cadena))
            {
                conexion.Open();
                new SqlCommand(sql, conexion).ExecuteNonQuery();
            }
        }

        public static object Escalar(string sql)
        {
            using (SqlConnection conexion = new SqlConnection(Cadena))
            {
                conexion.Open();
                return new SqlCommand(sql, conexion).ExecuteScalar();
            }
        }

        public static object[] Fila(string sql)
        {
            using (SqlConnection conexion = new SqlConnection(Cadena))
            {
                conexion.Open();
                SqlDataReader lector = new SqlCommand(sql, conexion).ExecuteReader();
                object[] valores = new object[lector.FieldCount];
                if (lector.Read())
                    lector.GetValues(valores);
                return valores;
            }
        }

        public static void Maestros(string k)
        {
            Ejecutar($@"INSERT INTO Especie VALUES ('EP{k}', 'Ciruela');
                INSERT INTO Variedad VALUES ('VA{k}', 'D''Agen', 'EP{k}');
                INSERT INTO Estado VALUES ('ES{k}', 'Seca');
                INSERT INTO Producto VALUES ('PR{k}', 'Ciruela seca', 'ES{k}', 1);
                INSERT INTO Envase VALUES ('EN{k}', 'Bin', 10);
                INSERT INTO Bodega VALUES ('BA{k}', 'Bodega A');
                INSERT INTO Bodega VALUES ('BB{k}', 'Bodega B');
                INSERT INTO Productor VALUES ('PA{k}', 'Agrícola A');
                INSERT INTO Productor VALUES ('PB{k}', 'Agrícola B');
                INSERT INTO Cliente_Interno VALUES ('CI{k}', 'Cliente interno')");
        }

        /// <summary>
        /// A tag of season k at plant PL1 with the masters of k; grower, warehouse and client are given as PA, BA, CI...
        /// </summary>
        public static void Tarja(string k, string id, decimal peso, int envases = 1, string productor = "PA", string bodega = "BA",
                                 string cliente = "CI", int inspeccion = 0, string final = "")
        {
            Ejecutar($@"INSERT INTO Tarjas (Id_Tarja, Cod_Tem, Fecha_Tarja, Peso_Neto, Num_Envases, Estado_Fumigado, Tip_Proc_Origen, Num_Proc_Origen,
                    Tip_Proc_Final, Cod_Productor, Cod_Bodega, Cod_ClienteInt, Cod_Envase, Cod_Producto, Cod_Variedad, Cod_Estado, Estado_Inspeccion,
                    Id_Planta, Id_Planta_Actual, Bod_Calle, Bod_Profundidad, Bod_Altura)
                VALUES ('{id}', '{k}', '12/01/2026 09:15:00', {peso}, {envases}, 0, 'RE', 1, '{final}', '{productor}{k}', '{bodega}{k}', '{cliente}{k}',
                    'EN{k}', 'PR{k}', 'VA{k}', 'ES{k}', {inspeccion}, '{Planta}', '{Planta}', 0, 0, 0)");
        }
    }
}
