// Stands in for the host (SDR#): the radio that it hands to a plug-in as ISharpControl. It tunes,
// and plays the RDS groups of the station file's station on the tuned frequency.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp
{
    public class Tuner : ISharpControl
    {
        private readonly List<IRdsBitStreamProcessor> _hooks = new List<IRdsBitStreamProcessor>();
        private readonly Dictionary<long, List<RdsFrame>> _stations = new Dictionary<long, List<RdsFrame>>();
        private readonly char[] _programService = new char[8];
        private readonly char[] _radioText = new char[64];
        private long _frequency = 87500000;
        private long _centerFrequency = 87500000;
        private int _nextGroup;

        public Tuner()
        {
            ClearRds();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public long Frequency { get { return _frequency; } }
        public long CenterFrequency { get { return _centerFrequency; } }
        public int RFBandwidth { get { return 2048000; } }
        public int RFDisplayBandwidth { get { return 2048000; } }
        public int FilterBandwidth { get; set; }
        public DetectorType DetectorType { get; set; }
        public bool IsPlaying { get; private set; }
        public bool SourceIsTunable { get { return true; } }
        public bool SourceIsWaveFile { get { return false; } }
        public string RdsProgramService { get { return new string(_programService); } }
        public string RdsRadioText { get { return new string(_radioText); } }

        public void StartRadio()
        {
            IsPlaying = true;
        }

        public void RegisterStreamHook(object hook, ProcessorType processorType)
        {
            if (processorType == ProcessorType.RDSBitStream) _hooks.Add((IRdsBitStreamProcessor)hook);
        }

        /// <summary>
        /// With onlyMoveCenterFrequency the displayed span moves; otherwise the tuned frequency
        /// changes, taking the span along when it falls outside it, and the RDS state is dropped.
        /// </summary>
        public void SetFrequency(long frequency, bool onlyMoveCenterFrequency)
        {
            if (onlyMoveCenterFrequency || Math.Abs(frequency - _centerFrequency) > RFDisplayBandwidth / 2)
            {
                _centerFrequency = frequency;
                OnPropertyChanged("CenterFrequency");
            }
            if (onlyMoveCenterFrequency || frequency == _frequency) return;
            _frequency = frequency;
            _nextGroup = 0;
            ClearRds();
            OnPropertyChanged("Frequency");
        }

        public void GetSpectrumSnapshot(float[] destArray, float scale, float offset)
        {
        }

        /// <summary>Reads a station file: one group a line, "frequency,A,B,C,D", blocks in hex.</summary>
        public void LoadStations(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split(',');
                if (fields.Length != 5) continue;
                long frequency = Convert.ToInt64(fields[0]);
                List<RdsFrame> groups;
                if (!_stations.TryGetValue(frequency, out groups)) _stations[frequency] = groups = new List<RdsFrame>();
                groups.Add(new RdsFrame
                {
                    GroupA = ushort.Parse(fields[1], NumberStyles.HexNumber),
                    GroupB = ushort.Parse(fields[2], NumberStyles.HexNumber),
                    GroupC = ushort.Parse(fields[3], NumberStyles.HexNumber),
                    GroupD = ushort.Parse(fields[4], NumberStyles.HexNumber),
                    Filter = true
                });
            }
        }

        /// <summary>
        /// Hands the next group of the station on the tuned frequency, cycling, to every enabled
        /// hook, after taking its PS (0A/0B) or RT (2A) characters. Where no station is, nothing is sent.
        /// </summary>
        public void SendNextGroup()
        {
            List<RdsFrame> groups;
            if (!IsPlaying || !_stations.TryGetValue(_frequency, out groups)) return;
            RdsFrame frame = groups[_nextGroup++ % groups.Count];
            int groupType = frame.GroupB >> 11;
            if (groupType == 0 || groupType == 1)
            {
                PutCharacters(_programService, (frame.GroupB & 3) * 2, frame.GroupD);
                OnPropertyChanged("RdsProgramService");
            }
            if (groupType == 4)
            {
                int segment = (frame.GroupB & 0xF) * 4;
                PutCharacters(_radioText, segment, frame.GroupC);
                PutCharacters(_radioText, segment + 2, frame.GroupD);
                OnPropertyChanged("RdsRadioText");
            }
            foreach (IRdsBitStreamProcessor hook in _hooks)
            {
                if (hook.Enabled) hook.Process(ref frame);
            }
        }

        private static void PutCharacters(char[] text, int index, ushort block)
        {
            text[index] = (char)(block >> 8);
            text[index + 1] = (char)(block & 0xFF);
        }

        private void ClearRds()
        {
            for (int i = 0; i < _programService.Length; i++) _programService[i] = ' ';
            for (int i = 0; i < _radioText.Length; i++) _radioText[i] = ' ';
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
