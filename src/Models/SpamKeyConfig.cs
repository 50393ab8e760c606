/*
 * One spam-key slot: off to start, with the key None and a delay of 15.
 */
using System.Windows.Forms;

namespace AT_Tool.Models
{
    public class SpamKeyConfig
    {
        public bool IsEnabled { get; set; }
        public string Key { get; set; } = Keys.None.ToString();
        public int Delay { get; set; } = 15;
    }
}
