/*
 * Data contracts for process, dispatch and label operations. For example,
 * Impresion.ImprimirEtiquetaZPL reads ImprimirEtiquetaZPLRequest and fills
 * ResultadoImprimirEtiquetaZPL. Requests carry the plant and Cod_Tem plus the number of the
 * document they act on, and responses carry a success flag with MensajeSalida. Every list response
 * creates its lista in the constructor, so it starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using VelviTra.Clases;
using VelviTra.Modelo;
using System.Data.SqlClient;
using VelviTra.Servicios;

namespace VelviTra.Servicios
{
    public class VaciarTarjaRequest
    {
        public bool ValidaTarja;
        public string xtarja;
        public string xfecha;
        public string xhora;
        public string xfechaproc;
        public string Cod_Tem;
        public string Id_Planta;
        public string TipoProceso;
        public string ClienteInterno;
        public int Condicion;
        /// <summary>
        /// Excluir is an array with no initializer, so it is null unless the caller sends it.
        /// NumProceso and Id_Linea are long, the same width as the Int64 numbers in the other
        /// contracts.
        /// </summary>
        public string[] Excluir;
        public long NumProceso;
        public long Id_Linea;
    }
    public class ResponseVaciarTarja
    {
        public bool Realizado;
        public string MensajeSalida;
    }
    public class ImprimirEtiquetaZPLRequest
    {
        /// <summary>
        /// ImprimirEtiquetaZPL writes ZplEtiqueta to the printer as it is, followed by a newline,
        /// and passes IpImpresora and PuertoImpresora straight to TcpClient.Connect.
        /// </summary>
        public string ZplEtiqueta;
        public string IpImpresora;
        public int PuertoImpresora;
    }
    public class ResultadoImprimirEtiquetaZPL
    {
        /// <summary>
        /// realizado becomes true only after the label has been written and flushed, and mensaje is
        /// set in the same step as realizado.
        /// </summary>
        public bool realizado;
        public string mensaje;
    }
    
    public class ListadoPrincipalProcesoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public string Tipo_Proceso; 
    }
    public class ResponseListadoPrincipalProceso
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoProceso> lista;

        public ResponseListadoPrincipalProceso()
        {
            lista = new List<ListadoProceso>();
        }
    }

    public class ListadoTarjasVaciadasProcesoRequest
    {
        public Int64 Num_Proceso;
        public string Id_Planta;
        public string Cod_Tem;
        public string Tipo_Proceso; 
    }
    public class ResponseListadoTarjasVaciadasProceso
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoTarjasVaciadas> lista;

        public ResponseListadoTarjasVaciadasProceso()
        {
            lista = new List<ListadoTarjasVaciadas>();
        }
    }
    /// <summary>
    /// Identifies the tarja together with both its Num_Plist and the Num_Despacho it is added to.
    /// Cod_AreaContenedor travels with them as text.
    /// </summary>
    public class VaciarTarjaDespachoRequest
    {
        public String Id_Planta;
        public String Cod_Tem;
        public String Id_Tarja;
        public Int64 Num_Plist;
        public Int64 Num_Despacho;
        public String Cod_AreaContenedor;
    }
    public class ResponseVaciarTarjaDespacho
    {
        public Boolean Realizado;
        public string MensajeSalida;
        /// <summary>
        /// Num_DespSAG is an Int64 returned with the result, separate from the Num_Despacho that
        /// was sent.
        /// </summary>
        public Int64 Num_DespSAG;
    }

    public class ListadoTarjasVaciadasDespachoRequest
    {
        public String Id_Planta;
        public String Cod_Tem;
        public Int64 Num_Despacho;
    }
    public class ResponseListadoTarjasVaciadasDespacho
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoTarjasVaciadasDespacho> lista;

        public ResponseListadoTarjasVaciadasDespacho()
        {
            lista = new List<ListadoTarjasVaciadasDespacho>();
        }
    }

    public class ListadoPrincipalDespachoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
    }
    public class ResponseListadoPrincipalDespacho
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoDespacho> lista;

        public ResponseListadoPrincipalDespacho()
        {
            lista = new List<ListadoDespacho>();
        }
    }

    public class ListadoFotosContenedorDespachoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public Int64 Num_Despacho;
        public String Cod_TipoContenedor;
    }
    public class ResponseListadoFotosContenedorDespacho
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoFotosContenedorDespacho> lista;

        public ResponseListadoFotosContenedorDespacho()
        {
            lista = new List<ListadoFotosContenedorDespacho>();
        }
    }

    public class ActualizarFotoContenedorDespachoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public Int64 Num_Despacho;
        public String Cod_TipoContenedor;
        /// <summary>
        /// One photo is keyed by Num_Despacho, Cod_TipoContenedor and Cod_FotoContenedor within a
        /// plant and Cod_Tem. Foto is carried as a string.
        /// </summary>
        public String Cod_FotoContenedor;
        public String Foto;
    }
    public class ResponseActualizarFotoContenedorDespacho
    {
        public Boolean Realizado;
        public string MensajeSalida;
    }

    public class ListadoTarjasPackingListSinDespachoRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public string Cod_cliente;
    }
    public class ResponseListadoTarjasPackingListSinDespacho
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoPackingListSinDespacho> lista;

        public ResponseListadoTarjasPackingListSinDespacho()
        {
            lista = new List<ListadoPackingListSinDespacho>();
        }
    }
}
