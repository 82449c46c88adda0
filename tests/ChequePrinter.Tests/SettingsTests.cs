/*
 * Tests that the settings panel edits the live layout, saves the profile and redraws the canvas.
 * They also check the order of its section headers and rows, and how its editors treat
 * out-of-range and minimum values. Rows and Editor read the panel's grid back as (label, editor)
 * pairs, so each test can find a control by its section header and label text.
 */
using ChequePrinter.Models;
using ChequePrinter.Services;
using ChequePrinter.UI;
using static ChequePrinter.Tests.Harness;

namespace ChequePrinter.Tests;

public class SettingsTests
{
    /// <summary>The section headers and the rows (label, editor) of the panel, in order.</summary>
    private static List<(string Label, Control? Editor)> Rows(SettingsPanel p)
    {
        // Each row has its label text in column 0 and its editor in column 1; a header row has
        // nothing in column 1, so its editor is null.
        var table = Get<TableLayoutPanel>(p, "table");
        return Enumerable.Range(0, Get<int>(p, "row"))
            .Select(r => (table.GetControlFromPosition(0, r)!.Text, table.GetControlFromPosition(1, r)))
            .ToList();
    }

    private static Control Editor(SettingsPanel p, string section, string label)
    {
        var rows = Rows(p);
        // If the section is missing, FindIndex gives -1, so Skip(0) searches the label from the
        // first row.
        int from = rows.FindIndex(r => r.Label == section);
        // Skipping past the header means a label shared by several sections resolves to the copy
        // under this section; First throws if no such label follows it.
        return rows.Skip(from + 1).First(r => r.Label == label).Editor!;
    }

    [Fact]
    public void AnEditLandsInTheLayoutIsSavedAndRedrawn()
    {
        FreshSettings();
        using var f = Window();
        Press(f, Keys.Control | Keys.I);
        Assert.False(Get<SplitContainer>(f, "split").Panel2Collapsed);
        var panel = Get<SettingsPanel>(f, "settings");
        // Fit is turned off so the canvas width follows the cheque width and is not scaled to the
        // window.
        Get<CheckBox>(f, "chkFit").Checked = false;
        var canvas = Get<Panel>(f, "canvas");
        int width = canvas.Width;

        ((NumericUpDown)Editor(panel, "PAYEE", "Left-Right (X)")).Value = 40.5m;
        ((NumericUpDown)Editor(panel, "PAPER", "Cheque Width (mm)")).Value = 406;
        Assert.Equal(40.5, Get<ChequeSettings>(f, "cfg").Payee.X);
        // Loading from ProfileStore again shows the edit was written to the saved BDO profile, not
        // only to the in-memory settings.
        Assert.Equal((40.5, 406.0), (ProfileStore.Load("BDO").Payee.X, ProfileStore.Load("BDO").ChequeWidthMm));
        // The canvas is expected to be about twice its old width after the width edit, with 2
        // pixels allowed for rounding.
        Assert.InRange(canvas.Width, 2 * width - 2, 2 * width + 2);
    }

    [Fact]
    public void PanelFollowsTheSectionsAndSplitsPositionsIntoFourRows()
    {
        var p = new SettingsPanel();
        p.Bind(new ChequeSettings());
        // Header rows are the ones without an editor.
        var headers = Rows(p).Where(r => r.Editor is null).Select(r => r.Label);
        Assert.Equal(new[] { "CALIBRATION", "PAYEE", "AMOUNT (FIGURES)", "AMOUNT (WORDS)", "DATE", "A/C PAYEE (CROSSING)", "FONT", "PAPER" }, headers);
        var payee = Rows(p).SkipWhile(r => r.Label != "PAYEE").Skip(1).Take(5).Select(r => r.Label);
        Assert.Equal(new[] { "Left-Right (X)", "Up-Down (Y)", "Font size (pt)", "Bold", "Max width (mm)" }, payee);
        Assert.Contains(Rows(p), r => r.Label == "Date Format" && r.Editor is TextBox);
        Assert.DoesNotContain(Rows(p), r => r.Label == "Preview Scale");
    }

    [Fact]
    public void EditorsClampStoredValuesAndSizesKeepTheirFloor()
    {
        var cfg = new ChequeSettings { OffsetXMm = 5000 };
        var p = new SettingsPanel();
        p.Bind(cfg);
        int changes = 0;
        p.Changed += () => changes++;
        var offset = (NumericUpDown)Editor(p, "CALIBRATION", "Offset Left-Right (mm)");
        // A stored 5000 is above the editor's 1000 maximum, so the editor shows 1000. The settings
        // keep 5000 and Changed never fires, so binding does not write the clamped value back.
        Assert.Equal((1000m, 5000.0, 0), (offset.Value, cfg.OffsetXMm, changes));
        var width = (NumericUpDown)Editor(p, "PAPER", "Cheque Width (mm)");
        Assert.Equal((20m, 1m), (width.Minimum, width.Increment));
    }
}
