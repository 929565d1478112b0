/*
 * Carries the same four fields as EstadoFumigadoRequest, with the same names and types.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class ProductorConMasKilosEntradaRequest
    {
        public Int64 NumProcesoOrigen;
        public string TipoProcesoOrigen;
        public string Id_Planta;
        public string Cod_Tem;
    }
}
