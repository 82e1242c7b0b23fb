/*
 * Tests the settings screen, the language tables and the unit conversions, each starting from the
 * fresh default options that TestBase sets up. The form tests show MainOptionsForm and search its
 * control tree for the SimpleContainerControl. They read its private panelSubControls to learn
 * which page is on screen. The reset test answers the confirmation through an Answer timer, then
 * pumps messages until the page container has been replaced. The language test writes a .lang file
 * beside the assembly and, in finally, deletes it and reloads English, so later tests see the
 * default texts.
 */
using System.IO;
using System.Windows.Forms;
using GpsCycleComputer.Language;
using GpsCycleComputer.Options;
using GpsCycleComputer.OptionsForms;
using GpsCycleComputer.Utils;
using Xunit;

namespace GpsCycleComputer.Tests
{
    public class OptionsTests : TestBase
    {
        [Fact]
        public void TheSettingsScreenOpensEachPageFromTheIndexAndPagesWithTheArrows()
        {
            using (MainOptionsForm form = new MainOptionsForm())
            {
                form.Show();
                SimpleContainerControl pages = Find<SimpleContainerControl>(form);
                // Twelve pages in all; the index list below also has twelve entries.
                Assert.Equal(12, pages.OptionCount);
                Assert.Equal(LocalText.Get("Settings_Index"), Shown(pages).Text);

                ListBox index = Find<ListBox>(pages);
                Assert.Equal(12, index.Items.Count);
                // The index lists the pages in OptionPage order offset by one, so Units sits at
                // position (int)OptionPage.Units - 1.
                index.SelectedIndex = (int)OptionPage.Units - 1;
                Assert.IsType<UnitsPanel>(Shown(pages));
                // The next arrow from Units lands on the GPS page.
                pages.ShowNext();
                Assert.IsType<GPSOptionsPanel>(Shown(pages));
                form.ShowOption(OptionPage.About);
                // Next from About goes round to AllOptionsPanel, the index page seen at the start.
                pages.ShowNext();
                Assert.IsType<AllOptionsPanel>(Shown(pages));
            }
        }

        [Fact]
        public void ResetAfterYesPutsEveryOptionBackAndRebuildsThePages()
        {
            // The old instance is kept so the test can show that reset replaces
            // AllOptions.Instance rather than editing it, and that Miles and Sailing do not carry
            // over.
            AllOptions before = AllOptions.Instance;
            before.DistanceOptions.DistanceUnitsToUse = DistanceOptions.DistanceUnits.Miles;
            before.CurrentSportType = SportType.Sailing;
            using (MainOptionsForm form = new MainOptionsForm())
            {
                form.Show();
                SimpleContainerControl oldPages = Find<SimpleContainerControl>(form);
                // The timer answers Yes to the YesNoForm that opening the Reset page raises.
                using (Answer<YesNoForm>(f => f.DialogResult = DialogResult.Yes))
                    form.ShowOption(OptionPage.Reset);
                Assert.NotSame(before, AllOptions.Instance);
                Assert.Equal(SportType.RoadCycling, AllOptions.Instance.CurrentSportType);
                Assert.Equal(DistanceOptions.DistanceUnits.Kilometres, AllOptions.Instance.DistanceOptions.DistanceUnitsToUse);
                // The pages may be rebuilt only after queued messages run, so the test pumps for
                // up to 5 s until a different container is found.
                Assert.True(PumpUntil(() => Find<SimpleContainerControl>(form) != oldPages, 5));
                Assert.IsType<AllOptionsPanel>(Shown(Find<SimpleContainerControl>(form)));
                form.ShowOption(OptionPage.Units);
                // The rebuilt Units page must read the new options and show kilometres, not the
                // Miles set before the reset.
                ComboBox distance = Field<ComboBox>(Find<UnitsPanel>(form), "comboBoxDistance");
                Assert.Equal(LocalText.Get("kilometres"), distance.Text);
            }
        }

        /// <summary>
        /// The page on screen is the first child of the container's private panelSubControls; a
        /// rename of that field breaks every caller.
        /// </summary>
        private static Control Shown(SimpleContainerControl pages)
        {
            return Field<Panel>(pages, "panelSubControls").Controls[0];
        }

