// Stands in for the host (SDR#): starts it with the plug-in from its plug-in list.
// Usage: SDRSharp.exe [station file], run from the folder that holds RDSDataLogger/.
using System;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Tuner tuner = new Tuner();
            if (args.Length > 0) tuner.LoadStations(args[0]);
            ISharpPlugin plugin = new RDSDataLogger.RDSDataLogger();
            plugin.Initialize(tuner);
            Application.Run(new MainForm(tuner, plugin));
        }
    }
}
