/*
 * Checks the cheque as it is drawn. The preview and the printed PDF page are scanned pixel by
 * pixel against each field's box from the BDO layout, and further tests cover print validation,
 * shortcuts and the background image. Filled gives a window on fresh settings with a fixed payee,
 * amount and date. Preview paints the canvas onto a bitmap, and Printed prints through the PDF
 * printer and rasterises the result with pdftoppm. AssertFieldsAt turns each dark pixel into
 * millimetres and requires it to fall inside some box, and it requires every box to get ink.
 */
using System.Drawing.Printing;
using ChequePrinter.Models;
using ChequePrinter.Services;
using ChequePrinter.UI;
using static ChequePrinter.Tests.Harness;

namespace ChequePrinter.Tests;

public class ChequeTests
{
    /// <summary>
    /// Pixels per millimetre at 96 dpi: 96 / 25.4 is about 3.78, so 10 mm spans about 37.8 px.
    /// </summary>
    private const float PxPerMm = 96 / 25.4f;

    private static MainForm Filled(bool crossed = true)
    {
        FreshSettings();
        var f = Window();
        Get<TextBox>(f, "txtPayee").Text = "JUAN DELA CRUZ";
        Get<NumericUpDown>(f, "numAmount").Value = 1234.50m;
        Get<DateTimePicker>(f, "dtpDate").Value = new DateTime(2024, 3, 15);
        Get<CheckBox>(f, "chkCross").Checked = crossed;
        return f;
    }

    /// <summary>The preview as the canvas paints it, at scale 1 on a 96 dpi bitmap.</summary>
    private static Bitmap Preview(MainForm f)
    {
        // Fit is switched off so that the fixed scale of 1 holds, and the picture then matches
        // PxPerMm in AssertFieldsAt.
        Get<CheckBox>(f, "chkFit").Checked = false;
        Get<NumericUpDown>(f, "numScale").Value = 1m;
        var bmp = new Bitmap(800, 300);
        using var g = Graphics.FromImage(bmp);
        g.Clear(Color.White);
        // Paints through the form's own paint handler, by reflection, onto the bitmap's Graphics,
        // with a clip rectangle that covers the whole bitmap.
        Call(f, "Canvas_Paint", null, new PaintEventArgs(g, new Rectangle(0, 0, 800, 300)));
        return bmp;
    }

    /// <summary>
    /// The printed page: the window prints to the virtual PDF printer (README), and the PDF it
    /// leaves in ~/PDF is turned into a 96 dpi picture.
    /// </summary>
    private static Bitmap Printed(MainForm f)
    {
        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        Directory.CreateDirectory(dir);
        // The PDFs already in the folder are noted, so the new one can be found by set difference.
        var before = Directory.GetFiles(dir, "*.pdf");
        Get<ChequeSettings>(f, "cfg").PrinterName = "PDF";
        // The printer is named before ApplyPaper runs, so the document is set up for that printer
        // before Print.
        Call(f, "ApplyPaper");
        Get<PrintDocument>(f, "doc").Print();
        string? pdf = null;
        // Waits up to 60 seconds for a PDF that was not there before.
        Until(() => (pdf = Directory.GetFiles(dir, "*.pdf").Except(before).FirstOrDefault()) != null, 60);
        // The file can appear before it is fully written, so the pause gives the printer time to
        // finish before pdftoppm reads it.
        Thread.Sleep(1000);
        var png = Path.Combine(Path.GetTempPath(), "cheque-page");
        // With -singlefile, pdftoppm writes only the first page, to png + ".png", at 96 dpi to
        // match PxPerMm.
        System.Diagnostics.Process.Start("pdftoppm", $"-r 96 -png -singlefile \"{pdf}\" {png}")!.WaitForExit();
        using var page = new Bitmap(png + ".png");
        // The page is copied into a new Bitmap so that disposing the loaded one releases the file.
        return new Bitmap(page);
    }

    /// <summary>
    /// Only dark pixels count, with every channel under 110, so light antialiased edges and the red
    /// ruler are not ink.
    /// </summary>
    private static bool Ink(Color c) => c.R < 110 && c.G < 110 && c.B < 110;

    /// <summary>
    /// Each field's box (in mm, moved right by dx) holds ink, and no ink lies outside them: a
    /// missing field or one off its position fails.
    /// </summary>
    private static void AssertFieldsAt(Bitmap bmp, ChequeSettings c, float dx, bool crossed = true)
    {
        // The box heights of 6, 7 and 6 mm are fixed here, while the widths come from the layout.
        var boxes = new List<RectangleF>
        {
            new((float)c.Payee.X, (float)c.Payee.Y, (float)c.PayeeWidthMm, 6),
            new((float)c.AmountFigures.X, (float)c.AmountFigures.Y, (float)c.AmountFiguresWidthMm, 7),
            new((float)c.AmountWords.X, (float)c.AmountWords.Y, (float)c.AmountWordsWidthMm, 6),
        };
        // "03 15 2024": cells of 5 mm with a 2 mm gap between the groups.
        foreach (float x in new[] { 0f, 5, 12, 17, 24, 29, 34, 39 })
            boxes.Add(new((float)c.Date.X + x, (float)c.Date.Y, 5, 6));
        // The crossing box is added only for a crossed cheque, so any crossing ink on an uncrossed
        // one fails the check.
        if (crossed) boxes.Add(new((float)c.Crossing.X, (float)c.Crossing.Y, 21, 16));

        // One flag per box, all false at the start.
        var inked = boxes.Select(b => false).ToArray();
        for (int y = 0; y < bmp.Height; y++)
            for (int x = 0; x < bmp.Width; x++)
            {
                if (!Ink(bmp.GetPixel(x, y))) continue;
                // The pixel is turned into millimetres with dx taken off, so a shifted page maps
                // back onto the layout. For example, at dx 3 a pixel at x 378 gives 100 - 3 = 97
                // mm.
                float mx = x / PxPerMm - dx, my = y / PxPerMm;
                // Each box is grown by 0.6 mm on every side to allow for antialiasing, and the
                // first box that contains the point gets it.
                int i = boxes.FindIndex(b => RectangleF.Inflate(b, 0.6f, 0.6f).Contains(mx, my));
                Assert.True(i >= 0, $"ink outside every field at {mx:0.0} x {my:0.0} mm");
                inked[i] = true;
            }
        // Every box must have received at least one dark pixel.
        Assert.All(inked, Assert.True);
    }

