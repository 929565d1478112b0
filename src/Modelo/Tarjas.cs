/*
 * Entity mapped to the Tarjas table through BeldebexEntities, with one property per column.
 * Nullable properties mark columns that may hold NULL. The rest, such as Fecha_Tarja, Peso_Neto,
 * Num_Envases and Estado_Fumigado, must hold a value in the database for a row to load.
 */
namespace VelviTra.Modelo
{
    using System;
    
    public class Tarjas
    {
        public string Id_Tarja { get; set; }
        public string Cod_Tem { get; set; }
        public System.DateTime Fecha_Tarja { get; set; }
        /// <summary>
        /// Vaciado sums Num_Envases times Peso_Neto to get a process's total kilos; for example, 10
        /// envases at 20 give 200.
        /// </summary>
        public decimal Peso_Neto { get; set; }
        public string Tip_Proc_Origen { get; set; }
        /// <summary>
        /// Process numbers are decimal here, while records such as DatosBuscadorTarja hold them as
        /// long.
        /// </summary>
        public Nullable<decimal> Num_Proc_Origen { get; set; }
        /// <summary>
        /// Vaciado.Insertar sets Tip_Proc_Final and Num_Proc_Final to the process a tarja is
        /// emptied into, matching on Id_Tarja, Cod_Tem and Id_Planta_Actual.
        /// </summary>
        public string Tip_Proc_Final { get; set; }
        public Nullable<decimal> Num_Proc_Final { get; set; }
        public string Cod_Envase { get; set; }
        public int Num_Envases { get; set; }
        public Nullable<int> Bod_Altura { get; set; }
        public Nullable<int> Bod_Calle { get; set; }
        public Nullable<int> Bod_Profundidad { get; set; }
        public string Estado_Control { get; set; }
        public bool Estado_Fumigado { get; set; }
        public string Cod_Producto { get; set; }
        public string Cod_Base { get; set; }
        public string Cod_Bodega { get; set; }
        public Nullable<decimal> Peso_Bruto { get; set; }
        public Nullable<int> Estado_Inspeccion { get; set; }
        public Nullable<decimal> Num_Inspeccion { get; set; }
        public string Cod_Variedad { get; set; }
        public string Cod_Estado { get; set; }
        public Nullable<decimal> Tara_base { get; set; }
        public Nullable<bool> Completo { get; set; }
        public string Cod_Productor { get; set; }
        public Nullable<bool> Saldo { get; set; }
        public string Id_Planta { get; set; }
        public string Orden_Venta { get; set; }
        public Nullable<System.DateTime> Fecha_ter { get; set; }
        public Nullable<int> Prom_pers { get; set; }
        public string Id_Planta_Actual { get; set; }
        public string Cod_ClienteInt { get; set; }
        public string Evento_SAGAnt { get; set; }
        public Nullable<decimal> Num_EventoSAGAnt { get; set; }
        public Nullable<decimal> Num_certSif { get; set; }
        public string Id_PlantaOrigen { get; set; }
        public string Cod_Tipo_ProcesoReserva { get; set; }
        public Nullable<System.DateTime> Fecha_EventoSagAnt { get; set; }
    }
}
