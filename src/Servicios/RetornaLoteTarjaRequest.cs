/*
 * Holds Id_Tarja, Cod_Tem and a boolean Tipo, false by default.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class RetornaLoteTarjaRequest
    {
        public string Id_Tarja;
        public string Cod_Tem;
        public bool Tipo;
    }
}
