/*
 * Pairs a Cod_Tem string with a 64-bit Num_Fumigado; nothing else is held.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class ListadoTarjasVaciadasFumigadoRequest
    {
        public string Cod_Tem;
        public Int64 Num_Fumigado;

    }
}
