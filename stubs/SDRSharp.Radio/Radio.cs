// Stands in for the host's API (SDR#, assembly SDRSharp.Radio): only the members the plug-in uses.
namespace SDRSharp.Radio
{
    /// <summary>One RDS group: its four 16-bit blocks, and Filter, which a hook may clear.</summary>
    public struct RdsFrame
    {
        public ushort GroupA;
        public ushort GroupB;
        public ushort GroupC;
        public ushort GroupD;
        public bool Filter;
    }

    public interface IRdsBitStreamProcessor
    {
        bool Enabled { get; set; }
        void Process(ref RdsFrame frame);
    }

    public enum ProcessorType
    {
        RDSBitStream
    }

    public enum DetectorType
    {
        NFM,
        WFM
    }
}
