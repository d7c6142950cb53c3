// Stands in for the host (SDR#): its window, with the plug-in's panel, a frequency box and a status line.
using System;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp
{
    public class MainForm : Form
    {
        private readonly Tuner _tuner;
        private readonly Label _statusLine = new Label { Dock = DockStyle.Top, Height = 40 };
        private readonly TextBox _frequencyBox = new TextBox { Dock = DockStyle.Top };
        private readonly Timer _rdsTimer = new Timer { Interval = 90 };

        public MainForm(Tuner tuner, ISharpPlugin plugin)
        {
            _tuner = tuner;
            Text = plugin.DisplayName;
            Width = 260;
            Height = 700;
            if (plugin.HasGui)
            {
                plugin.Gui.Dock = DockStyle.Fill;
                Controls.Add(plugin.Gui);
            }
            Controls.Add(_statusLine);
            Controls.Add(_frequencyBox);

            _frequencyBox.Text = tuner.Frequency.ToString();
            _frequencyBox.KeyDown += FrequencyBoxKeyDown;
            tuner.PropertyChanged += (sender, e) => { if (IsHandleCreated) BeginInvoke((Action)ShowStatus); };
            // Each tick, every 90 ms, plays the tuned station's next group from the station file,
            // whereas the real host decodes RDS groups from the received signal.
            _rdsTimer.Tick += (sender, e) => _tuner.SendNextGroup();
            FormClosed += (sender, e) => { _rdsTimer.Stop(); plugin.Close(); };

            tuner.StartRadio();
            _rdsTimer.Start();
            ShowStatus();
        }

        private void FrequencyBoxKeyDown(object sender, KeyEventArgs e)
        {
            long frequency;
            if (e.KeyCode == Keys.Enter && long.TryParse(_frequencyBox.Text, out frequency)) _tuner.SetFrequency(frequency, false);
        }

        private void ShowStatus()
        {
            _statusLine.Text = "Frequency " + _tuner.Frequency + "  Center " + _tuner.CenterFrequency
                + "\nPS " + _tuner.RdsProgramService.Trim() + "  RT " + _tuner.RdsRadioText.Trim();
        }
    }
}
