/*
 * Carries a single packing list number, Num_Plist, as a long.
 */
namespace VelviTra.Clases
{
    public class Plist
    {
        public long Num_Plist { get; set; }
    }
}
