/*
 * Holds a Decimal NumProceso, unlike the Int64 used elsewhere, plus Id_Planta, Cod_Tem, Vista,
 * Tarja and TipoProceso.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class VerificaMezclarProductoRequest
    {
        public Decimal NumProceso;
        public string Id_Planta;
        public string Cod_Tem;
        public string Vista;
        public string Tarja;
        public string TipoProceso;
    }
}
