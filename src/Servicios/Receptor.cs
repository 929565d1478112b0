/*
 * Request and response contracts for the reception screens: lookup lists of Bodega, Envase,
 * Producto, Predio, Productor, Variedad, Especie, Cliente_Interno, OrigenDestino, Chofer and
 * AreaContenedor, plus app configuration, tarja label printing and tarja weight updates. Most
 * lookup requests carry the item's own code and, where there is one, the parent code it belongs
 * to. Examples are Cod_Especie for variedades, Cod_Productor for predios and Cod_ClienteInt for
 * productores. Every response pairs Valido and MensajeSalida with a payload that its constructor
 * creates, so the payload starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using VelviTra.Clases;
using VelviTra.Modelo;
using System.Data.SqlClient;

namespace VelviTra.Servicios
{
    #region Combos
    /// <summary>
    /// Besides Cod_Bodega, this request narrows bodegas by Cod_Tipo_Proceso, Id_Planta and
    /// Cod_Usuario.
    /// </summary>
    public class ListadoBodegaProcesoRequest
    {
        public string Cod_Bodega;
        public string Cod_Tipo_Proceso;
        public string Id_Planta;
        public string Cod_Usuario;
    }

    public class ListadoEnvaseProcesoRequest
    {
        public string Cod_Envase;
        /// <summary>
        /// Tipo_Proceso here and in ListadoProductoEspecieRequest lets the same lookup be narrowed
        /// by process type.
        /// </summary>
        public string Tipo_Proceso;
    }
    public class ResponseListadoEnvaseProceso
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Envase> lista;

        public ResponseListadoEnvaseProceso()
        {
            lista = new List<Envase>();
        }
    }

    public class ListadoProductoEspecieRequest
    {
        public string Cod_Especie;
        public string Cod_Producto;
        public string Tipo_Proceso;
    }
    public class ResponseListadoProductoEspecie
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Producto> lista;

        public ResponseListadoProductoEspecie()
        {
            lista = new List<Producto>();
        }
    }

    public class ListadoPredioProductorRequest
    {
        public string Cod_Productor;
        /// <summary>
        /// Cod_Predio is Int64, unlike the text codes in the other lookup requests, so it defaults
        /// to 0 rather than null.
        /// </summary>
        public Int64 Cod_Predio;
    }
    public class ResponseListadoPredioProductor
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Predio> lista;

        public ResponseListadoPredioProductor()
        {
            lista = new List<Predio>();
        }
    }

    public class ListadoProductorClienteInternoRequest
    {
        public string Cod_ClienteInt;
        public string Cod_Productor;
    }
    public class ResponseListadoProductorClienteInterno
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Productor> lista;

        public ResponseListadoProductorClienteInterno()
        {
            lista = new List<Productor>();
        }
    }

    public class ListadoVariedadEspecieRequest
    {
        public string Cod_Especie;
        public string Cod_Variedad;
    }
    public class ResponseListadoVariedadEspecie
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Variedad> lista;

        public ResponseListadoVariedadEspecie()
        {
            lista = new List<Variedad>();
        }
    }

    public class ListadoEspecieRequest
    {
        public string Cod_Especie;
    }
    public class ResponseListadoEspecie
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Especie> lista;

        public ResponseListadoEspecie()
        {
            lista = new List<Especie>();
        }
    }

    public class ListadoClienteInternoRequest
    {
        public String Cod_ClienteInt;
    }
    public class ResponseClienteInterno
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Cliente_Interno> lista;

        public ResponseClienteInterno()
        {
            lista = new List<Cliente_Interno>();
        }
    }

    public class ListadoOrigenDestinoRequest
    {
        public String Cod_OriDest;
    }
    public class ResponseListadoOrigenDestino
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<OrigenDestino> lista;

        public ResponseListadoOrigenDestino()
        {
            lista = new List<OrigenDestino>();
        }
    }

    public class ListadoChoferRequest
    {
        public String rut_chofer;
    }
    public class ResponseListadoChofer
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Chofer> lista;

        public ResponseListadoChofer()
        {
            lista = new List<Chofer>();
        }
    }

    public class ListadoProductorRequest
    {
        public string Cod_Bodega;
    }
    public class ResponseListadoProductor
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Bodega> lista;

        public ResponseListadoProductor()
        {
            lista = new List<Bodega>();
        }
    }

    public class ListadoBodegaRequest
    {
        public string Cod_Bodega;
        /// <summary>
        /// Cod_Usuario lets the bodega lookup depend on the user as well as on Cod_Bodega.
        /// </summary>
        public string Cod_Usuario;
    }
    public class ResponseListadoBodega
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<Bodega> lista;

        public ResponseListadoBodega()
        {
            lista = new List<Bodega>();
        }
    }

    public class ConfigAppRequest
    {
        public bool Todo;
    }
    public class ResponseConfigApp
    {
        public bool Valido;
        public string MensajeSalida;
        public ConfigApp configapp;

        public ResponseConfigApp()
        {
            // configapp starts as a new ConfigApp, so a caller can read or fill its members
            // without first creating it.
            configapp = new ConfigApp();
        }
    }

    public class ListadoAreaContenedorRequest
    {
        /// <summary>
        /// The container-area lookup is narrowed by Cod_TipoContenedor as well as by its own
        /// Cod_AreaContenedor.
        /// </summary>
        public String Cod_TipoContenedor;
        public String Cod_AreaContenedor;
    }
    public class ResponseListadoAreaContenedor
    {
        public bool Valido;
        public string MensajeSalida;
        public List<AreaContenedor> lista;

        public ResponseListadoAreaContenedor()
        {
            lista = new List<AreaContenedor>();
        }
    }


    #endregion

    #region" Impresion etiquetas"
    /// <summary>
    /// Combines display text for the label, namely Productor, Variedad, Producto, Fecha and
    /// TotalBins, with typed values: Peso as Double, Num_Envases as int and Num_Lote as Int64.
    /// Cod_Tem and Id_Planta tie the label to its tarja's records.
    /// </summary>
    public class ImprimirEtiquetaTarjaRequest
    {
        public string Productor;
        public string Variedad;
        public string Producto;
        public Double Peso;
        public string Tarja;
        public string Fecha;
        public string Cod_Productor;
        public string Nom_ClienteInt;
        public string TotalBins;
        public int Num_Envases;
        public Int64 Num_Lote;
        public string Cod_Tem;
        public string Id_Planta;
    }
    public class ResponseImprimirEtiquetaTarja
    {
        public bool Realizado;
        public string MensajeSalida;
    }
    #endregion

    public class ActualizarPesosTarjaDetalleRequest
    {
        /// <summary>
        /// Identifies the reception by NumRecep, Id_Planta and Cod_Tem and the envase by
        /// Cod_Envase. It carries Peso_Entrada and Peso_Salida as Double and Cantidad as Int32.
        /// </summary>
        public Int64 NumRecep;
        public string Id_Planta;
        public string Cod_Tem;
        public string Cod_Envase;
        public Double Peso_Entrada;
        public Double Peso_Salida;
        public Int32 Cantidad;
    }
    public class ResponseActualizarPesosTarjaDetalle
    {
        public Boolean Realizado;
        public string MensajeSalida;
    }
    
    /// <summary>
    /// Keys one reception by the same three values that ActualizarPesosTarjaDetalleRequest uses:
    /// Id_Planta, Cod_Tem and NumRecep.
    /// </summary>
    public class ObtenerDatosRecepcionRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public Int64 NumRecep;
    }


}
