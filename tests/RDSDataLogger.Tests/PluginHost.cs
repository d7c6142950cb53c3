using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SDRSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RDSDataLogger.Tests
{
    /// <summary>
    /// Starts the plug-in as the host does, in a fresh working folder holding RDSDataLogger/: the
    /// host's tuner, Initialize, the panel shown in a form, ON pressed. Frames reach the hook that
    /// Initialize registered through the tuner, from the stations given as "frequency,A,B,C,D".
    /// </summary>
    public sealed class PluginHost : IDisposable
    {
        public const string Data = "RDSDataLogger/";
        public readonly Tuner Tuner = new Tuner();
        private readonly Form _form = new Form();
        private readonly string _oldDirectory = Environment.CurrentDirectory;
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public PluginHost()
        {
            // As in a Windows debug run: a control touched off its own thread throws.
            Control.CheckForIllegalCrossThreadCalls = true;
            Directory.CreateDirectory(Path.Combine(_folder, Data));
            Environment.CurrentDirectory = _folder;
        }

        public PluginHost Start(params string[] stations)
        {
            File.WriteAllLines("stations.csv", stations);
            Tuner.LoadStations("stations.csv");
            Tuner.StartRadio();
            SDRSharp.RDSDataLogger.RDSDataLogger plugin = new SDRSharp.RDSDataLogger.RDSDataLogger();
            plugin.Initialize(Tuner);
            _form.Controls.Add(plugin.Gui);
            _form.Show();
            Click("plugOn");
            return this;
        }

        public T Find<T>(string name) where T : Control
        {
            return (T)_form.Controls.Find(name, true)[0];
        }

        public string Text(string name)
        {
            return Find<Control>(name).Text;
        }

        public void Type(string name, string text)
        {
            Find<TextBox>(name).Text = text;
        }

        public void Click(string name)
        {
            Control control = Find<Control>(name);
            if (control is CheckBox) ((CheckBox)control).Checked = !((CheckBox)control).Checked;
            else if (control is RadioButton) ((RadioButton)control).Checked = true;
            else ((Button)control).PerformClick();
        }

        public void Send(int groups)
        {
            for (int i = 0; i < groups; i++) Tuner.SendNextGroup();
        }

        public string[] Log(string file)
        {
            return File.Exists(Data + file) ? File.ReadAllLines(Data + file) : new string[0];
        }

        public static string Today(string prefix)
        {
            return prefix + DateTime.Now.ToString("yyyy-MM-dd") + ".csv";
        }

        /// <summary>Runs the host's message loop until done holds, handing on groups while play is set.</summary>
        public void WaitFor(Func<bool> done, bool play = false, int seconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                Application.DoEvents();
                if (play) Tuner.SendNextGroup();
                Thread.Sleep(20);
            }
            Assert.True(done(), "timed out");
        }

        public void Dispose()
        {
            if (_form.Visible) Click("plugOff");
            _form.Close();
            _form.Dispose();
            Environment.CurrentDirectory = _oldDirectory;
            Directory.Delete(_folder, true);
        }
    }
}
