/*
 * Carries Nro_Embarque, Cod_ClienteInt and Fecha as plain strings and does no checking.
 */
namespace VelviTra.Clases
{
    public class xDespacho
    {
        public string Nro_Embarque { get; set; }
        public string Cod_ClienteInt { get; set; }
        public string Fecha { get; set;}
    }

    
}
