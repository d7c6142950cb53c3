/*
 * Adds a plugin to the SDR# host that builds a logger panel when initialized and registers an RDS
 * bit-stream hook. The hook feeds each decoded frame to that same panel.
 */
using SDRSharp.Common;
using SDRSharp.Radio;
using System.Windows.Forms;

namespace SDRSharp.RDSDataLogger
{
    public class RDSDataLogger : ISharpPlugin
    {
        private const string MyDisplayName = "RDS Data Logger";

        private ISharpControl _controlInterface;
        private RDSDataLoggerPanel _rdsLoggerPanel;

        public bool HasGui { get { return true; } }
        /// <summary>
        /// Both properties return null until Initialize has created the panel.
        /// </summary>
        public UserControl GuiControl { get { return _rdsLoggerPanel; } }
        public UserControl Gui { get { return _rdsLoggerPanel; } }
        public string DisplayName { get { return MyDisplayName; } }

        public void Close() { }
        public void Initialize(ISharpControl control) {
            _controlInterface = control;

            _rdsLoggerPanel = new RDSDataLoggerPanel(_controlInterface);

            // The hook and the GUI share one panel instance, so frames reach the displayed panel.
            control.RegisterStreamHook(new RDSHandle(_rdsLoggerPanel), ProcessorType.RDSBitStream);
        }

    }
}
