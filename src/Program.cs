/*
 * Starts the game window on a single-threaded apartment thread and runs it until it closes.
 */
using System;
using System.Windows.Forms;

namespace RhinoMocks
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new BBlast());
        }
    }
}