        [Fact]
        public void ColourChangesRecolourEveryPageLive()
        {
            using (MainOptionsForm form = new MainOptionsForm())
            {
                AllOptions.Instance.AppearanceOptions.BackColorName = "Navy";
                AllOptions.Instance.AppearanceOptions.ForeColorName = "Yellow";
                // The colours are set by name after the form exists, so ResetColors has to push
                // them to pages already built.
                form.ResetColors();
                SimpleContainerControl pages = Find<SimpleContainerControl>(form);
                form.ShowOption(OptionPage.Sound);
                Control sound = Shown(pages);
                Assert.Equal(System.Drawing.Color.Navy, sound.BackColor);
                // The first child of the page takes the fore colour, showing that recolouring
                // reaches nested controls and not just the page.
                Assert.Equal(System.Drawing.Color.Yellow, sound.Controls[0].ForeColor);
            }
        }

        [Fact]
        public void TextsComeFromTheChosenLanguageTableWithEnglishBehind()
        {
            // With the default empty language the English text is used, and a key with no entry
            // comes back unchanged.
            Assert.Equal("Distance", LocalText.Get("Distance"));
            Assert.Equal("NoSuchKey", LocalText.Get("NoSuchKey"));
            string dir = Path.GetDirectoryName(typeof(LocalText).Assembly.Location);
            // Each line of the table is key=value; this one has only Distance.
            File.WriteAllText(Path.Combine(dir, "test-nl.lang"), "Distance=Afstand\n");
            try
            {
                AllOptions.Instance.AppearanceOptions.Language = "test-nl";
                // Changing Language alone is not checked; the assertions rely on CheckDynamic to
                // load the new table.
                LocalText.CheckDynamic();
                Assert.Equal("Afstand", LocalText.Get("Distance"));
                // Time has no entry in the test table, so the English text shows through.
                Assert.Equal("Time", LocalText.Get("Time"));
                AllOptions.Instance.AppearanceOptions.Language = "missing";
                // A language with no file falls back to English for every key.
                LocalText.CheckDynamic();
                Assert.Equal("Distance", LocalText.Get("Distance"));
            }
            finally
            {
                File.Delete(Path.Combine(dir, "test-nl.lang"));
                // LocalText is static, so the language must be reset and reloaded or later tests
                // would see the test table.
                AllOptions.Instance.AppearanceOptions.Language = string.Empty;
                LocalText.CheckDynamic();
            }
        }

        [Fact]
        public void SpeedPaceAndElevationFollowTheChosenUnits()
        {
            SportSpecificOptions running = AllOptions.Instance.GetOptionsFor(SportType.Running);
            SportSpecificOptions cycling = AllOptions.Instance.GetOptionsFor(SportType.RoadCycling);
            // 10 m/s × 3.6 = 36 km/h.
            Assert.Equal(36, ConversionTools.ConvertSpeedToLocalUnitPerHourSpeed(10), 6);
            // Running shows pace: 60 min ÷ 12 km/h = 5 min/km.
            Assert.Equal(5, ConversionTools.ConvertSpeedUnitsPerHourToPaceOrSpeed(running, 12), 6);
            // Zero speed gives 0 rather than an infinite pace.
            Assert.Equal(0, ConversionTools.ConvertSpeedUnitsPerHourToPaceOrSpeed(running, 0));
            // Cycling shows speed, so 12 passes through unchanged.
            Assert.Equal(12, ConversionTools.ConvertSpeedUnitsPerHourToPaceOrSpeed(cycling, 12));
            Assert.Equal("min/km", ConversionTools.GetPaceOrSpeedUnitsName(running));

            AllOptions.Instance.DistanceOptions.DistanceUnitsToUse = DistanceOptions.DistanceUnits.Miles;
            AllOptions.Instance.ElevationOptions.ElevationUnitsToUse = ElevationOptions.ElevationUnits.Feet;
            // 10 m/s × 3600 s ÷ 1609.344 m ≈ 22.3694 mph, within the 4-place tolerance.
            Assert.Equal(22.3695, ConversionTools.ConvertSpeedToLocalUnitPerHourSpeed(10), 4);
            Assert.Equal("mph", ConversionTools.GetPaceOrSpeedUnitsName(cycling));
            // 100 m × 3.28084 = 328.084 ft.
            Assert.Equal(328.084, ConversionTools.ConvertElevation(100), 3);
            Assert.Equal("feet", ConversionTools.GetElevationText());
        }
    }
}
