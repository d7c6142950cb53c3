/*
 * Drives the plug-in end to end through PluginHost. Each test starts the host with RDS groups,
 * each written as frequency in Hz, PI and blocks B, C and D in hex. It then clicks, types and
 * sends groups as a user and a live signal would, and checks panel labels, the tuner's frequency
 * and the files read back with Log. Send(n) advances a set number of groups, while WaitFor polls
 * for results that need time, with play: true where groups must keep arriving. Each host is
 * disposed by its using block.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RDSDataLogger.Tests
{
    /// <summary>One test a job of the plug-in, started as a user starts it.</summary>
    public class JobTests
    {
        // Station C201 on 87.5 MHz, where the host starts: 0A (PS "RA", AFs 95.8 and 101.1),
        // 2A (RT "Morn"), 1A variant 0 (ECC E1), 4A (14/12/2026 09:30 UTC, offset +1 h), 15B (TP, TA).
        public const string Ps = "87500000,C201,0548,5388,5241";
        /// <summary>
        /// Block B 2540 is group 2A with segment address 0, so blocks C and D carry the first four
        /// RadioText characters.
        /// </summary>
        public const string Rt = "87500000,C201,2540,4D6F,726E";
        public const string Ecc = "87500000,C201,1540,00E1,0000";
        /// <summary>
        /// Trace: B 4541 is group 4A whose low two bits 01 are the top MJD bits, and C DF98 shifted
        /// right once adds 0x6FCC, so MJD = 32768 + 28620 = 61388 with hour bit 4 clear; D 9782
        /// gives hour 9, minute 30 and +2 half-hours of offset.
        /// </summary>
        public const string Clock = "87500000,C201,4541,DF98,9782";
        /// <summary>
        /// Block B FD58 is group 15B with TP (bit 10) and TA (bit 4) both set; as in any 15B group,
        /// block D repeats block B.
        /// </summary>
        public const string Flags = "87500000,C201,FD58,C201,FD58";

        [Fact]
        public void OnEnablesControlsAndRdsHandlingAndOffDisablesBoth()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start(Ecc);
                Assert.True(host.Find<Button>("button2").Enabled);
                // One ECC group shows the code, ??? while no PS is known, and the tally of one
                // sighting in brackets.
                host.Send(1);
                Assert.Equal("C201 ??? [1]", host.Text("labelPI"));

                host.Click("plugOff");
                Assert.False(host.Find<Button>("button2").Enabled);
                Assert.False(host.Find<Button>("afBut1").Enabled);
                // After switching off, the scan and AF buttons are disabled, and one more group
                // must leave the tally at [1], so RDS is no longer handled.
                host.Send(1);
                Assert.Equal("C201 ??? [1]", host.Text("labelPI"));
            }
        }

        [Fact]
        public void LiveRdsFillsThePanel()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start(Ecc, Ps, Rt, Clock, Flags);
                host.Send(1);
                Assert.Equal("C201 ??? [1]", host.Text("labelPI"));
                // The first send was the ECC group, and 24 more make five sightings of each of the
                // five groups, enough for the AF list.
                host.Send(24);

                Assert.Equal("C201 Locked", host.Text("labelPI"));
                Assert.Equal("RA", host.Text("labelPS"));
                Assert.Equal("Morn", host.Text("labelRT"));
                // The group label prints the group number as a hex digit followed by A or B, so
                // 15B shows as FB.
                Assert.Equal("FB", host.Text("BLK"));
                // The date is shown in UTC; the +1 h local offset carried by the clock group is
                // not applied.
                Assert.Equal("14/12/2026 09:30 UTC", host.Text("labelDT"));
                Assert.Equal("E1", host.Text("labelECC"));
                // Each flag is followed by a space; Time appears once a clock group has been
                // decoded.
                Assert.Equal("AF TP Time TA ", host.Text("labelFlags"));
                // AF codes 0x53 and 0x88 in the PS group's block C map by 87.5 MHz + n × 100 kHz
                // to 95.8 and 101.1 MHz; an unused button keeps the caption AF.
                Assert.Equal("95.8", host.Text("afBut1"));
                Assert.Equal("101.1", host.Text("afBut2"));
                Assert.Equal("AF", host.Text("afBut3"));
            }
        }

        [Fact]
        public void AfButtonTunesAndLockFreezesTheButtons()
        {
            using (PluginHost host = new PluginHost())
            {
                // The second station, on 95.8 MHz, sends a 0A group whose block C holds AF codes
                // 0x06 and 0xA8, which are 88.1 and 104.3 MHz.
                host.Start(Ps, "95800000,C3A2,01C8,06A8,434C");
                host.Send(5);
                // Five sends fill the AF buttons from the 87.5 MHz station, and locking keeps
                // those captions while the tuner moves.
                host.Click("lockButt");
                host.Click("afBut1");
                Assert.Equal(95800000L, host.Tuner.Frequency);

                host.WaitFor(() => host.Text("labelPI") == "C3A2 Locked", play: true);
                // While locked, groups from the new station must not replace the captions.
                host.Send(5);
                Assert.Equal("95.8", host.Text("afBut1"));

                host.Click("unlockButt");
                // Once unlocked, a single group redraws the buttons from the new station's list.
                host.Send(1);
                Assert.Equal("88.1", host.Text("afBut1"));
                Assert.Equal("104.3", host.Text("afBut2"));
            }
        }

        [Fact]
        public void LogDataNowAppendsTheStation()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start(Ps, Rt, Ecc);
                host.Send(15);
                host.Click("button1");
                // Each click appends one line, so two clicks give two lines.
                host.Click("button1");

                string[] lines = host.Log(PluginHost.Today("RDSDataLogger-"));
                Assert.Equal(2, lines.Length);
                // The line ends with frequency, PI, lock state, PS, RT, the AF list with each
                // entry followed by " / ", and the ECC; the text before it is not checked.
                Assert.EndsWith(",87500000,C201,Locked,RA,Morn,95.8 / 101.1 / ,E1", lines[0]);
            }
        }

        [Fact]
        public void AutoResetLogsOncePerStationAndClearsAndARetuneClears()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start(Ps, Rt);
                host.WaitFor(() => host.Text("labelPI") == "C201 Locked", play: true);
                // Tuning away must clear the decoded data, shown by the PI label falling back to
                // Waiting, before the tuner returns to the station.
                host.Tuner.SetFrequency(87600000, false);
                host.WaitFor(() => host.Text("labelPI") == "Waiting");
                host.Tuner.SetFrequency(87500000, false);

                // One second is the shortest auto-reset period the settings accept, as
                // ApplySettingsCorrectsTimesRangeAndBandwidth shows.
                host.Type("textAutoRDSReset", "1");
                host.Click("autoLogCheckbox");
                host.Click("applySettings");
                string log = PluginHost.Today("RDSDataLogger-");
                host.WaitFor(() => host.Log(log).Length == 1, play: true);
                host.WaitFor(() => host.Text("labelPI") == "Waiting");
                host.WaitFor(() => host.Text("labelPI") == "C201 Locked", play: true);
                host.WaitFor(() => host.Text("labelPI") == "Waiting");

                // The station locked again after the automatic clear, yet it must not be logged a
                // second time.
                Assert.Single(host.Log(log));
                Assert.Contains(",87500000,C201,Locked,RA,Morn,", host.Log(log)[0]);
            }
        }

        [Fact]
        public void ScanLogsEachStationHeardAndStops()
        {
            using (PluginHost host = new PluginHost())
            {
                // Only 87.6 MHz carries a station, inside a scan from the default 87.5 MHz to 87.7
                // MHz with a one-second wait per step.
                host.Start("87600000,C201,0548,5388,5241");
                host.Type("textSweepWait", "1");
                host.Type("textScanTo", "87700000");
                host.Click("applySettings");
                host.Click("autoLogCheckbox");
                // Logging every frequency writes a second file whose lines end with the frequency
                // stepped to.
                host.Click("logEveryFrequency");
                host.Click("button2");

                host.WaitFor(() => host.Log(PluginHost.Today("RDSDataLogger-")).Any(l => l.Contains(",87600000,C201,Locked,RA,")), play: true);
                host.WaitFor(() => host.Log(PluginHost.Today("RDSDataLoggerFrequencyLog-")).Any(l => l.EndsWith(",87600000")), play: true);
                // A second click stops the scan and restores the button's caption.
                host.Click("button2");
                Assert.Equal("Start Scan", host.Text("button2"));
                long stoppedAt = host.Tuner.Frequency;
                // WaitFor fails through Assert.True when its condition never holds, so this throw
                // shows the tuner stayed on one frequency for two seconds after stopping.
                Assert.Throws<Xunit.Sdk.TrueException>(() => host.WaitFor(() => host.Tuner.Frequency != stoppedAt, seconds: 2));
            }
        }

        [Fact]
        public void FindLocalsWritesAndLoadsTheLocalsFile()
        {
            using (PluginHost host = new PluginHost())
            {
                // Stations on 87.6 and 88.0 MHz; only 87.6 lies in the 87.5 to 87.7 MHz range set
                // below.
                host.Start("87600000,C201,0548,5388,5241", "88000000,C3A2,0548,5388,5241");
                host.Tuner.SetFrequency(88000000, false);
                host.WaitFor(() => host.Text("labelPI") == "C3A2 Locked", play: true);
                host.Type("textSweepWait", "1");
                host.Type("textScanTo", "87700000");
                host.Click("applySettings");
                host.Click("button4");

                // The search is over when its button is enabled again.
                host.WaitFor(() => host.Find<Button>("button4").Enabled, play: true);
                // The locals file lists only the station found in range, and the status line
                // counts the frequencies loaded back from it.
                Assert.Equal(new[] { "87600000" }, host.Log("RDSDataLogger-Locals.csv"));
                Assert.Equal("Loaded 1 Local Frequencies", host.Text("status"));
            }
        }

        [Fact]
        public void MemScanStepsThroughTheBankWrappingBothWays()
        {
            using (PluginHost host = new PluginHost())
            {
                // A bank of 88.1, 95.8 and 104.3 MHz; the blank line yields no stop.
                File.WriteAllText(PluginHost.Data + "RDSDataLogger-MemBank.csv", "88100000\n\n95800000\n104300000\n");
                host.Start();
                host.Click("memScanBox");

                // From 87.5 MHz, which is not in the bank, the first step up lands on 95.8 MHz,
                // then 104.3, then wraps to 88.1.
                host.Click("button8");
                Assert.Equal(95800000L, host.Tuner.Frequency);
                host.Click("button8");
                host.Click("button8");
                Assert.Equal(88100000L, host.Tuner.Frequency);
                // Stepping down from the first entry wraps to the last.
                host.Click("minus");
                Assert.Equal(104300000L, host.Tuner.Frequency);
            }
        }

        [Fact]
        public void ManualTuningStepsAChannelOrABlock()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start();
                // Without memory scan, up and down move one 100 kHz channel.
                host.Click("button8");
                Assert.Equal(87600000L, host.Tuner.Frequency);
                host.Click("minus");
                Assert.Equal(87500000L, host.Tuner.Frequency);

                // The block buttons step by the bandwidth setting, 2,048,000 Hz by default:
                // 87,500,000 + 2,048,000 = 89,548,000.
                host.Click("button6");
                Assert.Equal(89548000L, host.Tuner.Frequency);
                host.Click("button5");
                Assert.Equal(87500000L, host.Tuner.Frequency);

                // With the bandwidth set to 250,000 Hz, a block step up from 87.5 MHz lands one
                // channel up, on 87.6 MHz.
                host.Type("textBandwidth", "250000");
                host.Click("applySettings");
                host.Click("button6");
                Assert.Equal(87600000L, host.Tuner.Frequency);
            }
        }

        [Fact]
        public void AdvancedSettingsApplyDefaultAndGo()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start();
                host.Type("textScanFrom", "88100000");
                host.Type("textScanTo", "95800000");
                host.Type("texFilterBW", "150000");
                host.Click("applySettings");

                // button9 and button10 tune to the ends of the applied scan range, and button11
                // sends the filter bandwidth to the tuner.
                host.Click("button9");
                Assert.Equal(88100000L, host.Tuner.Frequency);
                host.Click("button10");
                Assert.Equal(95800000L, host.Tuner.Frequency);
                host.Click("button11");
                Assert.Equal(150000, host.Tuner.FilterBandwidth);

                // Defaults restore 87.5 to 108 MHz, a 140 kHz filter and a 2,048,000 Hz block
                // bandwidth.
                host.Click("button7");
                Assert.Equal("87500000", host.Text("textScanFrom"));
                Assert.Equal("108000000", host.Text("textScanTo"));
                Assert.Equal("140000", host.Text("texFilterBW"));
                Assert.Equal("2048000", host.Text("textBandwidth"));
            }
        }

        [Fact]
        public void ResetRdsDataClearsTheHostAndThePanel()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start(Ps, Rt);
                host.Send(2);
                Assert.Equal("RA", host.Text("labelPS"));

                // Reset clears the panel labels and the host's PS but keeps the tuned frequency.
                host.Click("button3");
                Assert.Equal("Waiting", host.Text("labelPI"));
                Assert.Equal("Waiting", host.Text("labelPS"));
                Assert.Equal("", host.Tuner.RdsProgramService.Trim());
                Assert.Equal(87500000L, host.Tuner.Frequency);
            }
        }

        [Fact]
        public void LogRawAppendsEveryFrame()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start(Ps, Rt);
                host.Click("logRAWChk");
                host.Send(2);

                // One raw line per group received while logging, with blocks in hex without
                // leading zeros, so 0548 becomes 548.
                string[] lines = host.Log("RDSDataLogger.raw");
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(",C201,548,5388,5241", lines[0]);
                Assert.EndsWith(",C201,2540,4D6F,726E", lines[1]);
            }
        }
    }
}