    [Fact]
    public void PreviewDrawsEachFieldAtItsLayoutPosition()
    {
        using var f = Filled();
        using var bmp = Preview(f);
        // A dx of 0 is used because the preview has no left spacer.
        AssertFieldsAt(bmp, ProfileStore.Load("BDO"), 0);
        // The ruler's "10" stands just right of the 10 cm tick, and nothing red just left of it.
        bool Red(float x0, float x1) =>
            Enumerable.Range((int)(x0 * PxPerMm), (int)((x1 - x0) * PxPerMm)).Any(x =>
                Enumerable.Range((int)(3.6f * PxPerMm), 9).Any(y => bmp.GetPixel(x, y) is { R: > 180, G: < 140 }));
        // Red scans rows from 3.6 mm down for 9 px and counts a pixel as red when R is above 180
        // and G is below 140.
        Assert.True(Red(100.3f, 103f) && !Red(92f, 99.7f));
    }

    [Fact]
    public void PrintedPageHasTheSameFieldsMovedByTheLeftSpacer()
    {
        using var f = Filled(crossed: false);
        using var bmp = Printed(f);
        // The page size fixes the pixel-to-millimetre scale that AssertFieldsAt relies on.
        Assert.Equal((767, 283), (bmp.Width, bmp.Height));   // 203 x 75 mm
        // On paper every field sits 3 mm right of its layout position.
        AssertFieldsAt(bmp, ProfileStore.Load("BDO"), 3, crossed: false);
    }

    [Fact]
    public void PrintStopsOnAnEmptyPayeeOrAZeroAmount()
    {
        using var f = Filled();
        Get<TextBox>(f, "txtPayee").Text = "   ";
        // A payee of only spaces counts as empty, and the single message box it opens is answered
        // OK.
        Assert.Equal(new[] { "Enter payee." }, Answering(() => Call(f, "DoPrint"), _ => DialogResult.OK));
        Get<TextBox>(f, "txtPayee").Text = "X";
        Get<NumericUpDown>(f, "numAmount").Value = 0;
        // Once the payee is filled in, a zero amount is the next thing refused.
        Assert.Equal(new[] { "Enter amount." }, Answering(() => Call(f, "DoPrint"), _ => DialogResult.OK));
    }

    [Fact]
    public void NewChequeClearsTheInputsAndShortcutsToggleCrossingAndGuide()
    {
        using var f = Filled();
        // Ctrl+N empties the payee and amount and resets the date to today, and crossing stays
        // checked.
        Press(f, Keys.Control | Keys.N);
        Assert.Equal(("", 0m, DateTime.Today), (Get<TextBox>(f, "txtPayee").Text, Get<NumericUpDown>(f, "numAmount").Value, Get<DateTimePicker>(f, "dtpDate").Value.Date));
        Assert.True(Get<CheckBox>(f, "chkCross").Checked);
        // Ctrl+K turns crossing off and Ctrl+G turns the guide on.
        Press(f, Keys.Control | Keys.K);
        Press(f, Keys.Control | Keys.G);
        Assert.Equal((false, true), (Get<CheckBox>(f, "chkCross").Checked, Get<CheckBox>(f, "chkGuide").Checked));
    }

    [Fact]
    public void ChosenImageShowsUnderThePreviewUntilRemoved()
    {
        FreshSettings();
        var path = Path.Combine(SettingsDir, "blue.png");
        using (var img = new Bitmap(20, 10))
        {
            using (var g = Graphics.FromImage(img)) g.Clear(Color.Blue);
            img.Save(path);
        }
        // List is called before Save, as on the other tests that prepare a fresh folder, so the
        // BDO saved next is the one the window opens on.
        ProfileStore.List();
        // A blank layout with only the image path is saved. The 20 x 10 blue picture is expected
        // to cover pixel (400, 250) of the preview, far beyond its own size.
        ProfileStore.Save("BDO", new ChequeSettings { BackgroundImagePath = path });
        using var f = Window();
        using (var bmp = Preview(f))
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(400, 250).ToArgb());
        Call(f, "RemoveImage");
        // RemoveImage clears the path in the saved layout as well as in the window.
        Assert.Equal("", ProfileStore.Load("BDO").BackgroundImagePath);
        using (var bmp = Preview(f))
            Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(400, 250).ToArgb());
    }
}
