/*
 * Pairs a Cod_Tem code with a Tempor string and does no checking.
 */
using System.Data.SqlClient;
using System.Data.Entity;

namespace VelviTra.Clases
{
    public class Temporada
    {
        public string Cod_Tem { get; set; }
        public string Tempor { get; set; }
    }

}
