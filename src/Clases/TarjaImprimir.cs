/*
 * Holds a flat set of public read-write properties with no logic, so callers fill and read it
 * field by field. Codes, dates and identifiers are strings, weights are decimals, counts and
 * positions are ints, and flags are bools.
 */
using System;

namespace VelviTra.Clases
{
    public class TarjaImprimir
    {
        public string Id_Tarja { get; set; }
        public string Cod_Tem { get; set; }
        /// <summary>
        /// Dates are stored as strings, so assigning one does no parsing or format check.
        /// </summary>
        public string Fecha_Tarja { get; set; }
        public decimal Peso_Neto { get; set; }
        public string Tip_Proc_Origen { get; set; }
        public int Num_Proc_Origen { get; set; }
        public string Tip_Proc_Final { get; set; }
        public int Num_Proc_Final { get; set; }
        public string Cod_Envase { get; set; }
        public int Num_Envases { get; set; }
        /// <summary>
        /// Bod_Altura, Bod_Calle and Bod_Profundidad are separate ints with no range check, so zero
        /// or negative values are accepted as they are.
        /// </summary>
        public int Bod_Altura { get; set; }
        public int Bod_Calle { get; set; }
        public int Bod_Profundidad { get; set; }
        public string Estado_Control { get; set; }
        public bool Estado_Fumigado { get; set; }
        public string Cod_Producto { get; set; }
        public string Cod_Base { get; set; }
        public string Cod_Bodega { get; set; }
        public decimal Peso_Bruto { get; set; }
        public bool Estado_Inspeccion { get; set; }
        public int Num_Inspeccion { get; set; }
        public string Cod_Variedad { get; set; }
        public string Cod_Estado { get; set; }
        public decimal Tara_Base { get; set; }
        public bool Completo { get; set; }
        public string Cod_Productor { get; set; }
        public bool Saldo { get; set; }
        public string Id_Planta { get; set; }
        /// <summary>
        /// Int64 lets this value go past the 32-bit int range.
        /// </summary>
        public Int64 Orden_Venta { get; set; }
        public string Fecha_Ter { get; set; }
        public int Prom_Pers { get; set; }
        public string Id_Planta_Actual { get; set; }
        /// <summary>
        /// The Nom_ fields sit beside their matching Cod_ fields, and nothing here keeps a name in
        /// step with its code.
        /// </summary>
        public string Nom_Productor { get; set; }
        public string Nom_Producto { get; set; }
        public string Nom_Variedad { get; set; }
        public string Nom_Estado { get; set; }
        
    }
}
