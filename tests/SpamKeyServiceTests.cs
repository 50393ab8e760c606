/*
 * Tests SpamKeyService through its public calls and Start/Stop, as the program uses them.
 */
using AT_Tool.Core;
using AT_Tool.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace AT_Tool.Tests
{
    /// <summary>
    /// Each test drives a fresh SpamKeyService through the same public calls the form uses. Run
    /// sets the shared client, captures standard output (where key posts are written), and runs the
    /// loop until something is printed or two seconds pass.
    /// </summary>
    public class SpamKeyServiceTests
    {
        /// <summary>
        /// Runs the service with the client attached until a key is printed or 2 s pass, and
        /// returns what was printed.
        /// </summary>
        private static string Run(SpamKeyService service, Client client)
        {
            // The client is process-wide static state, so each run replaces it, and null detaches
            // it.
            ClientSingleton.SetClient(client);
            var output = new StringWriter();
            Console.SetOut(output);
            service.Start();
            var watch = Stopwatch.StartNew();
            // A run that prints nothing always waits the full two seconds.
            while (output.GetStringBuilder().Length == 0 && watch.ElapsedMilliseconds < 2000)
                Thread.Sleep(10);
            service.Stop();
            // This gives an iteration already under way time to finish before the output is read.
            Thread.Sleep(100);
            return output.ToString();
        }

        private static string Slots(SpamKeyService service) =>
            string.Join(" ", service.SpamKeys.Select(s => $"{s.IsEnabled}/{s.Key}/{s.Delay}"));

        [Fact]
        public void PressesEnabledSlotsWithARealKeyWhileTheClientHasHp()
        {
            var service = new SpamKeyService();
            service.ToggleKey(0, true);
            service.UpdateKey(0, "F1");
            service.UpdateKey(1, "F2");
            service.ToggleKey(2, true);

            // Only slot 0 is both enabled and set to a real key: slot 1 has F2 but is off, and
            // slot 2 is on but keeps None.
            var output = Run(service, new Client());
            Assert.Contains(" F1", output);
            Assert.DoesNotContain("F2", output);
            Assert.DoesNotContain("None", output);
            // The same service is started again, which works because Stop clears its token source;
            // a client with zero HP or no client prints nothing.
            Assert.Equal("", Run(service, new Client { Hp = 0 }));
            Assert.Equal("", Run(service, null));
        }

        [Fact]
        public void SlotCallsChangeOnlyTheSlotAtTheirIndex()
        {
            var service = new SpamKeyService();
            // With five slots, -1 and 5 are out of range and change nothing, so only index 2 takes
            // all three values.
            foreach (var index in new[] { -1, 2, 5 })
            {
                service.ToggleKey(index, true);
                service.UpdateKey(index, "F3");
                service.UpdateDelay(index, 300);
            }
            Assert.Equal("False/None/15 False/None/15 True/F3/300 False/None/15 False/None/15", Slots(service));
        }

        [Fact]
        public void ConfigurationLoadsDefaultsAndRoundTrips()
        {
            var service = new SpamKeyService();
            service.UpdateKey(3, "F4");
            service.UpdateDelay(3, 99);
            service.LoadConfiguration(null);
            service.LoadConfiguration(JObject.Parse(
                "{spamKey1:{key:'F1',delay:200},spamKey2:{key:'D2'},spamKey3:{delay:40},spamKey5:{key:'F5',delay:50}}"));
            // Neither null nor the absent spamKey4 entry resets slot 4's F4/99. Fields missing
            // from an entry fall back to the defaults of 15 and None.
            Assert.Equal("False/F1/200 False/D2/15 False/None/40 False/F4/99 False/F5/50", Slots(service));

            var copy = new SpamKeyService();
            // This saves and reloads through JObject.FromObject, as the form does.
            copy.LoadConfiguration(JObject.FromObject(service.GetConfiguration()));
            Assert.Equal(Slots(service), Slots(copy));
        }
    }
}
