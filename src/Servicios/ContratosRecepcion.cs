/*
 * Declares the data contracts for receptions: a response with one reception's header data and its
 * list of emptied tarjas, the request and response of GuardarRecepcionSinPelonCamionCompleto, and
 * the request and response for the main reception listing. They hold data only, and the two
 * constructors make sure their lists are never null.
 */
using System.Collections.Generic;
using System.ServiceModel;
using VelviTra.Modelo;
using VelviTra.Clases;

namespace VelviTra.Servicios
{
    /// <summary>
    /// Each coded attribute comes as a Cod_ field paired with a Des_ or Nom_ description, so a
    /// caller can show the reception without further lookups.
    /// </summary>
    public class ResponseObtenerDatosRecepcion
    {
        public string Fecha;
        public long GuiaProductor;
        public string Cod_Productor;
        public string Nom_Productor;
        public string Cod_Especie;
        public string Des_Especie;
        public string Cod_Variedad;
        public string Des_Variedad;
        public string Cod_Producto;
        public string Des_Producto;
        public string Cod_Estado;
        public string Cod_Bodega;
        public string Des_Bodega;
        public double KilosGuia;
        public double PesoEntrada;
        public double PesoSalida;
        public int CantidadBultos;
        public string Patente;
        public string Rut_Chofer;
        public string Nom_Chofer;
        public decimal HumedadInicial;
        public string Cod_Envase;
        public string Des_Envase;
        public string Cod_ClienteInt;
        public string Nom_ClienteInt;
        public string Cod_Origen;
        public string Nom_Origen;
        public string Cod_Predio;
        public string Nom_Predio;
        public string MensajeSalida;
        public List<ListadoTarjasVaciadasRecepcion> listaDetalle;
        /// <summary>
        /// Starts listaDetalle empty, so code filling the response can Add to it directly and a
        /// reception with no tarjas yields an empty list rather than null.
        /// </summary>
        public ResponseObtenerDatosRecepcion()
        {
            listaDetalle = new List<ListadoTarjasVaciadasRecepcion>(); ;
        }

    }
    /// <summary>
    /// Unlike the response above, this request carries only the Cod_ fields and no descriptions,
    /// adds Id_Planta and Cod_Tem to place the reception, and has no PesoSalida.
    /// </summary>
    public class GuardarRecepcionSinPelonCamionCompletoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public string Fecha;
        public long GuiaProductor;
        public string Cod_Productor;
        public string Cod_Variedad;
        public string Cod_Producto;
        public string Cod_Estado;
        public string Cod_Bodega;
        public double KilosGuia;
        public double PesoEntrada;
        public int CantidadBultos;
        public string Patente;
        public string Rut_Chofer;
        public string Nom_Chofer;
        public decimal HumedadInicial;
        public string Cod_Envase;
        public string Cod_ClienteInt;
        public string Cod_Origen;
        public string Cod_Predio;
    }
    public class ResponseGuardarRecepcionSinPelonCamionCompleto
    {
        public bool Realizado;
        public string MensajeSalida;
        public long NumRecep;
    }
    /// <summary>
    /// Plant and season are the same pair that the listing queries in Listado and MovimientoTarja
    /// filter on through Id_Planta and Cod_Tem.
    /// </summary>
    public class ListadoPrincipalRecepcionRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
    }
    public class ResponseListadoPrincipalRecepcion
    {
        public bool Valido;
        public string MensajeSalida;
        public List<ListadoRecepcion> lista;
        /// <summary>
        /// Same reason as the other constructor: lista is never null, even when no reception
        /// matches.
        /// </summary>
        public ResponseListadoPrincipalRecepcion()
        {
            lista = new List<ListadoRecepcion>();
        }
    }
}
