/*
 * Carries two int settings and the AgregaQC_NuezVana_NuezNegra flag, without any message field.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseGetParametrosGenerales
    {
        public int ModoInsercion;
        public int Formato_Etiqueta_Caja;
        public bool AgregaQC_NuezVana_NuezNegra;
    }
}
