/*
 * Receives each RDS frame from the host and clears its Filter flag. It passes the whole frame to
 * the panel, then also passes PI and full data when GroupA formats as four hex digits.
 */
using SDRSharp.Radio;
using System;

namespace SDRSharp.RDSDataLogger
{
    public class RDSHandle : SDRSharp.Radio.IRdsBitStreamProcessor
    {
        private RDSDataLoggerPanel _rdsDataLoggerPanel;
        private bool _enabled = true;

        public RDSHandle(RDSDataLoggerPanel _rdsPanelRef) {
            _rdsDataLoggerPanel = _rdsPanelRef;
        }
        
        public bool Enabled {
            get { return _enabled; }
            set { _enabled = value;}
        }

        public void Process(ref RdsFrame _rdsFrame)
        {
            _rdsFrame.Filter = false;
            _rdsDataLoggerPanel.setRDSFrame(_rdsFrame);

            // Hex formatting has no zero padding: GroupA 0x1A2B gives "1A2B" (length 4,
            // forwarded), while 0x0123 gives "123" (length 3, skipped).
            String _PICode = String.Format("{0:X}", _rdsFrame.GroupA).Trim();
            if (_PICode.Length == 4)  {
                _rdsDataLoggerPanel.setRDSPI(_PICode);
                _rdsDataLoggerPanel.setRDSFullData(ref _rdsFrame);
            }
        }

    }
}
