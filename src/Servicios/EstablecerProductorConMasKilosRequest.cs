/*
 * Bundles Id_Planta, Cod_Tem, TipoProceso, a 64-bit NumProceso and Prod_Anterior as plain public
 * fields.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class EstablecerProductorConMasKilosRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public string TipoProceso;
        public Int64 NumProceso;
        public string Prod_Anterior;
    }
}
