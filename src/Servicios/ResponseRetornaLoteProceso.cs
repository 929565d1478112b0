/*
 * Returns NumLote and TipoLote as 64-bit integers, with a message and a valido flag.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseRetornaLoteProceso
    {
        public Int64 NumLote;
        public Int64 TipoLote;
        public string MensajeSalida;
        public bool valido;
    }
}
