/*
 * Logs RDS data for the SDR# host through a Windows Forms panel. The setRDS* methods receive
 * decoded frames and the PI, and repeated PI, alternate-frequency and ECC values are tallied so
 * that only reliable ones are shown and appended to dated CSV files under ./RDSDataLogger/. Three
 * System.Timers timers, all marshalled to this control, drive the work: the scanner timer steps
 * through the band or a saved memory bank and logs each stop, the timeout timer logs and resets
 * the tallies while the user tunes by hand, and the short reset timer clears decoded data after a
 * retune. INHIBIT_RDS_EVENT is the shared gate. Each scan step and each Frequency or
 * CenterFrequency change the host reports outside a scan sets it, and only the reset timer or
 * plugOn_Click clears it again. Nothing is processed until plugOn_Click sets _pluginActive.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Timers;

using SDRSharp.Radio;
using SDRSharp.Common;

namespace SDRSharp.RDSDataLogger
{
    [DesignTimeVisible(true)]
    [Description("RDS Data Logger"), Category("SDRSharp")]
    public class RDSDataLoggerPanel : UserControl
    {
        private IContainer components = null;

        // frequency
        private Int64 _scanFrequency = 87500000;

        // lock PI
        private string _lockedPI = "";
    
        // local scanned
        private bool localScan = false;

        // Rds timer and delay for settings frequency
        private System.Timers.Timer _scannerTimer = new System.Timers.Timer(2000.0);

        // rds timeout
        private System.Timers.Timer _rdsTimeoutTimer = new System.Timers.Timer(120000.0);

        // rds SDRSharp reset timer
        private System.Timers.Timer _rdsSDRSharpResetTimer = new System.Timers.Timer(300.0);

        // is plugin active
        private bool _pluginActive = false;
    
        //data container
        private string[,] _detectedPI = new string [maxPIarray,2];
        /// <summary>
        /// Like _detectedPI, each row holds a value in column 0 and its sighting count as a decimal
        /// string in column 1. A null column 0 marks a free slot.
        /// </summary>
        private string[,] _detectedAF = new string [maxAFarray,2];
        private string[,] _detectedEcc = new string[maxEccarray, 2];
        /// <summary>
        /// Slot counts of the PI, AF and ECC tallies. A value first seen when every slot is filled
        /// is not counted.
        /// </summary>
        private const int maxPIarray = 100;
        private const int maxAFarray = 25;
        private const int maxEccarray = 30;

        /// <summary>
        /// ECC chosen by getOccuringEcc, or "Waiting". It is written as the last CSV column.
        /// </summary>
        private string _currentEcc = "";

        // the containers
        private string lastLoggedPI = "GGGG";
        /// <summary>
        /// -1 never equals a tuned frequency, so the first automatic log is never suppressed as a
        /// repeat.
        /// </summary>
        private Int64 lastLoggedFrequency = -1L;
        /// <summary>
        /// Local frequencies in Hz read from the locals file. skipFreqsMax is the number of valid
        /// entries and stays -1 until the first load.
        /// </summary>
        private Int64[] skipFreqs = new Int64[412];
        private Int32 skipFreqsMax = -1;

        /// <summary>
        /// Memory bank frequencies in Hz. memFreqsMax counts them and memFreqPtr indexes the
        /// current one.
        /// </summary>
        private Int64[] memFreqs = new Int64[412];
        private Int32 memFreqsMax = -1;
        /// <summary>
        /// -1 means no bank entry has been loaded, which makes getNextMemFrequency refuse to step.
        /// </summary>
        private Int32 memFreqPtr = -1;

        // locals file name
        private string localsFileName = "RDSDataLogger-Locals.csv";
        /// <summary>
        /// Both file names are joined to dataDir, which is itself relative to the working
        /// directory.
        /// </summary>
        private string memsFileName = "RDSDataLogger-MemBank.csv";

        // data directory
        private string dataDir = "./RDSDataLogger/";

        /// <summary>
        /// Edges in Hz of the host's visible window. calculateMinMaxFreq refreshes them before they
        /// are compared.
        /// </summary>
        private Int64 minFreq = 0L;
        private Int64 maxFreq = 1L;
        /// <summary>
        /// AF list built by getOccuringAF, e.g. "88.5 / 89.6 / ", or "Waiting". It goes into each
        /// log line.
        /// </summary>
        private string _currentAFList = "Waiting";

        // settings
        private Int64 _rfbandwidth = 1L;
        /// <summary>
        /// These are filled from the text boxes by applySettingsToVars at Load and on Apply
        /// Settings. The two times are stored in milliseconds.
        /// </summary>
        private Int32 _filterBW = 1;
        private Int32 _sweepWaitTime = 1;
        private Int32 _autoResetRDSTime = 1;
        private Int64 _scanFrom = 1L;
        private Int64 _scanTo = 1L;

        // RDS Flags
        private bool _rdsFlagAF = false;
        private bool _rdsFlagTP = false;
        private bool _rdsFlagTA = false;
        private bool _rdsFlagTime = false;

        // inhibit rds event
        private bool INHIBIT_RDS_EVENT = true;
        /// <summary>
        /// Set only for the duration of the two SetFrequency calls in clearRDSDataFromSDRSharp.
        /// </summary>
        private bool DOING_SDRSHARP_CLEARFREQ = false;

        /// <summary>
        /// Host interface used for tuning, reading PS and RT, and listening for retunes. It is null
        /// only under the parameterless constructor.
        /// </summary>
        private readonly ISharpControl _controlInterface;


        /// <summary>
        /// Parameterless constructor. _controlInterface stays null, so the handlers that use it
        /// work only with the host constructor.
        /// </summary>
        public RDSDataLoggerPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Host constructor. It keeps the interface and subscribes to its PropertyChanged so that
        /// sdrEvent sees retunes. Timer and file setup is deferred to the Load event, and any
        /// failure here is shown in a message box instead of being thrown.
        /// </summary>
        public RDSDataLoggerPanel(ISharpControl control)
        {
            try
            {
                this.InitializeComponent();

                this._controlInterface = control;
                this._controlInterface.PropertyChanged += sdrEvent;
                base.Load += RDSDataLoggerPanelLoad;
            }
            catch (Exception exception)
            {
                string message = string.Format("Error {0}", exception.Message);

                MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Start time and frequency of the current stop. logCurrentSDRSharpFrequency writes them
        /// out when the next stop begins.
        /// </summary>
        DateTime _fromTime;
        Int64 _fromTimeFreq;        

        #region Designer methods

        private Label labelRT;
        private Label labelPS;
        private Label labelPI;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private CheckBox autoLogCheckbox;
        private Label label3;
        private Label label2;
        private Label label1;
        private Button button2;
        private Button button1;
        private RadioButton radioButton2;
        private RadioButton radioButton1;
        private Button button3;
        private Label status;
        private GroupBox groupBox3;
        private CheckBox skipLocalBox1;
        private Button button4;
        private Label label4;
        private TextBox textBandwidth;
        private RadioButton radioButton3;
        private Button button5;
        private Button button6;
        private GroupBox groupBox4;
        private TextBox textScanTo;
        private Label label10;
        private TextBox textScanFrom;
        private Label label9;
        private TextBox textSweepWait;
        private Label label8;
        private Button applySettings;
        private TextBox textAutoRDSReset;
        private Label label11;
        private TextBox texFilterBW;
        private Label label12;
        private Button button7;
        private CheckBox memScanBox;
        private Button minus;
        private Button button8;
        private Button button10;
        private Button button9;
        private Button button11;
        private Label BLK;
        private Button afBut1;
        private Button afBut2;
        private Button afBut3;
        private Button afBut4;
        private Button unlockButt;
        private Button lockButt;
        private Button afButt8;
        private Button afButt7;
        private Button afButt6;
        private Button afButt5;
        private Button plugOff;
        private Button plugOn;
        private Label label5;
        private Label labelECC;
        private Label labelFlags;
        private Label label6;
        private Label labelDT;
        private CheckBox logEveryFrequency;
        private CheckBox logRAWChk;

       

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if ((disposing && components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. Apart from plugOn, plugOff, unlockButt and the check and radio
        /// boxes, every button starts disabled until plugOn_Click enables it. The text boxes start
        /// with the same defaults that applyDefaults restores, except the spectrum bandwidth box,
        /// which Load fills from the host.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.labelDT = new System.Windows.Forms.Label();
            this.labelFlags = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.labelECC = new System.Windows.Forms.Label();
            this.BLK = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labelRT = new System.Windows.Forms.Label();
            this.labelPS = new System.Windows.Forms.Label();
            this.labelPI = new System.Windows.Forms.Label();
            this.unlockButt = new System.Windows.Forms.Button();
            this.lockButt = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.logEveryFrequency = new System.Windows.Forms.CheckBox();
            this.memScanBox = new System.Windows.Forms.CheckBox();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.skipLocalBox1 = new System.Windows.Forms.CheckBox();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.autoLogCheckbox = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBandwidth = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.status = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.button5 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.button11 = new System.Windows.Forms.Button();
            this.button10 = new System.Windows.Forms.Button();
            this.button9 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.texFilterBW = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.textAutoRDSReset = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.textScanTo = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textScanFrom = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.textSweepWait = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.applySettings = new System.Windows.Forms.Button();
            this.minus = new System.Windows.Forms.Button();
            this.button8 = new System.Windows.Forms.Button();
            this.afBut1 = new System.Windows.Forms.Button();
            this.afBut2 = new System.Windows.Forms.Button();
            this.afBut3 = new System.Windows.Forms.Button();
            this.afBut4 = new System.Windows.Forms.Button();
            this.afButt8 = new System.Windows.Forms.Button();
            this.afButt7 = new System.Windows.Forms.Button();
            this.afButt6 = new System.Windows.Forms.Button();
            this.afButt5 = new System.Windows.Forms.Button();
            this.plugOn = new System.Windows.Forms.Button();
            this.plugOff = new System.Windows.Forms.Button();
            this.logRAWChk = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.labelDT);
            this.groupBox1.Controls.Add(this.labelFlags);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.labelECC);
            this.groupBox1.Controls.Add(this.BLK);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.labelRT);
            this.groupBox1.Controls.Add(this.labelPS);
            this.groupBox1.Controls.Add(this.labelPI);
            this.groupBox1.Location = new System.Drawing.Point(1, 36);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(217, 91);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "RDS Data";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(4, 72);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(25, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "DT:";
            // 
            // labelDT
            // 
            this.labelDT.AutoSize = true;
            this.labelDT.Location = new System.Drawing.Point(26, 72);
            this.labelDT.Name = "labelDT";
            this.labelDT.Size = new System.Drawing.Size(43, 13);
            this.labelDT.TabIndex = 14;
            this.labelDT.Text = "Waiting";
            // 
            // labelFlags
            // 
            this.labelFlags.AutoSize = true;
            this.labelFlags.Location = new System.Drawing.Point(122, 0);
            this.labelFlags.Name = "labelFlags";
            this.labelFlags.Size = new System.Drawing.Size(0, 13);
            this.labelFlags.TabIndex = 13;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(120, 18);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "ECC:";
            // 
            // labelECC
            // 
            this.labelECC.AutoSize = true;
            this.labelECC.Location = new System.Drawing.Point(157, 18);
            this.labelECC.Name = "labelECC";
            this.labelECC.Size = new System.Drawing.Size(43, 13);
            this.labelECC.TabIndex = 11;
            this.labelECC.Text = "Waiting";
            // 
            // BLK
            // 
            this.BLK.AutoSize = true;
            this.BLK.Location = new System.Drawing.Point(63, 0);
            this.BLK.Name = "BLK";
            this.BLK.Size = new System.Drawing.Size(29, 13);
            this.BLK.TabIndex = 10;
            this.BLK.Text = "Wait";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(25, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "RT:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 35);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "PS:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "PI:";
            // 
            // labelRT
            // 
            this.labelRT.AutoSize = true;
            this.labelRT.Location = new System.Drawing.Point(25, 53);
            this.labelRT.Name = "labelRT";
            this.labelRT.Size = new System.Drawing.Size(43, 13);
            this.labelRT.TabIndex = 2;
            this.labelRT.Text = "Waiting";
            // 
            // labelPS
            // 
            this.labelPS.AutoSize = true;
            this.labelPS.Location = new System.Drawing.Point(25, 35);
            this.labelPS.Name = "labelPS";
            this.labelPS.Size = new System.Drawing.Size(43, 13);
            this.labelPS.TabIndex = 1;
            this.labelPS.Text = "Waiting";
            // 
            // labelPI
            // 
            this.labelPI.AutoSize = true;
            this.labelPI.Location = new System.Drawing.Point(25, 18);
            this.labelPI.Name = "labelPI";
            this.labelPI.Size = new System.Drawing.Size(43, 13);
            this.labelPI.TabIndex = 0;
            this.labelPI.Text = "Waiting";
            // 
            // unlockButt
            // 
            this.unlockButt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.unlockButt.Location = new System.Drawing.Point(192, 132);
            this.unlockButt.Name = "unlockButt";
            this.unlockButt.Size = new System.Drawing.Size(23, 46);
            this.unlockButt.TabIndex = 12;
            this.unlockButt.Text = "U";
            this.unlockButt.UseVisualStyleBackColor = false;
            this.unlockButt.Click += new System.EventHandler(this.unlockButt_Click);
            // 
            // lockButt
            // 
            this.lockButt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.lockButt.Enabled = false;
            this.lockButt.Location = new System.Drawing.Point(192, 133);
            this.lockButt.Name = "lockButt";
            this.lockButt.Size = new System.Drawing.Size(23, 46);
            this.lockButt.TabIndex = 11;
            this.lockButt.Text = "L";
            this.lockButt.UseVisualStyleBackColor = false;
            this.lockButt.Click += new System.EventHandler(this.lockButt_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.logRAWChk);
            this.groupBox2.Controls.Add(this.logEveryFrequency);
            this.groupBox2.Controls.Add(this.memScanBox);
            this.groupBox2.Controls.Add(this.radioButton3);
            this.groupBox2.Controls.Add(this.button4);
            this.groupBox2.Controls.Add(this.button3);
            this.groupBox2.Controls.Add(this.skipLocalBox1);
            this.groupBox2.Controls.Add(this.radioButton2);
            this.groupBox2.Controls.Add(this.radioButton1);
            this.groupBox2.Controls.Add(this.autoLogCheckbox);
            this.groupBox2.Location = new System.Drawing.Point(1, 215);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(217, 111);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Basic Settings";
            // 
            // logEveryFrequency
            // 
            this.logEveryFrequency.AutoSize = true;
            this.logEveryFrequency.Location = new System.Drawing.Point(10, 62);
            this.logEveryFrequency.Name = "logEveryFrequency";
            this.logEveryFrequency.Size = new System.Drawing.Size(138, 17);
            this.logEveryFrequency.TabIndex = 28;
            this.logEveryFrequency.Text = "Log Every Freq Change";
            this.logEveryFrequency.UseVisualStyleBackColor = true;
            // 
            // memScanBox
            // 
            this.memScanBox.AutoSize = true;
            this.memScanBox.Location = new System.Drawing.Point(10, 40);
            this.memScanBox.Name = "memScanBox";
            this.memScanBox.Size = new System.Drawing.Size(77, 17);
            this.memScanBox.TabIndex = 12;
            this.memScanBox.Text = "Mem Scan";
            this.memScanBox.UseVisualStyleBackColor = true;
            this.memScanBox.CheckedChanged += new System.EventHandler(this.memScanBox_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(147, 19);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(66, 17);
            this.radioButton3.TabIndex = 4;
            this.radioButton3.Text = "200 KHz";
            this.radioButton3.UseVisualStyleBackColor = true;
            // 
            // button4
            // 
            this.button4.Enabled = false;
            this.button4.Location = new System.Drawing.Point(2, 82);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(105, 27);
            this.button4.TabIndex = 11;
            this.button4.Text = "Find Locals";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Enabled = false;
            this.button3.Location = new System.Drawing.Point(113, 82);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(102, 27);
            this.button3.TabIndex = 8;
            this.button3.Text = "Reset RDS Data";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click_1);
            // 
            // skipLocalBox1
            // 
            this.skipLocalBox1.AutoSize = true;
            this.skipLocalBox1.Location = new System.Drawing.Point(134, 40);
            this.skipLocalBox1.Name = "skipLocalBox1";
            this.skipLocalBox1.Size = new System.Drawing.Size(81, 17);
            this.skipLocalBox1.TabIndex = 3;
            this.skipLocalBox1.Text = "Skip Locals";
            this.skipLocalBox1.UseVisualStyleBackColor = true;
            this.skipLocalBox1.CheckedChanged += new System.EventHandler(this.skipLocalBox1_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Checked = true;
            this.radioButton2.Location = new System.Drawing.Point(74, 19);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(66, 17);
            this.radioButton2.TabIndex = 2;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "100 KHz";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(10, 19);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(60, 17);
            this.radioButton1.TabIndex = 1;
            this.radioButton1.Text = "50 KHz";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // autoLogCheckbox
            // 
            this.autoLogCheckbox.AutoSize = true;
            this.autoLogCheckbox.Location = new System.Drawing.Point(91, 40);
            this.autoLogCheckbox.Name = "autoLogCheckbox";
            this.autoLogCheckbox.Size = new System.Drawing.Size(44, 17);
            this.autoLogCheckbox.TabIndex = 0;
            this.autoLogCheckbox.Text = "Log";
            this.autoLogCheckbox.UseVisualStyleBackColor = true;
            this.autoLogCheckbox.CheckedChanged += new System.EventHandler(this.autoLogCheckbox_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 16);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(127, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Spectrum Bandwidth (Hz)";
            // 
            // textBandwidth
            // 
            this.textBandwidth.Location = new System.Drawing.Point(151, 13);
            this.textBandwidth.Name = "textBandwidth";
            this.textBandwidth.Size = new System.Drawing.Size(65, 20);
            this.textBandwidth.TabIndex = 5;
            this.textBandwidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // button2
            // 
            this.button2.Enabled = false;
            this.button2.Location = new System.Drawing.Point(53, 4);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(73, 26);
            this.button2.TabIndex = 6;
            this.button2.Text = "Start Scan";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(129, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(88, 26);
            this.button1.TabIndex = 7;
            this.button1.Text = "Log Data Now";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // status
            // 
            this.status.AutoSize = true;
            this.status.Location = new System.Drawing.Point(4, 11);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(125, 13);
            this.status.TabIndex = 9;
            this.status.Text = "RDS Data Logger Status";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.status);
            this.groupBox3.Location = new System.Drawing.Point(1, 509);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(217, 31);
            this.groupBox3.TabIndex = 10;
            this.groupBox3.TabStop = false;
            // 
            // button5
            // 
            this.button5.Enabled = false;
            this.button5.Location = new System.Drawing.Point(3, 183);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(76, 27);
            this.button5.TabIndex = 12;
            this.button5.Text = "Block Down";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // button6
            // 
            this.button6.Enabled = false;
            this.button6.Location = new System.Drawing.Point(141, 183);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(75, 27);
            this.button6.TabIndex = 13;
            this.button6.Text = "Block Up";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.button11);
            this.groupBox4.Controls.Add(this.button10);
            this.groupBox4.Controls.Add(this.button9);
            this.groupBox4.Controls.Add(this.button7);
            this.groupBox4.Controls.Add(this.texFilterBW);
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.Controls.Add(this.textAutoRDSReset);
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Controls.Add(this.textScanTo);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.textScanFrom);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.textSweepWait);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this.applySettings);
            this.groupBox4.Controls.Add(this.textBandwidth);
            this.groupBox4.Controls.Add(this.label4);
            this.groupBox4.Location = new System.Drawing.Point(0, 327);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(219, 182);
            this.groupBox4.TabIndex = 18;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Advanced Settings";
            // 
            // button11
            // 
            this.button11.Enabled = false;
            this.button11.Location = new System.Drawing.Point(117, 34);
            this.button11.Name = "button11";
            this.button11.Size = new System.Drawing.Size(32, 20);
            this.button11.TabIndex = 27;
            this.button11.Text = "GO";
            this.button11.UseVisualStyleBackColor = true;
            this.button11.Click += new System.EventHandler(this.button11_Click);
            // 
            // button10
            // 
            this.button10.Enabled = false;
            this.button10.Location = new System.Drawing.Point(98, 124);
            this.button10.Name = "button10";
            this.button10.Size = new System.Drawing.Size(32, 20);
            this.button10.TabIndex = 26;
            this.button10.Text = "GO";
            this.button10.UseVisualStyleBackColor = true;
            this.button10.Click += new System.EventHandler(this.button10_Click);
            // 
            // button9
            // 
            this.button9.Enabled = false;
            this.button9.Location = new System.Drawing.Point(98, 102);
            this.button9.Name = "button9";
            this.button9.Size = new System.Drawing.Size(32, 20);
            this.button9.TabIndex = 25;
            this.button9.Text = "GO";
            this.button9.UseVisualStyleBackColor = true;
            this.button9.Click += new System.EventHandler(this.button9_Click);
            // 
            // button7
            // 
            this.button7.Enabled = false;
            this.button7.Location = new System.Drawing.Point(163, 151);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(50, 23);
            this.button7.TabIndex = 24;
            this.button7.Text = "Default";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.button7_Click);
            // 
            // texFilterBW
            // 
            this.texFilterBW.Location = new System.Drawing.Point(151, 35);
            this.texFilterBW.Name = "texFilterBW";
            this.texFilterBW.Size = new System.Drawing.Size(65, 20);
            this.texFilterBW.TabIndex = 22;
            this.texFilterBW.Text = "140000";
            this.texFilterBW.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.texFilterBW.TextChanged += new System.EventHandler(this.texFilterBW_TextChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(9, 38);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(104, 13);
            this.label12.TabIndex = 23;
            this.label12.Text = "Filter Bandwidth (Hz)";
            // 
            // textAutoRDSReset
            // 
            this.textAutoRDSReset.Location = new System.Drawing.Point(171, 81);
            this.textAutoRDSReset.Name = "textAutoRDSReset";
            this.textAutoRDSReset.Size = new System.Drawing.Size(45, 20);
            this.textAutoRDSReset.TabIndex = 21;
            this.textAutoRDSReset.Text = "120";
            this.textAutoRDSReset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(9, 84);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(143, 13);
            this.label11.TabIndex = 20;
            this.label11.Text = "Auto Reset RDS Time (secs)";
            // 
            // textScanTo
            // 
            this.textScanTo.Location = new System.Drawing.Point(131, 124);
            this.textScanTo.Name = "textScanTo";
            this.textScanTo.Size = new System.Drawing.Size(85, 20);
            this.textScanTo.TabIndex = 19;
            this.textScanTo.Text = "108000000";
            this.textScanTo.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(9, 127);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(70, 13);
            this.label10.TabIndex = 18;
            this.label10.Text = "Scan To (Hz)";
            // 
            // textScanFrom
            // 
            this.textScanFrom.Location = new System.Drawing.Point(131, 103);
            this.textScanFrom.Name = "textScanFrom";
            this.textScanFrom.Size = new System.Drawing.Size(85, 20);
            this.textScanFrom.TabIndex = 17;
            this.textScanFrom.Text = "87500000";
            this.textScanFrom.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(9, 107);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(80, 13);
            this.label9.TabIndex = 16;
            this.label9.Text = "Scan From (Hz)";
            // 
            // textSweepWait
            // 
            this.textSweepWait.Location = new System.Drawing.Point(171, 58);
            this.textSweepWait.Name = "textSweepWait";
            this.textSweepWait.Size = new System.Drawing.Size(45, 20);
            this.textSweepWait.TabIndex = 15;
            this.textSweepWait.Text = "7";
            this.textSweepWait.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 61);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(122, 13);
            this.label8.TabIndex = 14;
            this.label8.Text = "Sweep Wait Time (secs)";
            // 
            // applySettings
            // 
            this.applySettings.Enabled = false;
            this.applySettings.Location = new System.Drawing.Point(3, 151);
            this.applySettings.Name = "applySettings";
            this.applySettings.Size = new System.Drawing.Size(154, 23);
            this.applySettings.TabIndex = 13;
            this.applySettings.Text = "Apply Settings";
            this.applySettings.UseVisualStyleBackColor = true;
            this.applySettings.Click += new System.EventHandler(this.applySettings_Click);
            // 
            // minus
            // 
            this.minus.Enabled = false;
            this.minus.Location = new System.Drawing.Point(82, 183);
            this.minus.Name = "minus";
            this.minus.Size = new System.Drawing.Size(27, 27);
            this.minus.TabIndex = 19;
            this.minus.Text = "<";
            this.minus.UseVisualStyleBackColor = true;
            this.minus.Click += new System.EventHandler(this.minus_Click);
            // 
            // button8
            // 
            this.button8.Enabled = false;
            this.button8.Location = new System.Drawing.Point(111, 183);
            this.button8.Name = "button8";
            this.button8.Size = new System.Drawing.Size(26, 27);
            this.button8.TabIndex = 20;
            this.button8.Text = ">";
            this.button8.UseVisualStyleBackColor = true;
            this.button8.Click += new System.EventHandler(this.button8_Click);
            // 
            // afBut1
            // 
            this.afBut1.Enabled = false;
            this.afBut1.Location = new System.Drawing.Point(4, 133);
            this.afBut1.Name = "afBut1";
            this.afBut1.Size = new System.Drawing.Size(46, 23);
            this.afBut1.TabIndex = 21;
            this.afBut1.Text = "AF";
            this.afBut1.UseVisualStyleBackColor = true;
            this.afBut1.Click += new System.EventHandler(this.afBut1_Click);
            // 
            // afBut2
            // 
            this.afBut2.Enabled = false;
            this.afBut2.Location = new System.Drawing.Point(50, 133);
            this.afBut2.Name = "afBut2";
            this.afBut2.Size = new System.Drawing.Size(46, 23);
            this.afBut2.TabIndex = 22;
            this.afBut2.Text = "AF";
            this.afBut2.UseVisualStyleBackColor = true;
            this.afBut2.Click += new System.EventHandler(this.afBut2_Click);
            // 
            // afBut3
            // 
            this.afBut3.Enabled = false;
            this.afBut3.Location = new System.Drawing.Point(97, 133);
            this.afBut3.Name = "afBut3";
            this.afBut3.Size = new System.Drawing.Size(46, 23);
            this.afBut3.TabIndex = 23;
            this.afBut3.Text = "AF";
            this.afBut3.UseVisualStyleBackColor = true;
            this.afBut3.Click += new System.EventHandler(this.afBut3_Click);
            // 
            // afBut4
            // 
            this.afBut4.Enabled = false;
            this.afBut4.Location = new System.Drawing.Point(144, 133);
            this.afBut4.Name = "afBut4";
            this.afBut4.Size = new System.Drawing.Size(46, 23);
            this.afBut4.TabIndex = 24;
            this.afBut4.Text = "AF";
            this.afBut4.UseVisualStyleBackColor = true;
            this.afBut4.Click += new System.EventHandler(this.afBut4_Click);
            // 
            // afButt8
            // 
            this.afButt8.Enabled = false;
            this.afButt8.Location = new System.Drawing.Point(144, 156);
            this.afButt8.Name = "afButt8";
            this.afButt8.Size = new System.Drawing.Size(46, 23);
            this.afButt8.TabIndex = 28;
            this.afButt8.Text = "AF";
            this.afButt8.UseVisualStyleBackColor = true;
            this.afButt8.Click += new System.EventHandler(this.afButt8_Click);
            // 
            // afButt7
            // 
            this.afButt7.Enabled = false;
            this.afButt7.Location = new System.Drawing.Point(97, 156);
            this.afButt7.Name = "afButt7";
            this.afButt7.Size = new System.Drawing.Size(46, 23);
            this.afButt7.TabIndex = 27;
            this.afButt7.Text = "AF";
            this.afButt7.UseVisualStyleBackColor = true;
            this.afButt7.Click += new System.EventHandler(this.afButt7_Click);
            // 
            // afButt6
            // 
            this.afButt6.Enabled = false;
            this.afButt6.Location = new System.Drawing.Point(50, 156);
            this.afButt6.Name = "afButt6";
            this.afButt6.Size = new System.Drawing.Size(46, 23);
            this.afButt6.TabIndex = 26;
            this.afButt6.Text = "AF";
            this.afButt6.UseVisualStyleBackColor = true;
            this.afButt6.Click += new System.EventHandler(this.afButt6_Click);
            // 
            // afButt5
            // 
            this.afButt5.Enabled = false;
            this.afButt5.Location = new System.Drawing.Point(4, 156);
            this.afButt5.Name = "afButt5";
            this.afButt5.Size = new System.Drawing.Size(46, 23);
            this.afButt5.TabIndex = 25;
            this.afButt5.Text = "AF";
            this.afButt5.UseVisualStyleBackColor = true;
            this.afButt5.Click += new System.EventHandler(this.afButt5_Click);
            // 
            // plugOn
            // 
            this.plugOn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.plugOn.Location = new System.Drawing.Point(3, 4);
            this.plugOn.Name = "plugOn";
            this.plugOn.Size = new System.Drawing.Size(46, 26);
            this.plugOn.TabIndex = 29;
            this.plugOn.Text = "ON";
            this.plugOn.UseVisualStyleBackColor = false;
            this.plugOn.Click += new System.EventHandler(this.plugOn_Click);
            // 
            // plugOff
            // 
            this.plugOff.Location = new System.Drawing.Point(4, 4);
            this.plugOff.Name = "plugOff";
            this.plugOff.Size = new System.Drawing.Size(46, 26);
            this.plugOff.TabIndex = 30;
            this.plugOff.Text = "OFF";
            this.plugOff.UseVisualStyleBackColor = true;
            this.plugOff.Click += new System.EventHandler(this.plugOff_Click);
            // 
            // logRAWChk
            // 
            this.logRAWChk.AutoSize = true;
            this.logRAWChk.Location = new System.Drawing.Point(150, 63);
            this.logRAWChk.Name = "logRAWChk";
            this.logRAWChk.Size = new System.Drawing.Size(70, 17);
            this.logRAWChk.TabIndex = 29;
            this.logRAWChk.Text = "LogRAW";
            this.logRAWChk.UseVisualStyleBackColor = true;
            // 
            // RDSDataLoggerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.plugOn);
            this.Controls.Add(this.afButt8);
            this.Controls.Add(this.plugOff);
            this.Controls.Add(this.afButt7);
            this.Controls.Add(this.afButt6);
            this.Controls.Add(this.afButt5);
            this.Controls.Add(this.lockButt);
            this.Controls.Add(this.unlockButt);
            this.Controls.Add(this.afBut4);
            this.Controls.Add(this.afBut3);
            this.Controls.Add(this.afBut2);
            this.Controls.Add(this.afBut1);
            this.Controls.Add(this.button8);
            this.Controls.Add(this.minus);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.groupBox1);
            this.Name = "RDSDataLoggerPanel";
            this.Size = new System.Drawing.Size(220, 564);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

       

        #region Advanced Setting Functions
        /// <summary>
        /// Refills the Advanced Settings boxes with their defaults and with the host's RF
        /// bandwidth. Variables and timers do not change until Apply Settings is pressed.
        /// </summary>
        private void applyDefaults()
        {
            textBandwidth.Text = this._controlInterface.RFBandwidth.ToString();
            texFilterBW.Text = "140000";
            textSweepWait.Text = "7";
            textAutoRDSReset.Text = "120";
            textScanFrom.Text = "87500000";
            textScanTo.Text = "108000000";      
        }

        /// <summary>
        /// Rebuilds the flags label from the four booleans in a fixed order, e.g. AF and TP set
        /// give "AF TP ".
        /// </summary>
        private void updateGUIrdsFlags()
        {
            string labelTemp = "";

            if (_rdsFlagAF) labelTemp += "AF ";
            if (_rdsFlagTP) labelTemp += "TP ";
            if (_rdsFlagTime) labelTemp += "Time ";
            if (_rdsFlagTA) labelTemp += "TA ";
            labelFlags.Text = labelTemp;
        }

        /// <summary>
        /// Copies the Advanced Settings boxes into the working variables. Out-of-range values are
        /// corrected in both the variable and its box, and the scanner and timeout timer intervals
        /// are set. Convert throws on text that is not a whole number, so each box must hold
        /// digits.
        /// </summary>
        private void applySettingsToVars()
        {
            _rfbandwidth = Convert.ToInt64(this.textBandwidth.Text);

            // The panel bandwidth may not exceed the host's RF bandwidth; a larger value is
            // replaced by the host value.
            if (_rfbandwidth > _controlInterface.RFBandwidth)
            {
                _rfbandwidth = _controlInterface.RFBandwidth;
                textBandwidth.Text = this._controlInterface.RFBandwidth.ToString();
            }

            _filterBW = Convert.ToInt32(texFilterBW.Text);

            _sweepWaitTime = Convert.ToInt32(textSweepWait.Text);

            if (_sweepWaitTime < 1)
            {
                _sweepWaitTime = 1;
                textSweepWait.Text = "1";
            }

    
            // Converts seconds to milliseconds for the timer, e.g. the default 7 becomes 7000.
            // Values below 1 have already been raised to 1 second.
            _sweepWaitTime = _sweepWaitTime * 1000;

            _scannerTimer.Interval = _sweepWaitTime;

            _autoResetRDSTime = Convert.ToInt32(textAutoRDSReset.Text);

            if (_autoResetRDSTime < 1)
            {
                _autoResetRDSTime = 1;
                textAutoRDSReset.Text = "1";
            }

            // The default 120 seconds becomes 120000 ms, the same as the timer's initial interval.
            _autoResetRDSTime = _autoResetRDSTime * 1000;

            _rdsTimeoutTimer.Interval = _autoResetRDSTime;

            _scanFrom = Convert.ToInt64(textScanFrom.Text);
            _scanTo = Convert.ToInt64(textScanTo.Text);

            // A reversed range is repaired by moving _scanFrom one RF bandwidth below _scanTo.
            // E.g. from 108,000,000 and to 88,000,000 with a bandwidth of 2,000,000 give from
            // 86,000,000.
            if (_scanFrom > _scanTo)
            {
                _scanFrom = _scanTo - _rfbandwidth;
                textScanFrom.Text = _scanFrom.ToString();
            }
            if (_scanTo < _scanFrom)
            {
                _scanTo = _scanFrom + _rfbandwidth;
                textScanTo.Text = _scanTo.ToString();
            }
        }
        #endregion

        #region "Core Methods"
        /// <summary>
        /// True when bit number offset of bits is 1. E.g. bits 0x0410 with offset 4 gives true, and
        /// with offset 3 gives false.
        /// </summary>
        private bool isBitSet(ushort bits, int offset)
        {
            if ((bits & (1 << offset)) == 0) return false;
            return true;
        }

        /// <summary>
        /// Decodes one RDS frame passed by reference. The group type and version from GroupB go
        /// into the BLK label, and that label text then selects which decoder below runs, so BLK is
        /// shared state between the steps. Group 0A feeds the AF tally, 4A the date and time label,
        /// FB the TA and TP flags, and 1A the ECC tally. Other groups only update BLK before the
        /// flags label is refreshed.
        /// </summary>
        public void setRDSFullData(ref RdsFrame _rdsFrame)
        {
            string hexTemp;
            // Both gates are checked first. _pluginActive stays off until the ON button is
            // pressed, and INHIBIT_RDS_EVENT is set between a retune and the following reset, so
            // frames from the previous frequency are dropped.
            if (!_pluginActive) return;

            if (INHIBIT_RDS_EVENT) return;

            // GroupB >> 12 leaves the four-bit group type, formatted as one hex digit. E.g. GroupB
            // 0x0408 gives "0", and with bit 11 clear BLK becomes "0A".
            hexTemp = String.Format("{0:X}", (_rdsFrame.GroupB >> 12));

            int versionCode = (_rdsFrame.GroupB >> 11) & 1;
            if (versionCode == 0)
                BLK.Text = hexTemp + "A";
            else
                BLK.Text = hexTemp + "B";

            // Alternate frequency list (0A)
            if (BLK.Text == "0A")
            {
                double temp;
                double temp2;

                // Each byte of GroupC is one AF code, converted to MHz as 87.5 + code/10. E.g.
                // GroupC 0x0A15 gives codes 10 and 21, hence 88.5 and 89.6.
                temp = _rdsFrame.GroupC >> 8;
                temp2 = _rdsFrame.GroupC & 0xff;
                temp = (temp / 10) + 87.5;
                temp2 = (temp2 / 10) + 87.5;

                // Only values strictly between 87.5 and 108.0 are tallied, so code 0 and codes
                // giving 108.0 or more are dropped. The value is passed as current-culture text,
                // which afButtonPress later parses back.
                if ((temp > 87.5) && (temp < 108.0))
                {
                    _rdsFlagAF = true;
                    addAlternateFrequency(temp.ToString());
                }
                if ((temp2 > 87.5) && (temp2 < 108.0))
                {
                    _rdsFlagAF = true;
                    addAlternateFrequency(temp2.ToString());
                }

            }

            // clock and time
            if (BLK.Text == "4A")
            {
                int hoursUTC;
                int julianDate;
                int minutesUTC;

                // Minutes are bits 11..6 of GroupD, and the low four bits of the hour are bits
                // 15..12. Bit 0 of GroupC contributes 16 to the hour.
                minutesUTC = (_rdsFrame.GroupD & 0xFC0) >> 6;
                hoursUTC = ((_rdsFrame.GroupD & 0xF000) >> 12);
                //Add 16 for negative offsets
                if (isBitSet(_rdsFrame.GroupC, 0)) hoursUTC += 16;
                // The day number has 17 bits. The upper 15 bits of GroupC form its low part, and
                // GroupB bits 0 and 1 add 32768 and 65536.
                julianDate = (_rdsFrame.GroupC >> 1);
                if (isBitSet(_rdsFrame.GroupB, 0)) julianDate += 32768;
                if (isBitSet(_rdsFrame.GroupB, 1)) julianDate += 65536;

                // A day number of zero or above 99999 is ignored and labelDT is left unchanged.
                if ((julianDate > 0) && (julianDate <= 99999))
                {
                    double julianC, julianY, julianM, julianD;

                    julianC = 0;
                    // Converts the day number to a calendar date. julianY counts years since 1900,
                    // and julianM is one above the month, with 14 or 15 standing for January or
                    // February of the next year. E.g. day 15079 gives julianY 0, julianM 4 and
                    // julianD 123 - 122 = 1, shown as 01/03/1900.
                    julianY = Math.Floor((julianDate - 15078.2) / 365.25);
                    julianM = Math.Floor((julianDate - 14956.1 - Math.Floor(julianY * 365.25)) / 30.6001);
                    julianD = Math.Floor(julianDate - 14956 - Math.Floor(julianY * 365.25) - Math.Floor(julianM * 30.6001));

                    // The value 1 here covers julianM 14 or 15. It moves the year on by one, and
                    // together with the 12 subtracted below it turns 14 and 15 into 1 and 2.
                    if ((Math.Round(julianM, 0) == 14) || (Math.Round(julianM, 0) == 15))
                        julianC = 1;
                    else
                        julianC = 0;

                    julianY = julianY + julianC;
                    julianM = julianM - 1 - julianC * 12;

                    // julianY holds years since 1900, so for example 0 becomes 1900.
                    julianY = julianY + 1900;

                    // The time is shown only when every field is in range. The displayed minute
                    // comes from minutesUTC (bits 11..6 of GroupD) and the hour from hoursUTC.
                    if ((minutesUTC >= 0) && (minutesUTC <= 59) && (hoursUTC >= 0) && (hoursUTC <= 23) && (julianD >= 0) && (julianD <= 31) && (julianM <= 12) && (julianM >= 0) && (julianY >= 1900))
                    {
                            labelDT.Text = julianD.ToString().PadLeft(2, '0') + "/" + julianM.ToString().PadLeft(2, '0') + "/" + julianY.ToString() + " " + hoursUTC.ToString().PadLeft(2, '0') + ":" + minutesUTC.ToString().PadLeft(2, '0') + " UTC";
                            _rdsFlagTime = true;
                    }

                }


            }

            // TA / TP
            if (BLK.Text == "FB")
            {
                // TA is read from bit 4 and TP from bit 10 of GroupB, so GroupB 0x0410 sets both.
                // Each FB group replaces both flags instead of only setting them.
                _rdsFlagTA = isBitSet(_rdsFrame.GroupB, 4);
                _rdsFlagTP = isBitSet(_rdsFrame.GroupB, 10);

            }

            // ECC
            if (BLK.Text == "1A")
            {
                // ECC is taken only from variant 0, where bits 14..12 of GroupC are all clear. It is
                // the low byte of GroupC, below the paging bits 11..8.
                if ((!isBitSet(_rdsFrame.GroupC, 12) && !isBitSet(_rdsFrame.GroupC, 13) && (!isBitSet(_rdsFrame.GroupC, 14))))
                {
                    hexTemp = String.Format("{0:X}", (_rdsFrame.GroupC & 0xFF));
                    // "{0:X}" does not pad, so a two-character result means the value is between
                    // 0x10 and 0xFF. Shorter codes are ignored.
                    if (hexTemp.Length == 2)
                        addEcc(hexTemp);
                }
            }

            // Runs for every accepted frame, so the label shows every flag set by any group since
            // the last resetData.
            updateGUIrdsFlags();
        }

        /// <summary>
        /// Receives every raw frame and is dropped under the same gates as the decoders. When
        /// LogRAW is checked it appends one line to RDSDataLogger.raw in the data directory,
        /// opening and closing the file for each frame.
        /// </summary>
        public void setRDSFrame(RdsFrame _rdsFrame)
        {
            if (!_pluginActive) return;

            if (INHIBIT_RDS_EVENT) return;

            if (logRAWChk.Checked)
            {
                string dataToWrite = "", formattedDate;
                DateTime dateAndTime;
                StreamWriter outfile;
                dateAndTime = System.DateTime.Now;

                outfile = new StreamWriter(dataDir +"RDSDataLogger.raw", true);
                formattedDate = dateAndTime.ToString("yyyy/MM/dd HH:mm");
                // Each line is a timestamp to the minute, then GroupA to GroupD as unpadded
                // uppercase hex. E.g. a GroupB of 0x0408 is written as 408.
                dataToWrite = formattedDate + "," + String.Format("{0:X}", _rdsFrame.GroupA).Trim() + "," + String.Format("{0:X}", _rdsFrame.GroupB).Trim() + "," + String.Format("{0:X}", _rdsFrame.GroupC).Trim() + "," + String.Format("{0:X}", _rdsFrame.GroupD).Trim();

                outfile.WriteLine(dataToWrite);
                outfile.Close();
                }
            }
        

        /// <summary>
        /// Turns each reported PI into the PI label. While no PI is locked, every call tallies the
        /// PI through getMostOccuringPI. Once PS or RT text is present and the received PI is the
        /// current leader, it is locked and shown as "XXXX Locked" until resetData clears
        /// _lockedPI, and no more tallying happens. The PS and RT labels are copied from the host
        /// on every call.
        /// </summary>
        public void setRDSPI(string _rdsPIRef)
        {
            string tempPI;

            if (!_pluginActive) return;

            if (INHIBIT_RDS_EVENT) return;
          

            // With no lock and no PS or RT decoded yet, only the tally result such as "1234 ???
            // [3]" is shown, and nothing can lock.
            if ((_lockedPI.Equals("")) && (_controlInterface.RdsProgramService.Trim().Equals("")) && (_controlInterface.RdsRadioText.Trim().Equals("")))
            {
                labelPI.Text = getMostOccuringPI(_rdsPIRef);
            }
            else
            {
                if (_lockedPI.Equals(""))
                {
                    tempPI = getMostOccuringPI(_rdsPIRef);
                    // Locks only if the leader text contains the PI just received. A PI that is
                    // not the most frequent therefore never gets locked.
                    if (tempPI.Contains(_rdsPIRef))
                    {
                        _lockedPI = _rdsPIRef;
                        labelPI.Text = _lockedPI + " Locked";
                    }
                    else
                        labelPI.Text = tempPI;
                }
                else
                {
                    labelPI.Text = _lockedPI + " Locked";
                }

            }            
            labelPS.Text = this._controlInterface.RdsProgramService.Trim();
            labelRT.Text = this._controlInterface.RdsRadioText.Trim();
        }

        #endregion

        #region Locals
        /// <summary>
        /// Loads the memory bank file into memFreqs: one whole number of Hz per line, with blank
        /// lines skipped. memFreqsMax ends as the count, and a missing file leaves it 0. memFreqPtr
        /// is set to 0 only when at least one entry was read; otherwise it keeps its earlier value.
        /// </summary>
        private void loadMemFrequencies()
        {
            string readLine = "";
            memFreqsMax = 0;

            if (!File.Exists(dataDir + memsFileName)) return;

            var readFile = new StreamReader(dataDir + memsFileName);

            try
            {
                while ((readLine = readFile.ReadLine()) != null)
                {

                    if (!readLine.Trim().Equals(""))
                    {
                        // A non-blank line that is not a whole number makes Convert.ToInt64 throw.
                        // The finally closes the file, and Load's handler reports the error.
                        memFreqs[memFreqsMax] = Convert.ToInt64(readLine);
                        memFreqsMax++;
                        memFreqPtr = 0;

                    }
                }
            }
            finally
            {
                readFile.Close();
            }

        }

        /// <summary>
        /// Loads the locals file written by logLocal into skipFreqs. Unlike the memory bank, every
        /// line is converted, so the file must contain only numbers. skipFreqsMax counts the
        /// entries and is 0 when the file is missing, in which case the status text is left alone.
        /// </summary>
        private void loadSkipFrequencies()
        {
            string readLine = "";
            skipFreqsMax = 0;

            if (!File.Exists(dataDir + localsFileName)) return;

            var readFile = new StreamReader(dataDir + localsFileName);

            try
            {
                while ((readLine = readFile.ReadLine()) != null)
                {
                    skipFreqs[skipFreqsMax] = Convert.ToInt64(readLine);
                    skipFreqsMax++;
                }
            }
            finally
            {
                readFile.Close();
            }

            status.Text = "Loaded " + skipFreqsMax.ToString() + " Local Frequencies";
        }

        /// <summary>
        /// Searches the first skipFreqsMax entries in order for an exact match in Hz. E.g. a
        /// stepped 97,600,000 matches only a stored line reading 97600000.
        /// </summary>
        private bool skipFreq(Int64 freq)
        {
            for (Int32 tempLoop=0;tempLoop < skipFreqsMax;tempLoop++)
            {
                if (skipFreqs[tempLoop] == freq) return true;
            }
            return false;
        }
        #endregion

        #region "Event Handling"
        /// <summary>
        /// Wires the three timers when the control loads, then reads the local and memory files,
        /// fills the bandwidth box from the host and applies the settings boxes, which also sets
        /// the scanner and timeout intervals. An exception is shown in a message box and the
        /// remaining steps are skipped.
        /// </summary>
        private void RDSDataLoggerPanelLoad(object sender, EventArgs e)
        {
            try
            {
                _scannerTimer.AutoReset = true;
                // SynchronizingObject makes Elapsed run on this control's UI thread. The handlers
                // need this because they read and write controls.
                _scannerTimer.SynchronizingObject = this;
                _scannerTimer.Enabled = false;
                _scannerTimer.Elapsed += ScannerTimerEvent;

                _rdsTimeoutTimer.AutoReset = true;
                _rdsTimeoutTimer.SynchronizingObject = this;
                // Only the timeout timer starts enabled; it runs whenever no scan is active.
                _rdsTimeoutTimer.Enabled = true;
                _rdsTimeoutTimer.Elapsed += RDSTimeoutTimerEvent;

                _rdsSDRSharpResetTimer.AutoReset = true;
                _rdsSDRSharpResetTimer.SynchronizingObject = this;
                _rdsSDRSharpResetTimer.Enabled = false;
                _rdsSDRSharpResetTimer.Elapsed += SDRSharpRDSResetTimerEvent;

                // The bandwidth box must be filled before applySettingsToVars converts it, which
                // is why that step comes after it.
                loadSkipFrequencies();
                loadMemFrequencies();
                textBandwidth.Text = this._controlInterface.RFBandwidth.ToString();
                applySettingsToVars();
                calculateMinMaxFreq();
            }
            catch (Exception exception)
            {
                string message = string.Format("Error {0}", exception.Message);

                MessageBox.Show(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Runs every sweep-wait interval during a scan. It forces WFM, logs the station currently
        /// tuned or records it as local during Find Locals, and then tunes the next frequency.
        /// While the scan button reads Start Scan it returns at once, so a tick arriving after
        /// stopScan does nothing.
        /// </summary>
        private void ScannerTimerEvent(object sender, ElapsedEventArgs e)
        {
            if (!_pluginActive) return;

            // The scan button's caption is the scan-state test used by the timer handlers and by
            // sdrEvent.
            if (button2.Text == "Start Scan") return;

            if (!_controlInterface.IsPlaying) return;

            this._controlInterface.DetectorType = DetectorType.WFM;

            // With Log unchecked the scan still steps, but it only shows a status message.
            if (autoLogCheckbox.Checked) logRDSData(false);
            else status.Text = "Auto Log Disabled";

            // During Find Locals, every stop whose PI passes logLocal's checks is written to the
            // locals file.
            if (localScan) logLocal();

            getNextFrequency(false);
        }

        /// <summary>
        /// Fires once, 300 ms after being enabled, because it disables itself first. It nudges the
        /// host frequency, processes pending window messages, clears the labels and tallies, and
        /// only then lets RDS frames through again, so the first frames counted belong to the new
        /// frequency.
        /// </summary>
        private void SDRSharpRDSResetTimerEvent(object sender, ElapsedEventArgs e)
        {
            _rdsSDRSharpResetTimer.Enabled = false;
            clearRDSDataFromSDRSharp();
            Application.DoEvents();
            resetData();
            INHIBIT_RDS_EVENT = false;
        }

        /// <summary>
        /// While no scan runs, fires every auto-reset interval, 120 s by default. It logs the
        /// current station if Log is checked, then blocks RDS input and hands over to the reset
        /// timer, so the tallies restart periodically even when the user stays on one station.
        /// </summary>
        private void RDSTimeoutTimerEvent(object sender, ElapsedEventArgs e)
        {
            if (!_pluginActive) return;

            // During a scan the scanner timer does the logging, so the timeout does nothing.
            if (button2.Text == "Stop Scan") return;

            if (!_controlInterface.IsPlaying) return;

            this._controlInterface.DetectorType = DetectorType.WFM;

            if (autoLogCheckbox.Checked) logRDSData(false);
            else status.Text = "Auto Log Disabled";

            // do not allow any messages coming from RDSDataLogger
            INHIBIT_RDS_EVENT = true;

            // allow SDRSharp event to handle it
            _rdsSDRSharpResetTimer.Enabled = true;
        }

        /// <summary>
        /// Empties every PI slot so the next PI received starts a fresh count.
        /// </summary>
        private void resetMostOccuring()
        {
            for (int tempLoop = 0; tempLoop < maxPIarray; tempLoop++)
            {
                _detectedPI[tempLoop, 0] = null;
                _detectedPI[tempLoop, 1] = null;
            }
        }
        
        /// <summary>
        /// Empties every AF slot and returns the logged AF list to "Waiting"; the AF button
        /// captions are left as they are.
        /// </summary>
        private void resetAFOccuring()
        {
            for (int tempLoop = 0; tempLoop < maxAFarray; tempLoop++)
            {
                _detectedAF[tempLoop, 0] = null;
                _detectedAF[tempLoop, 1] = null;
            }
            _currentAFList = "Waiting";

        }

        /// <summary>
        /// Empties every ECC slot and shows "Waiting" in the ECC label.
        /// </summary>
        private void resetEccOccuring()
        {
            for (int tempLoop = 0; tempLoop < maxEccarray; tempLoop++)
            {
                _detectedEcc[tempLoop, 0] = null;
                _detectedEcc[tempLoop, 1] = null;
            }
            _currentEcc = "Waiting";
            labelECC.Text = _currentEcc;

        }

        /// <summary>
        /// Reacts to the host's PropertyChanged while no scan is active. A change of Frequency or
        /// CenterFrequency blocks RDS input, schedules the reset timer and restarts the timeout
        /// timer, so data from the old station is neither shown nor logged under the new frequency.
        /// Other property names are ignored.
        /// </summary>
        private void sdrEvent(object sender, PropertyChangedEventArgs propArgs)
        {
            if (!_pluginActive) return;

            // During a scan, getNextFrequency performs the same block-and-reset sequence itself.
            if (button2.Text == "Stop Scan") return;

            // Ignores notifications while clearRDSDataFromSDRSharp nudges the frequency. Otherwise
            // that nudge would schedule yet another reset.
            if (DOING_SDRSHARP_CLEARFREQ) return;

            switch (propArgs.PropertyName)
            {
                case "Frequency":
                    INHIBIT_RDS_EVENT = true;
                    _rdsSDRSharpResetTimer.Enabled = true;

                    // Stop followed by Start restarts the interval, so the auto-reset counts from
                    // the last retune.
                    _rdsTimeoutTimer.Stop();
                    _rdsTimeoutTimer.Start();
                    break;
                case "CenterFrequency":
                    INHIBIT_RDS_EVENT = true;
                    _rdsSDRSharpResetTimer.Enabled = true;
                    _rdsTimeoutTimer.Stop();
                    _rdsTimeoutTimer.Start();
                    break;
            }

        }
        /// <summary>
        /// Counts sightings per PI in _detectedPI and returns the leader as "PI ??? [count]". A
        /// known PI's count rises by one; a new PI takes the first free slot with count 1, or is
        /// not recorded when all 100 slots are used. E.g. after 1234 is seen three times and 5678
        /// once, the result is "1234 ??? [3]".
        /// </summary>
        private string getMostOccuringPI(string currentPI)
        {
            int PIcount;
            Boolean piFound = false;

            for (int tempLoop = 0; tempLoop < maxPIarray; tempLoop++)
            {
                if ((_detectedPI[tempLoop, 0] != null) && (_detectedPI[tempLoop, 0].Equals(currentPI)))
                {
                    PIcount = Int32.Parse(_detectedPI[tempLoop, 1]);
                    // Counts stop rising at 1000.
                    if (PIcount < 1000)
                    {
                        _detectedPI[tempLoop, 1] = (PIcount + 1).ToString();
                    }
                    piFound = true;
                    // Setting the loop variable to the bound ends the loop after the first match.
                    // Every tally loop here uses the same idiom.
                    tempLoop = maxPIarray;
                }
            }

            // A PI not yet in the table takes the first free slot with count 1.
            if (!piFound)
            {
                for (int tempLoop = 0; tempLoop < maxPIarray; tempLoop++)
                {
                    if ((_detectedPI[tempLoop, 0] == null))
                    {
                        _detectedPI[tempLoop, 0] = currentPI;
                        _detectedPI[tempLoop, 1] = "1";
                        tempLoop = maxPIarray;
                        piFound = true;
                    }
                }
            }

            // decay (if any are less then 1 then reset)
            int highestPointer = 0;
            int highestCount = 0;
            // Clears any slot whose count is below 1 and finds the highest count. The strict >
            // keeps the lowest slot when counts tie.
            for (int tempLoop = 0; tempLoop < maxPIarray; tempLoop++)
            {
                if ((_detectedPI[tempLoop, 0] != null))
                {
                    PIcount = Int32.Parse(_detectedPI[tempLoop, 1]);
                    if (PIcount < 1)
                    {
                        _detectedPI[tempLoop, 0] = null;
                        _detectedPI[tempLoop, 1] = null;
                    }
                    else
                    {
                        _detectedPI[tempLoop, 1] = PIcount.ToString();
                    }

                }
                if ((_detectedPI[tempLoop, 0] != null) && (Int32.Parse(_detectedPI[tempLoop, 1]) > highestCount))
                {
                    highestCount = Int32.Parse(_detectedPI[tempLoop, 1]);
                    highestPointer = tempLoop;
                }


            }

            PIcount = Int32.Parse(_detectedPI[highestPointer, 1]);
            if (PIcount > 0)
            {
                // logRDSData relies on this shape: characters 0 to 3 are the PI, and the text from
                // index 5 on is "??? [n]". The "[1]" suffix marks a PI seen only once.
                return _detectedPI[highestPointer, 0] + " ??? [" + _detectedPI[highestPointer, 1] + "]";
            }
            else
            {
                return "Waiting";
            }

        }

        /// <summary>
        /// Reorders the AF rows by count with an exchange sort. It compares every occupied pair (i,
        /// j) and swaps them when row i has the lower count. Both loops stop at the first empty
        /// slot, so only the leading run of filled rows takes part. Afterwards it stamps the status
        /// label with the time.
        /// </summary>
        private void sortAF()
        {
            int tempAFCount;
            int tempAFCount2;
            string tempAFfreq;
            for (int tempLoop = 0; tempLoop < maxAFarray; tempLoop++)
            {
                if ((_detectedAF[tempLoop, 0] != null))
                {
                    for (int tempLoop2 = 0; tempLoop2 < maxAFarray; tempLoop2++)
                    {
                        if ((_detectedAF[tempLoop2, 0] != null))
                        {
                            // Counts are stored as text, so each comparison parses both rows.
                            tempAFCount = Int32.Parse(_detectedAF[tempLoop, 1]);
                            tempAFCount2 = Int32.Parse(_detectedAF[tempLoop2, 1]);
                            if (tempAFCount < tempAFCount2)
                            {
   
                                tempAFfreq = _detectedAF[tempLoop2, 0];
                                tempAFCount2 = Int32.Parse(_detectedAF[tempLoop2, 1]);
                                _detectedAF[tempLoop2, 0] = _detectedAF[tempLoop, 0];
                                _detectedAF[tempLoop2, 1] = _detectedAF[tempLoop, 1];
                                _detectedAF[tempLoop, 0] = tempAFfreq;
                                _detectedAF[tempLoop, 1] = tempAFCount2.ToString();

                            }                            
                        }

                        else
                            tempLoop2 = maxAFarray;

                    }
                }
                else
                    tempLoop = maxAFarray;
            }

            status.Text = "Sort @" + DateTime.Now.ToString("yyyy/MM/dd HH:mm");

        }

        /// <summary>
        /// Tallies one AF value in _detectedAF; a new value takes the first free slot, and is
        /// ignored when all 25 are used. _currentAFList is then rebuilt, in slot order, from every
        /// AF seen more than four times. While lockButt is visible, the first eight such AFs are
        /// also written onto the AF buttons. The return value is the list or "Waiting".
        /// </summary>
        private string getOccuringAF(string currentAF)
        {
            int AFcount;
            Boolean afFound = false;
            Boolean foundAF = false;
            int afCount = 1;
            // The list is rebuilt from scratch on each call. Each entry ends in " / ", e.g. "88.5
            // / 89.6 / ", and the whole text becomes one CSV field.
            _currentAFList = "";
            

            

            for (int tempLoop = 0; tempLoop < maxAFarray; tempLoop++)
            {
                if ((_detectedAF[tempLoop, 0] != null) && (_detectedAF[tempLoop, 0].Equals(currentAF)))
                {
                    AFcount = Int32.Parse(_detectedAF[tempLoop, 1]);
                    // AF counts stop rising at 9000.
                    if (AFcount < 9000)
                    {
                        _detectedAF[tempLoop, 1] = (AFcount + 1).ToString();
                    }
                    afFound = true;
                    tempLoop = maxAFarray;
                }
            }

            if (!afFound)
            {
                for (int tempLoop = 0; tempLoop < maxAFarray; tempLoop++)
                {
                    if ((_detectedAF[tempLoop, 0] == null))
                    {
                        _detectedAF[tempLoop, 0] = currentAF;
                        _detectedAF[tempLoop, 1] = "1";
                        tempLoop = maxAFarray;
                        afFound = true;
                    }
                }
            }

        // clear af buttons
        if (lockButt.Visible)
        {
            // Captions are reset first, so buttons beyond the current list show "AF", which
            // afButtonPress ignores.
            afBut1.Text = "AF";
            afBut2.Text = "AF";
            afBut3.Text = "AF";
            afBut4.Text = "AF";
            afButt5.Text = "AF";
            afButt6.Text = "AF";
            afButt7.Text = "AF";
            afButt8.Text = "AF";
        }

            // decay (if any are less then 1 then reset)
            for (int tempLoop = 0; tempLoop < maxAFarray; tempLoop++)
            {
                if ((_detectedAF[tempLoop, 0] != null))
                {
                    AFcount = Int32.Parse(_detectedAF[tempLoop, 1]);
                    if (AFcount < 1)
                    {
                        _detectedAF[tempLoop, 0] = null;
                        _detectedAF[tempLoop, 1] = null;
                    }
                    else
                    {
                            // An AF needs at least five sightings to appear, which keeps codes
                            // seen only a few times out of the list and the log.
                            if (AFcount > 4)
                            {
                                _currentAFList += _detectedAF[tempLoop, 0] + " / ";

                                if (lockButt.Visible)
                                {
                                    // afCount is the 1-based position among the listed AFs. From
                                    // the ninth on, no button changes but the AF still goes into
                                    // the list.
                                    if (afCount == 1)
                                        afBut1.Text = _detectedAF[tempLoop, 0];
                                    else
                                        if (afCount == 2)
                                        afBut2.Text = _detectedAF[tempLoop, 0];
                                    else
                                        if (afCount == 3)
                                        afBut3.Text = _detectedAF[tempLoop, 0];
                                    else
                                        if (afCount == 4)
                                        afBut4.Text = _detectedAF[tempLoop, 0];
                                    else
                                        if (afCount == 5)
                                        afButt5.Text = _detectedAF[tempLoop, 0];
                                    else
                                        if (afCount == 6)
                                        afButt6.Text = _detectedAF[tempLoop, 0];
                                    else
                                        if (afCount == 7)
                                        afButt7.Text = _detectedAF[tempLoop, 0];
                                    else
                                        if (afCount == 8)
                                        afButt8.Text = _detectedAF[tempLoop, 0];

                                }

                                foundAF = true;
                                afCount++;


                            }
                    }

                }
  
            }


            // With no AF above four sightings, both the list and the return value fall back to
            // "Waiting".
            if (foundAF)
            {

                return _currentAFList;
            }
            else
            {
                _currentAFList = "Waiting";

                return "Waiting";
            }

        }

        /// <summary>
        /// Tallies one ECC hex string in _detectedEcc; counts stop at 9000, and a new value takes
        /// the first free of 30 slots. Any entry seen more than twice qualifies as the current ECC.
        /// When several qualify, the one in the highest slot wins, because later matches overwrite
        /// _currentEcc. labelECC is updated with the result or "Waiting".
        /// </summary>
        private string getOccuringEcc(string currentEccFind)
        {
            int ECCcount;
            Boolean eccFound = false;
            Boolean foundEcc = false;
            _currentEcc = "";




            for (int tempLoop = 0; tempLoop < maxEccarray; tempLoop++)
            {
                if ((_detectedEcc[tempLoop, 0] != null) && (_detectedEcc[tempLoop, 0].Equals(currentEccFind)))
                {
                    ECCcount = Int32.Parse(_detectedEcc[tempLoop, 1]);
                    if (ECCcount < 9000)
                    {
                        _detectedEcc[tempLoop, 1] = (ECCcount + 1).ToString();
                    }
                    eccFound = true;
                    tempLoop = maxEccarray;
                }
            }

            if (!eccFound)
            {
                for (int tempLoop = 0; tempLoop < maxEccarray; tempLoop++)
                {
                    if ((_detectedEcc[tempLoop, 0] == null))
                    {
                        _detectedEcc[tempLoop, 0] = currentEccFind;
                        _detectedEcc[tempLoop, 1] = "1";
                        tempLoop = maxEccarray;
                        eccFound = true;
                    }
                }
            }


            // decay (if any are less then 1 then reset)
            for (int tempLoop = 0; tempLoop < maxEccarray; tempLoop++)
            {
                if ((_detectedEcc[tempLoop, 0] != null))
                {
                    ECCcount = Int32.Parse(_detectedEcc[tempLoop, 1]);
                    if (ECCcount < 1)
                    {
                        _detectedEcc[tempLoop, 0] = null;
                        _detectedEcc[tempLoop, 1] = null;
                    }
                    else
                    {
                        // E.g. an ECC is first shown at its third sighting; counts of 1 and 2
                        // leave "Waiting".
                        if (ECCcount > 2)
                        {
                            _currentEcc = _detectedEcc[tempLoop, 0];
                            foundEcc = true;
                        }
                    }

                }

            }


            if (foundEcc)
            {

                labelECC.Text = _currentEcc;
                return _currentEcc;
            }
            else
            {
                _currentEcc = "Waiting";

                labelECC.Text = _currentEcc;
                return "Waiting";
            }

        }

        /// <summary>
        /// Returns every RDS label, the PI lock, the four flags and all three tallies to their
        /// starting state. The reset timer and the Reset RDS Data button both call it, so a new
        /// station starts with empty counts.
        /// </summary>
        private void resetData()
        {
            labelPI.Text = "Waiting";
            labelPS.Text = "Waiting";
            labelRT.Text = "Waiting";
            labelDT.Text = "Waiting";
            BLK.Text = "Wait";
            _lockedPI = "";

            _rdsFlagAF = false;
            _rdsFlagTA = false;
            _rdsFlagTP = false;
            _rdsFlagTime = false;
            labelFlags.Text = "";

            resetMostOccuring();
            resetAFOccuring();
            resetEccOccuring();
        }
        #endregion

        #region Data Logging    
        
        /// <summary>
        /// Feeds one ECC to the tally. The return value is unused, because getOccuringEcc sets
        /// labelECC and _currentEcc itself.
        /// </summary>
        private void addEcc(string ecc)
        {
            getOccuringEcc(ecc);
        }

        /// <summary>
        /// Feeds one AF to the tally, which updates _currentAFList and the AF buttons as side
        /// effects.
        /// </summary>
        private void addAlternateFrequency(string freq)
        {
            getOccuringAF(freq);
        }

        /// <summary>
        /// Appends one CSV line for the station on the current frequency to a file named by today's
        /// date. With logNow false, as on the timer paths, it skips a PI label that still reads
        /// "Waiting", has only one sighting, or names the same PI on the same frequency as the last
        /// line written. Log Data Now passes true and writes unconditionally.
        /// </summary>
        private void logRDSData(bool logNow)
        {
            string dataToWrite = "", formattedDate;
            DateTime dateAndTime;
            StreamWriter outfile;


            if (!logNow)
            {
                // "Waiting" means no PI has been tallied since the last reset.
                if (labelPI.Text.Equals("Waiting")) return;
                // "[1]" marks a single sighting. "[10]" does not match, because the bracket must
                // follow the digit.
                if (labelPI.Text.Contains("[1]")) return;
                // Contains is used because the label reads either "1234 ??? [n]" or "1234 Locked",
                // and both match a lastLoggedPI of "1234".
                if ((labelPI.Text.Contains(lastLoggedPI)) && (_controlInterface.Frequency == lastLoggedFrequency)) return;
            }

            dataToWrite = "";

            dateAndTime = System.DateTime.Now;

            // Writes one file per local calendar day, named RDSDataLogger-YYYY-MM-DD.csv. It is
            // opened in append mode and closed after each line.
            outfile = new StreamWriter(dataDir + "RDSDataLogger-" + dateAndTime.ToString("yyyy-MM-dd") + ".csv", true);
            formattedDate = dateAndTime.ToString("yyyy/MM/dd HH:mm");

            // The columns are: timestamp to the minute, frequency in Hz, the PI (first four label
            // characters), the rest of the label from index 5, PS and RT, the AF list and the ECC.
            // PS and RT have commas replaced by spaces so the column count stays fixed. E.g. "1234
            // Locked" splits into "1234" and "Locked".
            dataToWrite = formattedDate + "," + _controlInterface.Frequency.ToString() + "," + labelPI.Text.Substring(0, 4) + "," + labelPI.Text.Substring(5, labelPI.Text.Length - 5) + "," + labelPS.Text.Replace(",", " ") + "," + labelRT.Text.Replace(",", " ") + "," + _currentAFList + "," + _currentEcc;

            outfile.WriteLine(dataToWrite);

            outfile.Close();

            // Recorded after writing, so the next automatic call can suppress a repeat of the same
            // PI and frequency.
            lastLoggedPI = labelPI.Text.Substring(0, 4);
            lastLoggedFrequency = _controlInterface.Frequency;

            status.Text = "Logged " + lastLoggedPI + " at " + dateAndTime.ToString();

        }


        /// <summary>
        /// During Find Locals, appends the current frequency in Hz as one line of the locals file
        /// whenever the PI label is neither "Waiting" nor a single sighting. loadSkipFrequencies
        /// later reads that file back so that Skip Locals can step over these frequencies.
        /// </summary>
        private void logLocal()
        {
            string dataToWrite = "";
            DateTime dateAndTime;
            StreamWriter outfile;

            if (labelPI.Text.Equals("Waiting")) return;
            if (labelPI.Text.Contains("[1]")) return;

            dataToWrite = "";

            dateAndTime = System.DateTime.Now;

            // The file is opened in append mode. The Find Locals button deletes it first, so one
            // pass builds the whole list.
            outfile = new StreamWriter(dataDir + localsFileName, true);

            dataToWrite = _controlInterface.Frequency.ToString();

            outfile.WriteLine(dataToWrite);

            outfile.Close();

            status.Text = "Logged Local at " + dateAndTime.ToString();

        }

        #endregion

        #region Local Scan

        /// <summary>
        /// Ends Find Locals. It stops the scan, re-enables the Find Locals button and reloads the
        /// locals file just written, so Skip Locals uses the new list immediately.
        /// </summary>
        void stopLocalScan()
        {
            stopScan();
            button4.Enabled = true;

            // Reloaded after the pass so that skipFreqs matches the file just written.
            loadSkipFrequencies();
            localScan = false;
        }

        /// <summary>
        /// Moves _scanFrequency one channel up or down inside _scanFrom.._scanTo and returns it, or
        /// returns -1 when the scan was stopped. The step is 200, 100 or 50 kHz, depending on the
        /// checked radio button. Going below _scanFrom wraps to _scanTo, and going past _scanTo
        /// wraps to _scanFrom, except during Find Locals, where reaching the top ends the pass.
        /// With Skip Locals checked outside Find Locals, stored local frequencies are stepped over.
        /// </summary>
        Int64 getSteppedFrequency(bool decrement)
        {
            Boolean scanFrequencyInRange = false;
            int skipper = 0;

            // Snaps the start to the grid first. E.g. with 100 kHz spacing, 97,649,000 becomes
            // 97,600,000, and one step up then gives 97,700,000.
            _scanFrequency=getRoundedFrequency(_scanFrequency);

            while (!scanFrequencyInRange)
            {
                skipper++;

                if (decrement)
                {
                    // Only the checked spacing is applied.
                    if (radioButton3.Checked) _scanFrequency = _scanFrequency - 200000L;
                    if (radioButton2.Checked) _scanFrequency = _scanFrequency - 100000L;
                    if (radioButton1.Checked) _scanFrequency = _scanFrequency - 50000L;

                    // Below the range the step wraps to the top. E.g. 87,400,000 with a from value
                    // of 87,500,000 becomes 108,000,000.
                    if (_scanFrequency < _scanFrom)
                    {
                        _scanFrequency = _scanTo;
                    }
                    // A value still above _scanTo after a downward step, e.g. when the start lay
                    // outside the range, is pulled back to _scanTo.
                    if (_scanFrequency > _scanTo)
                    {
                        _scanFrequency = _scanTo;
                    }
                }
                else
                {

                    if (radioButton3.Checked) _scanFrequency = _scanFrequency + 200000L;
                    if (radioButton2.Checked) _scanFrequency = _scanFrequency + 100000L;
                    if (radioButton1.Checked) _scanFrequency = _scanFrequency + 50000L;

                    if (_scanFrequency > _scanTo)
                    {
                        _scanFrequency = _scanFrom;
                        // Find Locals covers the range once. Wrapping past the top ends the pass
                        // and returns -1, so getNextFrequency does not retune.
                        if (localScan)
                        {
                            scanFrequencyInRange = true;
                            stopLocalScan();
                            return -1L;
                        }

                    }
                }

              

                // Skipping is off during Find Locals, so every grid frequency is visited there.
                if (!localScan && skipLocalBox1.Checked)
                    scanFrequencyInRange = !skipFreq(_scanFrequency);
                else
                    scanFrequencyInRange = true;
    

                // After 413 tries the scan stops and -1 is returned, so a range made entirely of
                // local frequencies ends the loop. 412 is also the capacity of skipFreqs.
                if (skipper > 412)
                {
                    stopScan();
                    return -1L;
                }

            
        }

            return _scanFrequency;
        }

        /// <summary>
        /// Advances memFreqPtr around the loaded bank and returns that entry as the new
        /// _scanFrequency, or -1 when no bank is loaded. E.g. with 3 entries, stepping up from
        /// index 2 gives 3, which wraps to 0; stepping down from 0 gives -1, which wraps to 2.
        /// </summary>
        Int64 getNextMemFrequency(bool decrement)
        {
            if (memFreqPtr == -1) return -1L;

            if (decrement)
                memFreqPtr--;
            else
                memFreqPtr++;

            if (memFreqPtr < 0)
                memFreqPtr = memFreqsMax-1;

            if (memFreqPtr == memFreqsMax)
                memFreqPtr = 0;

            _scanFrequency = memFreqs[memFreqPtr];

            return _scanFrequency;
        }

        /// <summary>
        /// Performs one scan or manual step. It takes the next frequency from the memory bank when
        /// Mem Scan is checked outside Find Locals, and from the stepped grid otherwise. The order
        /// matters: RDS input is blocked first, the stop being left is logged, the filter bandwidth
        /// is applied, and the visible block is shifted if the target falls outside it. Only then
        /// is the frequency set, and the reset timer re-enables RDS after clearing. A -1 from
        /// either source returns without retuning.
        /// </summary>
        void getNextFrequency(bool decrement)
        {
            if (!_controlInterface.IsPlaying)
            {
                return;
            }

            this._controlInterface.DetectorType = DetectorType.WFM;

            // Mem Scan is ignored during Find Locals, which always walks the grid.
            if (memScanBox.Checked && (!localScan))
            {

                if (getNextMemFrequency(decrement) == -1L) return;
            }
            else
            {

                if (getSteppedFrequency(decrement) == -1L) return;
            }

            // stop processing RDS events while SDRSharp processes the frequency change
            INHIBIT_RDS_EVENT = true;

            // _fromTime and _fromTimeFreq still describe the stop being left, so this line records
            // how long that frequency was held.
            if (logEveryFrequency.Checked) logCurrentSDRSharpFrequency();

            // The filter bandwidth from the settings is re-applied on every step.
            _controlInterface.FilterBandwidth = _filterBW;

            calculateMinMaxFreq();

            // minFreq and maxFreq are the visible edges. E.g. with a window of
            // 97,000,000..99,000,000 and a 140,000 Hz filter, a target of 98,900,000 gives
            // 99,040,000 > 99,000,000, so the block moves up first.
            if (_scanFrequency - _controlInterface.FilterBandwidth < minFreq)
            {
                blockDown();
            }
            if (_scanFrequency + _controlInterface.FilterBandwidth > maxFreq)
            {
                blockUp();
            }


            _controlInterface.SetFrequency(_scanFrequency, false);

            // Starts the dwell on the new frequency; the next logCurrentSDRSharpFrequency call
            // writes it out.
            _fromTime = System.DateTime.Now;
            _fromTimeFreq = _scanFrequency;

            // allow SDRSharp to process the frequency change fully and send a reset

            _rdsSDRSharpResetTimer.Enabled = true;
        }

        void button1_Click(object sender, EventArgs e)
        {
            logRDSData(true);
        }

        /// <summary>
        /// Starts a band scan, or a Find Locals pass when localScanRef is true. The scanner timer
        /// runs and the timeout timer pauses, the button becomes Stop Scan, and the radio is
        /// started if needed. The first step happens on the first scanner tick, one sweep wait
        /// later.
        /// </summary>
        void startScan(Boolean localScanRef)
        {
            _scannerTimer.Enabled = true;
            // The timeout timer pauses for the scan; stopScan re-enables it.
            _rdsTimeoutTimer.Enabled = false;
            _fromTime = System.DateTime.Now;
            _fromTimeFreq = 0L;
            localScan = localScanRef;
            button2.Text = "Stop Scan";

            if (!_controlInterface.IsPlaying)
            {
                this._controlInterface.StartRadio();
            }

            this._controlInterface.DetectorType = DetectorType.WFM;

            // Through initRadio this tunes to _scanFrom and sets _scanFrequency there, so the
            // first tick steps to the channel after _scanFrom.
            calculateAndSetStartScanCenter();

            // clear the RDS data of the station heard before the scan, as getNextFrequency does
            _rdsSDRSharpResetTimer.Enabled = true;
        }

        /// <summary>
        /// When Log Every Freq Change is checked, appends one line for each frequency left during a
        /// scan. The line holds the dwell start and end, both to the second, and the frequency in
        /// Hz. initRadio sets the dwell frequency to _scanFrom at scan start.
        /// </summary>
        void logCurrentSDRSharpFrequency()
        {
            string dataToWrite = "";
            DateTime dateAndTime;
            StreamWriter outfile;

            dateAndTime = System.DateTime.Now;

            outfile = new StreamWriter(dataDir + "RDSDataLoggerFrequencyLog-" + dateAndTime.ToString("yyyy-MM-dd") + ".csv", true);


            dataToWrite = _fromTime.ToString("yyyy/MM/dd HH:mm:ss") + "," + dateAndTime.ToString("yyyy/MM/dd HH:mm:ss") + "," + _fromTimeFreq.ToString();

            outfile.WriteLine(dataToWrite);

            outfile.Close();

        }

        /// <summary>
        /// Reverses the timer states set by startScan and clears localScan; it does not retune.
        /// </summary>
        void stopScan()
        {
            _scannerTimer.Enabled = false;
            _rdsTimeoutTimer.Enabled = true;

            button2.Text = "Start Scan";
            localScan = false;
        }

        /// <summary>
        /// Start/Stop Scan button. A running Find Locals pass is ended first, which also sets the
        /// caption to Start Scan, so pressing the button during Find Locals starts a normal scan.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (!(this._controlInterface.SourceIsTunable || this._controlInterface.SourceIsWaveFile))
            {
            }

            if (localScan) {
                stopLocalScan();
            }

            if (button2.Text == "Start Scan")
            {
                startScan(false);
            }
            else
            {
                stopScan();
            }

        }

        /// <summary>
        /// Clears only the panel's own state, without the host nudge that button3_Click_1 adds.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            resetData();
        }

        /// <summary>
        /// Reset RDS Data button. It nudges the host frequency, then clears the panel's labels and
        /// tallies.
        /// </summary>
        private void button3_Click_1(object sender, EventArgs e)
        {
            clearRDSDataFromSDRSharp();
            resetData();
        }

        /// <summary>
        /// Tunes 1 Hz down and back up, so the host sees two frequency changes but ends on the same
        /// frequency. The flag around the calls makes sdrEvent ignore any notification raised while
        /// it is set.
        /// </summary>
        private void clearRDSDataFromSDRSharp()
        {
            DOING_SDRSHARP_CLEARFREQ = true;
            this._controlInterface.SetFrequency(this._controlInterface.Frequency - 1L, false);
            this._controlInterface.SetFrequency(this._controlInterface.Frequency + 1L, false);
            DOING_SDRSHARP_CLEARFREQ = false;
        }

        /// <summary>
        /// Starts Find Locals from _scanFrom after deleting the old locals file, so the new file
        /// holds only this pass. The button stays disabled until stopLocalScan re-enables it.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            if (!(this._controlInterface.SourceIsTunable))
            {
            }

            stopScan();

            _scanFrequency = _scanFrom;

            if (System.IO.File.Exists(dataDir + localsFileName)) System.IO.File.Delete(dataDir + localsFileName);


            startScan(true);
            status.Text = "Finding Local Stations";

            button4.Enabled = false;

        }


         /// <summary>
         /// Moves the host's center up by one RF bandwidth. If the new window starts above _scanTo,
         /// it recenters half a bandwidth above _scanFrom and tunes to _scanFrom, which wraps the
         /// scan back to the start of the range.
         /// </summary>
         void blockUp()
        {
            if (!(this._controlInterface.SourceIsTunable ))
            {
            }

            // E.g. center 108,000,000 and bandwidth 2,000,000 give 110,000,000.
            this._controlInterface.SetFrequency(this._controlInterface.CenterFrequency + this._controlInterface.RFBandwidth, true);

            calculateMinMaxFreq();
           
            // With a 2,000,000 display bandwidth that window starts at 109,000,000, above a
            // _scanTo of 108,000,000. The center therefore goes to 88,500,000 and the tuned
            // frequency to 87,500,000.
            if (minFreq > _scanTo)
            {
                // This changes the center frequency by processing each scan
                this._controlInterface.SetFrequency(_scanFrom + (this._controlInterface.RFBandwidth / 2), true);
                this._controlInterface.SetFrequency(_scanFrom, false);
                calculateMinMaxFreq();
            }         


        }

        
   

        /// <summary>
        /// Moves the center down by one RF bandwidth. When the whole window then lies below
        /// _scanFrom, only the tuned frequency is set, to _scanTo; the center is not changed.
        /// </summary>
        void blockDown()
        {
            if (!(this._controlInterface.SourceIsTunable))
            {
            }

            this._controlInterface.SetFrequency(this._controlInterface.CenterFrequency - this._controlInterface.RFBandwidth, true);

            calculateMinMaxFreq();
            if (maxFreq < _scanFrom)
            {
                this._controlInterface.SetFrequency(_scanTo, false);
                calculateMinMaxFreq();
            }
        }

        /// <summary>
        /// Block Up logic. When twice the filter width exceeds the panel's RF bandwidth (e.g. 2 ×
        /// 140,000 &gt; 250,000), a block holds barely one channel, so it steps one channel through
        /// getNextFrequency. Otherwise it tunes up by the display bandwidth, and past _scanTo it
        /// wraps to _scanFrom the same way blockUp does.
        /// </summary>
        void blockUpButt()
        {
            if (!(this._controlInterface.SourceIsTunable || this._controlInterface.SourceIsWaveFile))
            {
            }

            if (_filterBW * 2 > _rfbandwidth)
            {
                if (_scanFrequency == 1L) initRadio();
                getNextFrequency(false);
            }
            else
            {

                // In this branch the tuned frequency moves by RFDisplayBandwidth, whereas blockUp
                // moves the center by RFBandwidth.
                this._controlInterface.SetFrequency(this._controlInterface.Frequency + this._controlInterface.RFDisplayBandwidth, false);

                calculateMinMaxFreq();
                if (minFreq > _scanTo)
                {
                    // This changes the center frequency by processing each scan
                    this._controlInterface.SetFrequency(_scanFrom + (this._controlInterface.RFBandwidth / 2), true);
                    this._controlInterface.SetFrequency(_scanFrom, false);
                    calculateMinMaxFreq();
                }
            }

        }

        /// <summary>
        /// Mirror of blockUpButt going down. Below _scanFrom it only retunes to _scanTo, as
        /// blockDown does.
        /// </summary>
        void blockDownButt()
        {
            if (!(this._controlInterface.SourceIsTunable || this._controlInterface.SourceIsWaveFile))
            {
            }

           

            if (_filterBW * 2 > _rfbandwidth) {
                if (_scanFrequency == 1L) initRadio();
                getNextFrequency(true);
                }
            else 
            {
                this._controlInterface.SetFrequency(this._controlInterface.Frequency - this._controlInterface.RFDisplayBandwidth, false);

                calculateMinMaxFreq();
            
                if (maxFreq < _scanFrom)
                {
                    this._controlInterface.SetFrequency(_scanTo, false);
                    calculateMinMaxFreq();
                }
            }

        }

        /// <summary>
        /// Snaps a frequency to the 100 kHz grid with Math.Round, which by default rounds exact
        /// halves to the even neighbour. E.g. 97,649,000 gives 97,600,000, 97,650,000 gives
        /// 97,600,000, and 97,750,000 gives 97,800,000. With 50 kHz spacing, a frequency exactly 50
        /// kHz off the grid, such as 97,650,000, is returned unchanged.
        /// </summary>
        Int64 getRoundedFrequency(Int64 freq)
        {
            double tempFreq = Convert.ToDouble(freq);
            double checkFraction;
            Int64 returnVal = -1L;

            if (!radioButton1.Checked) {
                tempFreq = tempFreq / 100000;
                returnVal = Convert.ToInt64(Math.Round(tempFreq) * 100000);
                
                 } 
            else {

                tempFreq = tempFreq / 100000;
                checkFraction = tempFreq - Math.Truncate(tempFreq);

               
                // The exact comparison holds because a whole number of Hz ending in 50,000,
                // divided by 100,000, gives an exactly representable .5.
                if (checkFraction == 0.5)
                {
                    return freq;
                }
                returnVal = Convert.ToInt64(Math.Round(tempFreq) * 100000);
                
            }

            return returnVal;

        }

        private void button5_Click(object sender, EventArgs e)
        {
            if (!(this._controlInterface.SourceIsTunable || this._controlInterface.SourceIsWaveFile))
            {
            }


            blockDownButt();
            // After the block move, the stepping position is resynced to the host's tuned
            // frequency, so the next step starts from there.
            _scanFrequency = _controlInterface.Frequency;
            calculateMinMaxFreq();
        }

        private void button6_Click(object sender, EventArgs e)
        {
            if (!(this._controlInterface.SourceIsTunable || this._controlInterface.SourceIsWaveFile))
            {
            }

            blockUpButt();
            _scanFrequency = _controlInterface.Frequency;
            calculateMinMaxFreq();
        }

        /// <summary>
        /// Prepares a scan start. It reads the panel's RF bandwidth, resets _scanFrequency and the
        /// dwell record to _scanFrom, and tunes. If the bandwidth exceeds 20,500,000 Hz, which
        /// equals the default span of 108,000,000 − 87,500,000, it calls SetFrequency(..., true)
        /// with 97,750,000, the midpoint of that span, and then tunes to _scanFrom. Otherwise it
        /// uses half a bandwidth above _scanFrom.
        /// </summary>
        void initRadio()
        {

            _rfbandwidth = Convert.ToInt64(this.textBandwidth.Text);

            // default
            if (_rfbandwidth == 0L)
            {
                // A panel bandwidth of 0 is replaced by the host's RF bandwidth and written back
                // to the box.
                _rfbandwidth = this._controlInterface.RFBandwidth;
                textBandwidth.Text = _rfbandwidth.ToString();
            }
            // The scan position, dwell start and dwell frequency all restart at _scanFrom.
            _scanFrequency = _scanFrom;            

            _fromTime = System.DateTime.Now;
            _fromTimeFreq = _scanFrom;
            this._controlInterface.DetectorType = DetectorType.WFM;
            calculateMinMaxFreq();


            // A first tune half a filter width above the current window's low edge, before the
            // range-specific tuning below.
            this._controlInterface.SetFrequency(minFreq + (_controlInterface.FilterBandwidth / 2), false);
            if (_rfbandwidth > 20500000L) {


                if (this._controlInterface.SourceIsTunable) this._controlInterface.SetFrequency(97750000L, true);
           
                this._controlInterface.SetFrequency(97750000L, false);
                this._controlInterface.SetFrequency(_scanFrom, false);
            }
            else
            {
                if (this._controlInterface.SourceIsTunable) this._controlInterface.SetFrequency(_scanFrom + _rfbandwidth / 2, true);
    
                this._controlInterface.SetFrequency(_scanFrom, false);
            }

            calculateMinMaxFreq();
        }

        /// <summary>
        /// Scan-start hook; the tuning itself happens in initRadio.
        /// </summary>
        private void calculateAndSetStartScanCenter()
        {

            if (!(this._controlInterface.SourceIsTunable || this._controlInterface.SourceIsWaveFile))
            {
            }


            initRadio();


        }

        /// <summary>
        /// Caches the visible window as center ± half the display bandwidth. E.g. 98,000,000 with
        /// 2,000,000 gives 97,000,000..99,000,000. Callers refresh it after each block move,
        /// because those moves change the center.
        /// </summary>
        private void calculateMinMaxFreq()
        {
           
            minFreq = this._controlInterface.CenterFrequency - (this._controlInterface.RFDisplayBandwidth / 2);

            maxFreq = this._controlInterface.CenterFrequency + (this._controlInterface.RFDisplayBandwidth / 2);

        }

        /// <summary>
        /// Stops a running scan, then applies the boxes, which also resets both timer intervals.
        /// </summary>
        private void applySettings_Click(object sender, EventArgs e)
        {
            stopScan();
            applySettingsToVars();
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void autoLogCheckbox_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void texFilterBW_TextChanged(object sender, EventArgs e)
        {

        }

        private void button7_Click(object sender, EventArgs e)
        {
            applyDefaults();
        }
        
   

        /// <summary>
        /// Mem Scan and Skip Locals exclude each other; checking one unchecks the other.
        /// </summary>
        private void memScanBox_CheckedChanged(object sender, EventArgs e)
        {
            if (memScanBox.Checked)
                skipLocalBox1.Checked = false;
        }

       

        private void skipLocalBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (skipLocalBox1.Checked)
                memScanBox.Checked = false;
        }

        private void button8_Click(object sender, EventArgs e)
        {
            if (!(this._controlInterface.SourceIsTunable || this._controlInterface.SourceIsWaveFile))
            {
            }

            // Single manual step for the > button. It uses the same path as a scan tick, including
            // the RDS block and reset.
            if (_scanFrequency == 1L) initRadio();
            getNextFrequency(false);
        }

        private void minus_Click(object sender, EventArgs e)
        {
            if (!(this._controlInterface.SourceIsTunable || this._controlInterface.SourceIsWaveFile))
            {
            }

            if (_scanFrequency == 1L) initRadio();
            getNextFrequency(true);
        }

        /// <summary>
        /// Jumps both the host and the stepping position to _scanFrom. Outside a scan, sdrEvent
        /// then schedules the RDS reset.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)
        {
            _scanFrequency = _scanFrom;
            _controlInterface.SetFrequency(_scanFrequency, false);
        }

        /// <summary>
        /// Jumps both the host and the stepping position to _scanTo.
        /// </summary>
        private void button10_Click(object sender, EventArgs e)
        {
            _scanFrequency = _scanTo;
            _controlInterface.SetFrequency(_scanFrequency, false);
        }

        /// <summary>
        /// Applies the filter bandwidth saved by the last Apply Settings, not the text in the box.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)
        {
            _controlInterface.FilterBandwidth = _filterBW;
        }

        /// <summary>
        /// Tunes to an AF button's caption, read as MHz in the current culture and scaled to Hz,
        /// e.g. "88.5" becomes 88,500,000. A caption of "AF" means the button holds no AF yet, so
        /// it is ignored.
        /// </summary>
        private void afButtonPress(String freq)
        {
            double tempFreq;
            if (freq.Equals("AF")) return;

            tempFreq = Convert.ToDouble(freq);

            tempFreq = tempFreq * 1000000;
            _controlInterface.SetFrequency(Convert.ToInt64(tempFreq.ToString()), false);
            calculateMinMaxFreq();
        }

        private void afBut1_Click(object sender, EventArgs e)
        {
            afButtonPress(afBut1.Text);
        }

        private void afBut2_Click(object sender, EventArgs e)
        {
            afButtonPress(afBut2.Text);
        }

        private void afBut3_Click(object sender, EventArgs e)
        {
            afButtonPress(afBut3.Text);
        }

        private void afBut4_Click(object sender, EventArgs e)
        {
            afButtonPress(afBut4.Text);
        }

        /// <summary>
        /// The U and L buttons overlap. Clicking U shows L, and while L is visible, getOccuringAF
        /// rewrites the AF button captions.
        /// </summary>
        private void unlockButt_Click(object sender, EventArgs e)
        {
            unlockButt.Visible = false;
            lockButt.Visible = true;
        }

        /// <summary>
        /// Clicking L hides it, which freezes the AF captions until U is clicked.
        /// </summary>
        private void lockButt_Click(object sender, EventArgs e)
        {
            lockButt.Visible = false;
            unlockButt.Visible = true;
        }

        private void afButt5_Click(object sender, EventArgs e)
        {
            afButtonPress(afButt5.Text);
        }

        private void afButt6_Click(object sender, EventArgs e)
        {
            afButtonPress(afButt6.Text);
        }

        private void afButt7_Click(object sender, EventArgs e)
        {
            afButtonPress(afButt7.Text);
        }

        private void afButt8_Click(object sender, EventArgs e)
        {
            afButtonPress(afButt8.Text);
        }

        /// <summary>
        /// Activates the plugin. It sets _pluginActive, opens the RDS gate and enables the action
        /// buttons that InitializeComponent left disabled; plugOff_Click undoes the same list.
        /// </summary>
        private void plugOn_Click(object sender, EventArgs e)
        {
            plugOn.Visible = false;
            plugOff.Visible = true;
            _pluginActive = true;
            // Opening the gate here lets frames through at once, without waiting for a reset.
            INHIBIT_RDS_EVENT = false;

            button2.Enabled = true;
            button1.Enabled = true;
            afBut1.Enabled = true;
            afBut2.Enabled = true;
            afBut3.Enabled = true;
            afBut4.Enabled = true;
            afButt5.Enabled = true;
            afButt6.Enabled = true;
            afButt7.Enabled = true;
            afButt8.Enabled = true;
            lockButt.Enabled = true;
            button5.Enabled = true;
            minus.Enabled = true;
            button8.Enabled = true;
            button6.Enabled = true;
            button4.Enabled = true;
            button3.Enabled = true;
            applySettings.Enabled = true;
            button7.Enabled = true;
            button9.Enabled = true;
            button10.Enabled = true;
            button11.Enabled = true;
        }

        /// <summary>
        /// Closes both gates, so setRDS*, sdrEvent and the scanner and timeout handlers return at
        /// once. Timers that are running stay enabled.
        /// </summary>
        private void plugOff_Click(object sender, EventArgs e)
        {
            plugOn.Visible = true;
            plugOff.Visible = false;
            _pluginActive = false;
            INHIBIT_RDS_EVENT = true;
            button2.Enabled = false;
            button1.Enabled = false;
            afBut1.Enabled = false;
            afBut2.Enabled = false;
            afBut3.Enabled = false;
            afBut4.Enabled = false;
            afButt5.Enabled = false;
            afButt6.Enabled = false;
            afButt7.Enabled = false;
            afButt8.Enabled = false;
            lockButt.Enabled = false;
            button5.Enabled = false;
            minus.Enabled = false;
            button8.Enabled = false;
            button6.Enabled = false;
            button4.Enabled = false;
            button3.Enabled = false;
            applySettings.Enabled = false;
            button7.Enabled = false;
            button9.Enabled = false;
            button10.Enabled = false;
            button11.Enabled = false;
        }

        /// <summary>
        /// Writes a 1000-point spectrum snapshot from the host as one comma-separated line to
        /// testData.dat in the working directory, overwriting the file.
        /// </summary>
        void testGetSpectrum()
        {
            float[] spectrumBuffer = new float[1000];
            String spectrumString = "";

            this._controlInterface.GetSpectrumSnapshot(spectrumBuffer,1.0f,0.0f);   
            StreamWriter outfile = new StreamWriter("testData.dat", false);
            
            for (int tempLoop=0; tempLoop<1000;tempLoop++)
                spectrumString+=spectrumBuffer[tempLoop]+",";
            outfile.WriteLine(spectrumString);
            outfile.Close();

        }
        #endregion 
    }
}
