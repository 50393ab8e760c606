/*
 * Starts the tool: attaches the game client and runs the main window.
 */
using AT_Tool.Core;
using System;
using System.Windows.Forms;

namespace AT_Tool
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            ClientSingleton.SetClient(new Client());
            Application.Run(new MainForm());
        }
    }
}
