/*
 * Carries just one packing list number, Num_Plist, for this listing.
 */
namespace VelviTra.Clases
{
    public class ListadoPackingListSinDespacho
    {
        public long Num_Plist { get; set; }

    }
}
