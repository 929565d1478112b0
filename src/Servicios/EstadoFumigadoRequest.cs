/*
 * Holds the origin process number and type plus Id_Planta and Cod_Tem as public fields.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class EstadoFumigadoRequest
    {
        public Int64 NumProcesoOrigen;
        public string TipoProcesoOrigen;
        public string Id_Planta;
        public string Cod_Tem;
    }
}
