/*
 * Holds one macro step: a key name that defaults to none, and a delay of 250.
 */
using System.Windows.Forms;

namespace AT_Tool.Services
{
    /// <summary>
    /// A single macro action.
    /// </summary>
    public class MacroAction
    {
        public string Key { get; set; } = Keys.None.ToString();
        public int Delay { get; set; } = 250;
    }
}
