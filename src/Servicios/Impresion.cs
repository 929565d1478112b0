/*
 * Sends a ZPL label to a network printer by opening a TCP connection to the requested IP and port
 * and writing the label text as one line.
 */
using System;
using System.Data;
using VelviTra.Clases;
using VelviTra.Modelo;
using System.Web;
using System.Data.SqlClient;
using System.IO;
using VelviTra.Servicios;
using System.Net.Sockets;

namespace VelviTra.Servicios
{
    public class Impresion:IImpresion
    {
        /// <summary>
        /// Any exception, such as an unreachable host, a refused port or a timeout, gives realizado
        /// false with a fixed message. If Connected is false after Connect, the response keeps its
        /// defaults.
        /// </summary>
        public ResultadoImprimirEtiquetaZPL ImprimirEtiquetaZPL(ImprimirEtiquetaZPLRequest ImprimirEtiquetaZPLrequest)
        {
            ResultadoImprimirEtiquetaZPL response = new ResultadoImprimirEtiquetaZPL();

            String sHostName = ImprimirEtiquetaZPLrequest.IpImpresora;

            Int32 iPort = ImprimirEtiquetaZPLrequest.PuertoImpresora;

            System.Net.Sockets.TcpClient oClient = new System.Net.Sockets.TcpClient();

            try
            {
                // These timeouts limit sends and receives only and do not bound Connect itself.
                oClient.SendTimeout = 2500; //tiempo de 2.5 segundos
                oClient.ReceiveTimeout = 2500; //tiempo de 2.5 segundos
                oClient.Connect(sHostName, iPort);

                if (oClient.Connected)
                {
                    NetworkStream oStream = oClient.GetStream();
                    StreamWriter oWriter = new StreamWriter(oStream);

                    // WriteLine adds a newline after the ZPL text, and Flush pushes the buffered
                    // text to the socket before the client is closed.
                    oWriter.WriteLine(ImprimirEtiquetaZPLrequest.ZplEtiqueta);
                    oWriter.Flush();

                    oClient.Close();
                    response.realizado = true;
                    response.mensaje = "Impresion realizada";
                }

            }
            catch
            {
                response.realizado = false;
                response.mensaje = "Se produjo un error al imprimir";
            }
            finally
            {
                oClient.Close();
            }

            return response;

        }
    }
}
