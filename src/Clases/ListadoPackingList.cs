/*
 * Packing list number with its Nro_Embarque and date text.
 */
namespace VelviTra.Clases
{
    public class ListadoPackingList
    {

        public long Num_Plist { get; set; }
        public string Nro_Embarque { get; set; }
        public string Fecha { get; set; }


    }
}
