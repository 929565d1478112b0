/*
 * One row of a dispatch listing: dispatch and guide numbers, container, client and internal client
 * codes with names, plate, Cod_SPS, driver, booking, the two seals, transport order and container
 * type. Fecha is held as text, so any date formatting happens before the value is set.
 */
namespace VelviTra.Clases
{
    public class ListadoDespacho
    {
        public long Num_Despacho { get; set; }
        public string Contenedor { get; set; }
        public string Fecha { get; set; }
        public long Num_Guia { get; set; }
        public string Cod_Cliente { get; set; }
        public string Cod_ClienteInt { get; set; }
        public string Nom_ClienteInt { get; set; }
        public string Nom_Cliente { get; set; }
        public string Patente { get; set; }
        public string Cod_SPS { get; set; }
        public string Rut_Chofer { get; set; }
        public string Nombre_Chofer { get; set; }
        public string Nro_Booking { get; set; }
        public string Sello_Planta { get; set; }
        public string Sello_Sag { get; set; }
        public string Cod_TtransOrdenPedido { get; set; }
        public string Desc_TtransOrdenPedido { get; set; }
        public string Cod_TipoContenedor { get; set; }
        public string Nom_TipoContenedor { get; set; }

    }
}
