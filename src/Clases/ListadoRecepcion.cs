/*
 * One reception row: reception and guide numbers, internal client name, date text, producer name
 * and variety.
 */
namespace VelviTra.Clases
{
    public class ListadoRecepcion
    {
        public long Num_Recep { get; set; }
        public string Nom_ClienteInterno { get; set; }
        public string Fecha { get; set; }
        public long Num_Guia { get; set; }
        public string Nom_Productor { get; set; }
        public string Des_Variedad { get; set; }

    }
}
