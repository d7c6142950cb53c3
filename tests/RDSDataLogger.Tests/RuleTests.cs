/*
 * Checks one at a time the decoding and tuning rules behind the panel: PI tallies and locking, how
 * many sightings AF and ECC need, range checks on clock fields, group type and version choosing
 * the decoder, stepping with wrap and local skipping, 50 kHz rounding, the limits that applying
 * settings enforces, and rejection of a PI with a leading zero. Groups are sent in the order
 * given, and each check counts sends to reach the point where a rule takes effect.
 */
using System.Linq;
using Xunit;

namespace RDSDataLogger.Tests
{
    /// <summary>The rules that the jobs rest on: decoding, tallies, stepping and settings.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Prefix for every group, so all belong to the 87.5 MHz station the host starts on.
        /// </summary>
        private const string Station = "87500000,";

        [Fact]
        public void PiShowsTheTallyAndLocksOnlyTheTopPiOnceTextIsKnown()
        {
            using (PluginHost host = new PluginHost())
            {
                string ecc = Station + "C201,1540,00E1,0000";
                host.Start(ecc, ecc, ecc, Station + "D3A1,0548,5388,5241", Station + "C201,0548,5388,5241", Station + "D3A1,0548,5388,5241");
                // Three ECC groups give C201 a tally of 3 and no PS yet, hence ???.
                host.Send(3);
                Assert.Equal("C201 ??? [3]", host.Text("labelPI"));
                // A D3A1 group does not displace C201, which has the higher tally.
                host.Send(1);
                Assert.Equal("C201 ??? [3]", host.Text("labelPI"));
                // The C201 PS group supplies text, so the leading code locks, and a later D3A1
                // group changes nothing.
                host.Send(1);
                Assert.Equal("C201 Locked", host.Text("labelPI"));
                host.Send(1);
                Assert.Equal("C201 Locked", host.Text("labelPI"));
            }
        }

        [Fact]
        public void AfNeedsFiveSightingsInRangeAndEightGetButtons()
        {
            using (PluginHost host = new PluginHost())
            {
                // Block C pairs AF codes 1 to 10, that is 87.6 to 88.5 MHz by 87.5 MHz + n × 100
                // kHz; the last pair, 0x00 and 0xCD (205), lies outside codes 1 to 204 and is
                // never listed.
                host.Start(new[] { "0102", "0304", "0506", "0708", "090A", "00CD" }.Select(c => Station + "C201,0548," + c + ",5241").ToArray());
                // 24 sends are four rounds of the six groups, one sighting short of five, though
                // the AF flag is already set.
                host.Send(24);
                Assert.Equal("AF", host.Text("afBut1"));
                Assert.Equal("AF ", host.Text("labelFlags"));

                // Six more sends make five sightings of each code; only eight buttons exist,
                // afBut1 to afButt8, but the logged list holds all ten.
                host.Send(6);
                Assert.Equal("87.6", host.Text("afBut1"));
                Assert.Equal("88.3", host.Text("afButt8"));
                host.Click("button1");
                Assert.Contains(",87.6 / 87.7 / 87.8 / 87.9 / 88 / 88.1 / 88.2 / 88.3 / 88.4 / 88.5 / ,", host.Log(PluginHost.Today("RDSDataLogger-"))[0]);
            }
        }

        [Fact]
        public void EccNeedsThreeSightingsOfVariantZero()
        {
            using (PluginHost host = new PluginHost())
            {
                string variant0 = Station + "C201,1540,00E1,0000", variant4 = Station + "C201,1540,40E2,0000";
                host.Start(variant0, variant0, variant4, variant4, variant4, variant0);
                // Block C carries the variant in bits 14 to 12 and the ECC in its low byte; 40E2
                // is variant 4, which is ignored.
                host.Send(2);
                Assert.Equal("Waiting", host.Text("labelECC"));
                // Two sightings of variant 0 are not enough, and the three variant 4 groups add
                // none.
                host.Send(3);
                Assert.Equal("Waiting", host.Text("labelECC"));
                host.Send(1);
                Assert.Equal("E1", host.Text("labelECC"));
            }
        }

        [Fact]
        public void ClockShowsTheUtcDateAndDropsFieldsOutOfRange()
        {
            using (PluginHost host = new PluginHost())
            {
                // MJD 60000 at 10:15 UTC with a local offset of +1 h; then hour 24; then MJD 131071.
                host.Start(Station + "C201,4001,D4C0,A3C2", Station + "C201,4001,D4C1,83C2", Station + "C201,4003,FFFE,A3C2");
                // First group: MJD = (0x4001 & 3) << 15 | 0xD4C0 >> 1 = 32768 + 27232 = 60000,
                // hour = (0xD4C0 & 1) << 4 | 0xA3C2 >> 12 = 10, minute = (0xA3C2 >> 6) & 63 = 15.
                host.Send(1);
                Assert.Equal("25/02/2023 10:15 UTC", host.Text("labelDT"));
                // The hour-24 and MJD-131071 groups are rejected, so the date stays as it was.
                host.Send(2);
                Assert.Equal("25/02/2023 10:15 UTC", host.Text("labelDT"));
                Assert.Equal("Time ", host.Text("labelFlags"));
            }
        }

