/*
 * Holds Id_Planta, Cod_Tem, a 64-bit NumProceso and TipoProceso, and declares no methods.
 */
using VelviTra.Clases;
using System;
using System.Data.SqlClient;
using System.Web;

namespace VelviTra.Servicios
{
    public class RetornaLoteProcesoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public Int64 NumProceso;
        public string TipoProceso;
    }
}
