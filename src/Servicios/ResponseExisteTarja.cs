/*
 * Holds a single existe flag, false until the producer sets it.
 */
using System.Web;

namespace VelviTra.Servicios
{
    public class ResponseExisteTarja
    {
        public bool existe;
    }
}
