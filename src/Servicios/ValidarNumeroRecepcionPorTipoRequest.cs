/*
 * Same three fields as ListadoTarjasaVaciarFumigadoPorTipoRequest: Cod_Tem, Tipo and a 64-bit
 * Numero.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class ValidarNumeroRecepcionPorTipoRequest
    {
        public string Cod_Tem;
        public string Tipo;
        public Int64 Numero;
    }
}
