/*
 * Request and response contracts for packing lists. VaciadarTarjaPackingListRequest names one
 * tarja and a Num_Plist, and the other contracts list the tarjas recorded under a Num_Plist or the
 * packing lists of one plant and Cod_Tem. Each list response creates its lista in its constructor,
 * so it starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using VelviTra.Clases;
using VelviTra.Modelo;
using System.Data.SqlClient;

namespace VelviTra.Servicios
{
    public class VaciadarTarjaPackingListRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public string Id_Tarja;
        public Int64 Num_Plist;
    }
    public class ResponseVaciadarTarjaPackingList
    {
        public Boolean Realizado;
        public string MensajeSalida;
    }

    public class ListadoTarjasVaciadasPackingListRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
        public Int64 Num_Plist;
    }
    public class ResponseListadoTarjasVaciadasPackingList
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoTarjasVaciadasPackingList> lista;

        public ResponseListadoTarjasVaciadasPackingList()
        {
            lista = new List<ListadoTarjasVaciadasPackingList>();
        }
    }

    public class ListadoPrincipalPackingListRequest
    {
        public string Id_Planta;
        public string Cod_Tem;
    }
    public class ResponseListadoPrincipalPackingList
    {
        public Boolean Valido;
        public string MensajeSalida;
        public List<ListadoPackingList> lista;

        public ResponseListadoPrincipalPackingList()
        {
            lista = new List<ListadoPackingList>();
        }
    }

}
