/*
 * Data contracts for moving a tarja to another bodega and for listing movements. MoverTarjaRequest
 * carries the tarja, CodBodegaDestino, user and equipo plus Banda, Piso and Altura.
 * ResponseMoverTarja returns Nro_MovimientoTarjaCreado. Each list response creates its lista in
 * the constructor, so callers can add items without a null check.
 */
using System;
using System.Collections.Generic;
using VelviTra.Clases;
using VelviTra.Modelo;
using System.Data.SqlClient;
using VelviTra.Servicios;

namespace VelviTra.Servicios
{
    public class MoverTarjaRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public string Id_Tarja;
        public Int64 Nro_MovimientoTarja;

        public string CodBodegaDestino;
        public string CodUsuario;
        public string Equipo;

        /// <summary>
        /// Banda, Piso and Altura are Int32 fields and default to 0 when a client omits them.
        /// </summary>
        public Int32 Banda;

        public Int32 Piso;

        public Int32 Altura;
    }
    public class ResponseMoverTarja
    {
        public Boolean Realizado;
        public string MensajeSalida;
        public Int64 Nro_MovimientoTarjaCreado;
    }

    public class ListadoTarjasMovidasRequest
    {
        public Int64 Nro_MovimientoTarja;
    }
    public class ResponseListadoTarjasMovidas
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoTarjasMovidas> lista;

        public ResponseListadoTarjasMovidas()
        {
            lista = new List<ListadoTarjasMovidas>();
        }
    }

    public class ListadoPrincipalMovimientoTarjaRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
    }
    public class ResponseListadoPrincipalMovimientoTarja
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoMovimientoTarja> lista;

        public ResponseListadoPrincipalMovimientoTarja()
        {
            lista = new List<ListadoMovimientoTarja>();
        }
    }
}
