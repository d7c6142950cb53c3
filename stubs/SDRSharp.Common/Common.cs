// Stands in for the host's API (SDR#, assembly SDRSharp.Common): only the members the plug-in uses.
using System.ComponentModel;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.Common
{
    /// <summary>A plug-in as the host creates it, initializes it and shows its panel.</summary>
    public interface ISharpPlugin
    {
        bool HasGui { get; }
        UserControl GuiControl { get; }
        UserControl Gui { get; }
        string DisplayName { get; }
        void Close();
        void Initialize(ISharpControl control);
    }

    /// <summary>The radio as the host hands it to a plug-in; PropertyChanged names the changed member.</summary>
    public interface ISharpControl : INotifyPropertyChanged
    {
        void RegisterStreamHook(object hook, ProcessorType processorType);
        void SetFrequency(long frequency, bool onlyMoveCenterFrequency);
        long Frequency { get; }
        long CenterFrequency { get; }
        int RFBandwidth { get; }
        int RFDisplayBandwidth { get; }
        int FilterBandwidth { get; set; }
        DetectorType DetectorType { get; set; }
        bool IsPlaying { get; }
        void StartRadio();
        bool SourceIsTunable { get; }
        bool SourceIsWaveFile { get; }
        string RdsProgramService { get; }
        string RdsRadioText { get; }
        void GetSpectrumSnapshot(float[] destArray, float scale, float offset);
    }
}
