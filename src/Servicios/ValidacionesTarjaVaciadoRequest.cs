/*
 * Plain holder; xfecha, xhora and xfechaproc are strings, not DateTime values.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class ValidacionesTarjaVaciadoRequest
    {
        public bool ValidaTarja;
        public string xtarja;
        public string xfecha;
        public string xhora;
        public string xfechaproc;
        public string Cod_Tem;
        public string Id_Planta;
        public string TipoProceso;
        public string ClienteInterno; //@Cod_ClienteInt
        public int Condicion;
        /// <summary>
        /// Excluir stays null until assigned, so any reader must allow for a missing array.
        /// </summary>
        public string[] Excluir;
        public Int64 NumProceso;
    }
}
