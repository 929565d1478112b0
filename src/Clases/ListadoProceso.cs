/*
 * One process row: number, date, calibradora and start hour as text, internal client code and
 * name, and lot number and type as longs.
 */
namespace VelviTra.Clases
{
    public class ListadoProceso
    {
        public long Num_Proceso { get; set; }  
        public string Fecha_Proc { get; set; }
        public string Num_Calibradora { get; set; }
        public string H_Inicio { get; set; }
        public string Nom_ClienteInt { get; set; }
        public string Cod_ClienteInt { get; set; }
        public long Num_Lote { get; set; }
        public long Tipo_Lote { get; set; }

    }
}
