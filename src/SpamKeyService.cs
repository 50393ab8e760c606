/*
 * Repeatedly presses up to five configured keys while a game client exists and its character has
 * HP. Each ExecuteAsync cycle starts one press-and-wait task for every enabled slot that has a
 * real key, then awaits them all. A cycle therefore lasts as long as the slot with the longest
 * delay. When there is no client, or no slot is active, the cycle just sleeps 100 ms. Slots are
 * changed by index and round-trip through settings entries named spamKey1 to spamKey5.
 */
using AT_Tool.Core;
using AT_Tool.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace AT_Tool.Services
{
    public class SpamKeyService : AsyncFeatureBase
    {
        public override string Name => "SpamKey";
        protected override int LoopIntervalMs => 50;

        /// <summary>
        /// The constructor creates five slots, and GetConfiguration reads indexes 0 to 4 directly,
        /// so a shorter list makes it throw.
        /// </summary>
        public List<SpamKeyConfig> SpamKeys { get; set; } = new List<SpamKeyConfig>();

        public SpamKeyService()
        {
            // Initialize 5 spam keys
            for (int i = 0; i < 5; i++)
                SpamKeys.Add(new SpamKeyConfig());
        }

        protected override async Task ExecuteAsync(CancellationToken ct)
        {
            var client = ClientSingleton.GetClient();
            if (client == null)
            {
                await Task.Delay(100, ct);
                return;
            }

            var tasks = new List<Task>();

            foreach (var config in SpamKeys)
            {
                // A slot is skipped when it is disabled, or when its key is empty or names
                // Keys.None, the fallback LoadSpamKeyConfig uses for a missing key.
                if (config.IsEnabled && !string.IsNullOrEmpty(config.Key) && config.Key != Keys.None.ToString())
                {
                    tasks.Add(ProcessSpamKeyAsync(config, ct));
                }
            }

            // Example: if slots with delays 15 and 500 both fire, the cycle waits 500, so the 15
            // slot also presses only once per cycle.
            if (tasks.Count > 0)
                await Task.WhenAll(tasks);
            else
                await Task.Delay(100, ct);
        }

        private async Task ProcessSpamKeyAsync(SpamKeyConfig config, CancellationToken ct)
        {
            var client = ClientSingleton.GetClient();
            // The client is fetched again for each slot, and while IsHpBelow(1) is true no key is
            // sent and no delay is awaited.
            if (client == null || client.IsHpBelow(1))
            {
                return;
            }

            Interop.postKey(config.Key);

            // The delay is awaited after the press, so it sets the gap before this slot's next
            // press.
            await Task.Delay(config.Delay, ct);
        }

        public void ToggleKey(int index, bool enabled)
        {
            // Out-of-range indexes are ignored silently, as they are in UpdateKey and UpdateDelay.
            if (index >= 0 && index < SpamKeys.Count)
                SpamKeys[index].IsEnabled = enabled;
        }

        public void UpdateKey(int index, string key)
        {
            if (index >= 0 && index < SpamKeys.Count)
                SpamKeys[index].Key = key;
        }

        public void UpdateDelay(int index, int delay)
        {
            if (index >= 0 && index < SpamKeys.Count)
                SpamKeys[index].Delay = delay;
        }

        public override void LoadConfiguration(dynamic config)
        {
            if (config == null)
                return;

            // If an exception is thrown while reading, the remaining slots are not loaded and keep
            // their values, and the error is swallowed.
            try
            {
                LoadSpamKeyConfig(0, config.spamKey1);
                LoadSpamKeyConfig(1, config.spamKey2);
                LoadSpamKeyConfig(2, config.spamKey3);
                LoadSpamKeyConfig(3, config.spamKey4);
                LoadSpamKeyConfig(4, config.spamKey5);
            }
            catch (Exception)
            {
            }
        }

        private void LoadSpamKeyConfig(int index, dynamic keyConfig)
        {
            if (keyConfig != null && index < SpamKeys.Count)
            {
                // A missing key becomes Keys.None, which turns the slot off in ExecuteAsync, and a
                // missing delay becomes 15.
                SpamKeys[index].Key = keyConfig.key ?? Keys.None.ToString();
                SpamKeys[index].Delay = keyConfig.delay ?? 15;
            }
        }

        public override object GetConfiguration()
        {
            // These property names must match the names LoadConfiguration reads.
            return new
            {
                spamKey1 = new { key = SpamKeys[0].Key, delay = SpamKeys[0].Delay },
                spamKey2 = new { key = SpamKeys[1].Key, delay = SpamKeys[1].Delay },
                spamKey3 = new { key = SpamKeys[2].Key, delay = SpamKeys[2].Delay },
                spamKey4 = new { key = SpamKeys[3].Key, delay = SpamKeys[3].Delay },
                spamKey5 = new { key = SpamKeys[4].Key, delay = SpamKeys[4].Delay }
            };
        }
    }
}
