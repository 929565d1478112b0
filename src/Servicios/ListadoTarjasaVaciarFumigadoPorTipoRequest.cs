/*
 * Holds Cod_Tem, a Tipo string and a 64-bit Numero as public fields.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class ListadoTarjasaVaciarFumigadoPorTipoRequest
    {
        public string Cod_Tem;
        public string Tipo;
        public Int64 Numero;
    }
}
