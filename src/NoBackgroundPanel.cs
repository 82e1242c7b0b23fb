/*
 * A Panel whose OnPaintBackground override is empty, so no background is painted.
 */
using System.Windows.Forms;

namespace GpsCycleComputer
{
    public class NoBackgroundPanel : Panel
    {
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

    }
}
