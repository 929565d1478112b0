/*
 * Holds Id_Planta, Cod_Tem, a 64-bit Num_Fumigado, Id_Tarja and Bod_Destino as public fields.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class InsertarDetalleRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public Int64 Num_Fumigado;
        public string Id_Tarja;
        public string Bod_Destino;
    }
}
