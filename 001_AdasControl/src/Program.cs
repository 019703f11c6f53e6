/*
 * Starts the ADAS control loop and keeps it running until a console line is read, then stops it.
 */
using System;

namespace Adas.Control
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Control control = new Control();
            control.Start();
            Console.ReadLine();
            control.Stop();
        }
    }
}
