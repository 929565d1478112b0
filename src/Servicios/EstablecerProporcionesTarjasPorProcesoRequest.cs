/*
 * Carries the same eight fields, with the same types, as EstablecerProporcionesTarjasLotesRequest;
 * the exclusions are strings and TotKilosVac a double.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class EstablecerProporcionesTarjasPorProcesoRequest
    {
        public string Id_Tarja;
        public string Id_Planta;
        public string Cod_Tem;
        public string Tip_Proc_Final;
        public Int64 Num_Proc_Final;
        public string TarjasEntradaExcluir;
        public string TarjasSalidaExcluir;
        public double TotKilosVac;
    }
}
