/*
 * Plain request holder of six public fields, among them a long NumProceso and an int Num_Envases,
 * with no behavior.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ActualizaPrediosTarjaRequest
    {
        public string Cod_Tem;
        public string TipoProceso;
        public long NumProceso;
        public string Cod_Productor;
        public int Num_Envases;
        public string Id_Planta;
    }
}
