/*
 * Flat record of one tarja search result: codes paired with their descriptions (variedad,
 * producto, estado, envase, bodega), the Base, Piso and Altura numbers, origin and final process,
 * Orden_Venta, net weight, envase count and planta name. It has only auto-properties, so it
 * carries data and enforces no rules of its own.
 */
using System;

namespace VelviTra.Clases
{
    public class DatosBuscadorTarja
    {
        public string Id_Tarja { get; set; }
        /// <summary>
        /// The date is kept both as a DateTime and as a separate string, and nothing here keeps the
        /// two in agreement.
        /// </summary>
        public DateTime Fecha { get; set; }
        public string sFecha { get; set; }
        public string Cod_Variedad { get; set; }
        public string Des_Variedad { get; set; }
        public string Cod_Producto { get; set; }
        public string Des_Producto { get; set; }
        public string Cod_Estado { get; set; }
        public string Des_Estado { get; set; }
        public string Fumigado { get; set; }
        public string Cod_TipEnvase { get; set; }
        public string Des_TipEnvase { get; set; }
        public string Cod_Productor { get; set; }
        public string Cod_Bodega { get; set; }
        public string Des_Bodega { get; set; }
        public int Base { get; set; }
        public int Piso { get; set; }
        public int Altura { get; set; }
        public string Tip_Proc_Origen { get; set; }
        public long Num_Proc_Origen { get; set; }
        /// <summary>
        /// Completo is a bool while TarjaCompleta is independent text, so each must be filled on
        /// its own.
        /// </summary>
        public bool Completo { get; set; }
        public string TarjaCompleta { get; set; }
        public string Orden_Venta { get; set; }
        public long Num_Proc_Final { get; set; }
        public decimal Peso_Neto { get; set; }
        public string Secador_Modulo { get; set; }
        public int Num_Envases { get; set; }
        public string nom_planta { get; set; }
    }
}
