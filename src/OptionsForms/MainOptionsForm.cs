using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;
using GpsCycleComputer.UtilForm;

namespace GpsCycleComputer.OptionsForms
{
    /// <summary>
    /// The settings screen: the pages in a SimpleContainerControl, paged with the arrows, the
    /// index page opening any of them, and the home button closing the screen. Reset, which has
    /// no page, asks first, then puts every option back to its default and rebuilds the pages.
    /// </summary>
    public class MainOptionsForm : BarForm
    {
        private SimpleContainerControl container;
        private readonly List<OptionPage> pages = new List<OptionPage>();
        private readonly List<IOptionPanel> panels = new List<IOptionPanel>();

        public MainOptionsForm()
        {
            AddBarButton(null, "<", DockStyle.Right, delegate { container.ShowPrevious(); });
            AddBarButton(null, ">", DockStyle.Right, delegate { container.ShowNext(); });
            AddBarButton("homesquare.png", string.Empty, DockStyle.Left, delegate { Close(); });
            FinishLayout();
            BuildPanels();
        }

        private void BuildPanels()
        {
            if (container != null)
            {
                container.Dispose();
            }
            pages.Clear();
            panels.Clear();
            container = new SimpleContainerControl();
            container.Dock = DockStyle.Fill;
            AddPanel(OptionPage.Index, new AllOptionsPanel());
            AddPanel(OptionPage.Appearance, new AppearanceOptionPanel());
            AddPanel(OptionPage.Units, new UnitsPanel());
            AddPanel(OptionPage.GPS, new GPSOptionsPanel());
            AddPanel(OptionPage.Processing, new NewProcessingOptionsPanel());
            AddPanel(OptionPage.Map, new MapOptionsPanel());
            AddPanel(OptionPage.Files, new FilesOptionPanel());
            AddPanel(OptionPage.Prompts, new PromptsOptionPanel());
            AddPanel(OptionPage.Sound, new SoundOptionPanel());
            AddPanel(OptionPage.Export, new ExportOptionsPanel());
            AddPanel(OptionPage.Profile, new ProfileOptionPanel());
            AddPanel(OptionPage.About, new AboutOptionPanel());
            ResetColors();
            container.SelectedIndex = 0;
            Contents.Controls.Add(container);
        }

        private void AddPanel(OptionPage page, IOptionPanel panel)
        {
            panel.Control.Text = LocalText.Get("Settings_" + page);
            // Pages taller than the screen scroll.
            ((ScrollableControl)panel.Control).AutoScroll = true;
            // Set after construction, so the panels' own start-up changes do not call back here.
            panel.OptionsParent = this;
            pages.Add(page);
            panels.Add(panel);
            container.AddOptions(panel.Control);
        }

        public void ShowOption(OptionPage page)
        {
            if (page == OptionPage.Reset)
            {
                AskReset();
                return;
            }
            container.SelectedIndex = pages.IndexOf(page);
        }

        private void AskReset()
        {
            using (YesNoForm ynf = new YesNoForm())
            {
                ynf.MessageText = LocalText.Get("ResetQ");
                if (Utils.FormTools.ShowDialogChild(this, ynf) != DialogResult.Yes)
                {
                    return;
                }
            }
            AllOptions.Instance = AllOptions.Default();
            AllOptions.Instance.SelfTest();
            LocalText.CheckDynamic();
            // The pages bind to the options object they saw when built, so they are built anew.
            BeginInvoke(new MethodInvoker(BuildPanels));
        }

        /// <summary>
        /// Recolours every page from the appearance options, as they stand now.
        /// </summary>
        public void ResetColors()
        {
            Color fore = AllOptions.Instance.AppearanceOptions.ForeColor;
            Color back = AllOptions.Instance.AppearanceOptions.BackColor;
            foreach (IOptionPanel panel in panels)
            {
                panel.ApplyColors(fore, back);
            }
            container.ApplyCustomColours(fore, back);
        }
    }
}
