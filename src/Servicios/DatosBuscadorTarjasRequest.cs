/*
 * Groups search inputs as public fields; the Excluir array stays null and Puchos stays false until
 * a caller sets them.
 */
using System;
using System.Web;

namespace VelviTra.Servicios
{
    public class DatosBuscadorTarjasRequest
    {
        public string TipoProceso;
        public String[] Excluir;
        public Int64 NumProceso;
        public bool Puchos;
        public Int64 Num_PList;
        public string Cod_Cliente;
        public Int64 Nro_Embarque;
        public Int64 Condicion;
        public string Id_Planta;
        public string Cod_Tem;
    }
}
