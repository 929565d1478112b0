/*
 * Shifts every character of the trimmed input up by 17 and joins the results into a new string.
 * For example, "A" (65) becomes "R" (82).
 */
using System;
using Microsoft.VisualBasic;

namespace VelviTra.Clases
{
    public class Encriptador
    {
        /// <summary>
        /// Instance fields, not locals, that are reset at the start of each call.
        /// </summary>
        private int largo = 0;
        private int ctr = 0;

        public string EncryptPass(string Valor)
        {
            string newPass = "";
            // A null Valor throws here at Trim; surrounding spaces are dropped before the length
            // is taken.
            largo = Valor.Trim().Length;
            ctr = 1;

            while (ctr <= largo)
            {
                int valorascii = Convert.ToChar(Valor.Trim().Substring(ctr - 1, 1));
                newPass = newPass + Strings.Chr(valorascii + 17);
                ctr = ctr + 1;
            }

            return newPass;
        }
    }
}
