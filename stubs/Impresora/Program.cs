/*
 * Stand-in for the network label printer (a device, not rebuilt): listens on 127.0.0.1 at the given
 * port (9100 unless an argument says otherwise), and appends each ZPL label it receives to a file
 * (etiquetas.zpl unless a second argument names another), printing it on the console too.
 * Usage: Impresora [port] [file]
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

int puerto = args.Length > 0 ? int.Parse(args[0]) : 9100;
string archivo = args.Length > 1 ? args[1] : "etiquetas.zpl";
var oyente = new TcpListener(IPAddress.Loopback, puerto);
oyente.Start();
Console.WriteLine($"Impresora escuchando en 127.0.0.1:{puerto}, etiquetas en {archivo}");
while (true)
{
    using var cliente = oyente.AcceptTcpClient();
    using var lector = new StreamReader(cliente.GetStream(), Encoding.UTF8);
    string etiqueta = lector.ReadToEnd();
    File.AppendAllText(archivo, etiqueta);
    Console.WriteLine(etiqueta);
}
