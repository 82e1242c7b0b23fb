using System.Drawing;
using System.Windows.Forms;

namespace GpsCycleComputer.OptionsForms
{
    /// <summary>
    /// The settings pages. Index is the list of pages and sits outside the range AllOptionsPanel
    /// lists, Appearance to Reset.
    /// </summary>
    public enum OptionPage
    {
        Index,
        Appearance,
        Units,
        GPS,
        Processing,
        Map,
        Files,
        Prompts,
        Sound,
        Export,
        Profile,
        About,
        Reset
    }

    public interface IOptionPanel
    {
        Control Control { get; }
        MainOptionsForm OptionsParent { get; set; }
        void ApplyColors(Color foColor, Color bkColor);
    }
}
