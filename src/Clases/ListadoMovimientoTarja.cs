/*
 * One tarja movement row: number, date text, responsible, equipment, and destination bodega code
 * and name.
 */
namespace VelviTra.Clases
{
    public class ListadoMovimientoTarja
    {
        public long Nro_MovimientoTarja { get; set; }
        public string Fecha { get; set; }
        public string Des_Responsable { get; set; }
        public string Equipo { get; set; }
        public string Cod_BodegaDestino { get; set; }
        public string Des_BodegaDestino { get; set; }

    }
}
