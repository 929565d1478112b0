/*
 * Holds Id_Planta, Cod_Tem and a 64-bit NumProceso; unlike RetornaLoteProcesoRequest it has no
 * TipoProceso.
 */
using VelviTra.Clases;
using System;
using System.Data.SqlClient;
using System.Web;

namespace VelviTra.Servicios
{
    public class RetornaRetornaLineasDisponiblesProcesoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public Int64 NumProceso;
    }
}
