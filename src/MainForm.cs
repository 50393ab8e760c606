/*
 * The main window: a row for each spam-key slot (on, key, delay). On opening it loads the slots
 * from settings.json and starts the service; on closing it stops it and saves the slots back.
 */
using AT_Tool.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AT_Tool
{
    /// <summary>
    /// Builds one row of controls for each slot of a SpamKeyService and sends each user change
    /// straight to that service by row index. Slot values come from the section of settings.json
    /// named by the service's Name, read once when the form is built. The window starts the service
    /// when it loads. On closing, it stops the service and writes the section back into the same
    /// JSON object, so other sections of the file are kept.
    /// </summary>
    public class MainForm : Form
    {
        private const string SettingsFile = "settings.json";
        private readonly SpamKeyService _spamKey = new SpamKeyService();
        /// <summary>
        /// A missing file gives an empty object, so the lookup below passes null to
        /// LoadConfiguration.
        /// </summary>
        private readonly JObject _settings = File.Exists(SettingsFile) ? JObject.Parse(File.ReadAllText(SettingsFile)) : new JObject();

        public MainForm()
        {
            Text = "AT Tool";
            _spamKey.LoadConfiguration(_settings[_spamKey.Name]);
            // Each row is 30 pixels tall below a 10-pixel margin, so five slots give a height of
            // 160.
            ClientSize = new Size(380, 10 + 30 * _spamKey.SpamKeys.Count);
            for (int i = 0; i < _spamKey.SpamKeys.Count; i++)
            {
                // This copy of i is what each handler captures, so each row acts on its own slot
                // rather than on the loop's final value.
                int index = i;
                var slot = _spamKey.SpamKeys[i];
                var enabled = new CheckBox { Text = "Spam key " + (i + 1), Checked = slot.IsEnabled, Location = new Point(10, 10 + 30 * i) };
                // The handler is added after Checked is set, so setting the starting value does
                // not call back into the service; the key and delay rows follow the same order.
                enabled.CheckedChanged += (s, e) => _spamKey.ToggleKey(index, enabled.Checked);
                var key = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 10 + 30 * i) };
                key.Items.AddRange(Enum.GetNames(typeof(Keys)));
                key.SelectedItem = slot.Key;
                key.SelectedIndexChanged += (s, e) => _spamKey.UpdateKey(index, (string)key.SelectedItem);
                // Maximum comes before Value because the default maximum of 100 would reject a
                // larger saved delay.
                var delay = new NumericUpDown { Maximum = int.MaxValue, Value = slot.Delay, Location = new Point(250, 10 + 30 * i) };
                delay.ValueChanged += (s, e) => _spamKey.UpdateDelay(index, (int)delay.Value);
                Controls.AddRange(new Control[] { enabled, key, delay });
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _spamKey.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _spamKey.Stop();
            // The service is stopped before its configuration is read for saving.
            _settings[_spamKey.Name] = JObject.FromObject(_spamKey.GetConfiguration());
            File.WriteAllText(SettingsFile, _settings.ToString());
            base.OnFormClosed(e);
        }
    }
}