        [Fact]
        public void GroupTypeSelectsTheDecoding()
        {
            using (PluginHost host = new PluginHost())
            {
                string group0B = Station + "C201,0800,0102,5241";
                host.Start(group0B, group0B, group0B, group0B, group0B, Station + "C201,4800,D4C0,A3C2", Station + "C201,F810,C201,F810", Station + "C201,FC00,C201,FC00");
                // 0B groups carry the PI again in block C, so five sightings of 0102 still give no
                // AF and no flags.
                host.Send(5);
                Assert.Equal("0B", host.Text("BLK"));
                Assert.Equal("AF", host.Text("afBut1"));
                Assert.Equal("", host.Text("labelFlags"));
                host.Send(1);
                // 4B is not a clock group, so no date is decoded.
                Assert.Equal("4B", host.Text("BLK"));
                Assert.Equal("Waiting", host.Text("labelDT"));
                // Both 15B groups are decoded for flags: F810 has TA (bit 4) without TP, and FC00
                // has TP (bit 10) without TA.
                host.Send(1);
                Assert.Equal("FB", host.Text("BLK"));
                Assert.Equal("TA ", host.Text("labelFlags"));
                host.Send(1);
                Assert.Equal("TP ", host.Text("labelFlags"));
            }
        }

        [Fact]
        public void SteppingWrapsAroundTheScanRangeAndSkipsLocals()
        {
            using (PluginHost host = new PluginHost())
            {
                // 87.6 MHz is a local, skipped only once skipping is switched on.
                System.IO.File.WriteAllText(PluginHost.Data + "RDSDataLogger-Locals.csv", "87600000\n");
                host.Start();
                host.Type("textScanTo", "87700000");
                host.Click("applySettings");

                // Up from 87.5 MHz: 87.6, then 87.7, then past the scan end back to the start.
                host.Click("button8");
                host.Click("button8");
                Assert.Equal(87700000L, host.Tuner.Frequency);
                host.Click("button8");
                Assert.Equal(87500000L, host.Tuner.Frequency);
                host.Click("minus");
                Assert.Equal(87700000L, host.Tuner.Frequency);
                host.Click("skipLocalBox1");
                // With skipping on, stepping down from 87.7 MHz passes over the local 87.6 and
                // lands on 87.5.
                host.Click("minus");
                Assert.Equal(87500000L, host.Tuner.Frequency);
            }
        }

        [Fact]
        public void FiftyKilohertzModeKeepsHalfChannelsAndRoundsTheRest()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start();
                // In 50 kHz mode a range start on a half channel is kept, so one step up from
                // 87.55 MHz gives 87.6.
                host.Click("radioButton1");
                host.Type("textScanFrom", "87550000");
                host.Click("applySettings");
                host.Click("button9");
                host.Click("button8");
                Assert.Equal(87600000L, host.Tuner.Frequency);

                // 87.53 MHz is off the 50 kHz grid and is taken as 87.5, so one step up gives
                // 87.55.
                host.Type("textScanFrom", "87530000");
                host.Click("applySettings");
                host.Click("button9");
                host.Click("button8");
                Assert.Equal(87550000L, host.Tuner.Frequency);
            }
        }

        [Fact]
        public void ApplySettingsCorrectsTimesRangeAndBandwidth()
        {
            using (PluginHost host = new PluginHost())
            {
                host.Start();
                host.Type("textSweepWait", "0");
                host.Type("textAutoRDSReset", "0");
                host.Type("textBandwidth", "3000000");
                host.Type("textScanFrom", "110000000");
                host.Click("applySettings");

                // Times are raised to 1, the bandwidth is capped at 2,048,000, and the start is
                // pulled down to 108,000,000 − 2,048,000 = 105,952,000, one block below the
                // default scan end.
                Assert.Equal("1", host.Text("textSweepWait"));
                Assert.Equal("1", host.Text("textAutoRDSReset"));
                Assert.Equal("2048000", host.Text("textBandwidth"));
                Assert.Equal("105952000", host.Text("textScanFrom"));
            }
        }

        [Fact]
        public void PiCodesWithoutFourHexDigitsAreSkipped()
        {
            using (PluginHost host = new PluginHost())
            {
                // PI 0C20 has a leading zero digit; no group from it is decoded, so the PI and
                // group labels keep their waiting text.
                host.Start(Station + "0C20,0548,5388,5241");
                host.Send(3);
                Assert.Equal("Waiting", host.Text("labelPI"));
                Assert.Equal("Wait", host.Text("BLK"));
            }
        }
    }
}
