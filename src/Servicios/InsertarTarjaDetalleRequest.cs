using System;
using System.Data.SqlClient;
using System.Web;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Input for inserting a pallet tag detail line; all fields are public so callers fill only
    /// those their process type uses.
    /// </summary>
    public class InsertarTarjaDetalleRequest
    {
        /// <summary>
        /// Only the date part is taken from this field; the time of day travels separately in Hora
        /// as text.
        /// </summary>
        public DateTime Fecha_Tarja;
        public string Hora;
        public double Peso_Neto; // se usa para Kilos mojado, Cantidad Muestra, Calibre, Peso Lote
        /// <summary>
        /// Left at 0 when the caller does not set it.
        /// </summary>
        public long Num_Proc_Origen;
        public string Cod_Envase;
        public int Num_Envases;
        public int Altura;
        public int Banda;
        public int Piso;
        public string Cod_Producto;
        public string Cod_Base;
        public string Cod_Bodega;
        public double Peso_Bruto; // No utilizado
        public string Cod_variedad;
        public string Cod_Estado;
        public double Tara_Base; // no se utliza
        public string Nom_Producto; // se ocupa para reingreso a proceso
        public string Nom_Variedad; // se ocupa para reingreso a proceso
        public string Nom_Estado; // se ocupa para reingreso a proceso
        /// <summary>
        /// Process type code that decides which of the other fields are read for this insert.
        /// </summary>
        public string Cod_Tip_Proceso;
        /// <summary>
        /// Kept as an int rather than a bool, so values other than 0 and 1 can be sent.
        /// </summary>
        public int Completo;
        public string Cod_ClienteInt;
        public string Nom_ClienteInt;
        public string Orden_venta;
        /// <summary>
        /// Decimal, unlike the double weights, so moisture keeps its exact decimal digits.
        /// </summary>
        public decimal Humedad;
        public string SecadorMod;
        public string Tarja;
        public string NuevaTarjaRepa;
        /// <summary>
        /// Paired with NuevaTarjaRepa and TipoRepa when a tag is repacked.
        /// </summary>
        public int CantCajasRepa;
        /// <summary>
        /// 0 when no lot is assigned by the caller.
        /// </summary>
        public long Num_Lote;
        public int Cant_PasadasSeleccMec;
        /// <summary>
        /// Carried as text, not a number.
        /// </summary>
        public string TotalBins;

        //varibles
        public string TipoRepa; // se usa para el tipo de repa verificando tipo y variable "NuevaTarjaRepa"
        /// <summary>
        /// Int flag read together with TipoRepa.
        /// </summary>
        public int Es_Caja; // para identifcar si el repa es en caja o granel
        public string PlantaSAG;
        /// <summary>
        /// Total emptied kilos; 0 unless the caller sets it.
        /// </summary>
        public double TotKilosVaciados;

        public string Id_Planta;
        public string Cod_Tem;
        /// <summary>
        /// Command object passed along with the request; it lives only in memory and is not part of
        /// the request data.
        /// </summary>
        public SqlCommand Comando;
    }
}
