/*
 * Holds Tarja, a 64-bit NumProceso, TipoProceso and Cod_Tem as public fields.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class ValidaTarjaSalidaRequest
    {
        public string Tarja;
        public Int64 NumProceso;
        public string TipoProceso;
        public string Cod_Tem;
    }
}
