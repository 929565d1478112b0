/*
 * Packing list header values: Nro_Embarque, internal client code, date text and client code.
 */
namespace VelviTra.Clases
{
    public class xPackingList
    {
        public string Nro_Embarque { get; set; }
        public string Cod_ClienteInt { get; set; }
        public string Fecha { get; set; }
        public string Cod_Cliente{ get; set; }
        
    }
}
