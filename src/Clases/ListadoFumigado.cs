/*
 * One fumigation row for listing: number, start and end each split into date and hour strings,
 * bodega code and name, work order, agent, dose, personnel, Cod_Tem, planta, tarja total, variety,
 * internal client and weight. Cerrado is a bool and EstadoMostrar is a separate string, so the
 * displayed state is set independently.
 */
namespace VelviTra.Clases
{
    public class ListadoFumigado
    {
        public long Num_Fumigado { get; set; }
        public string Fecha_Inicio { get; set; }
        public string Hora_Inicio { get; set; }
        public string Fecha_Termino { get; set; }
        public string Hora_Termino { get; set; }
        public string Des_Bodega { get; set; }
        public long Orden_Trabajo { get; set; }
        public string Agente { get; set; }
        public long Dosis { get; set; }
        public string Cod_Personal { get; set; }
        public string Cod_Bodega { get; set; }
        public string Cod_Tem { get; set; }
        public string Id_Planta { get; set; }
        public bool Cerrado { get; set; }
        public int Total_Tarjas { get; set; }
        public string Des_Variedad { get; set; }
        public string Cod_ClienteInt { get; set; }
        public string Nom_ClienteInt { get; set; }
        public decimal Peso { get; set; }
        public string Des_Personal { get; set; }
        public string EstadoMostrar { get; set; }

    }
}
