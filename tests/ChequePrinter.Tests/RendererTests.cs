/*
 * Checks ChequeRenderer's drawing rules on a 2100 x 800 bitmap at 10 px per millimetre, with the
 * date fixed at 15 March 2024. Ink gives the box of dark pixels inside a millimetre band, and the
 * tests compare those boxes. A long payee shrinks to fit but not below 5 points, date characters
 * sit in cells, a bad date format falls back, and asterisks widen the figures.
 */
using ChequePrinter.Models;
using ChequePrinter.Rendering;

namespace ChequePrinter.Tests;

/// <summary>The renderer's rules, drawn at 10 px a millimetre.</summary>
public class RendererTests
{
    private static readonly DateTime Day = new(2024, 3, 15);

    private static Bitmap Draw(ChequeSettings cfg, string payee = "", decimal amount = 0m)
    {
        var bmp = new Bitmap(2100, 800);
        using var g = Graphics.FromImage(bmp);
        g.Clear(Color.White);
        // Drawing happens in millimetre units, with one unit becoming 10 pixels.
        g.ScaleTransform(10, 10);
        new ChequeRenderer(cfg, new ChequeData(payee, Day, amount)).Render(g);
        return bmp;
    }

    /// <summary>The inked columns (left, right) and rows (top, bottom), in pixels, inside a mm band.</summary>
    private static (int L, int R, int T, int B) Ink(Bitmap bmp, float x0, float x1, float y0, float y1)
    {
        // An R of -1 means no ink was found.
        int l = int.MaxValue, r = -1, t = int.MaxValue, b = -1;
        for (int y = (int)(y0 * 10); y < (int)(y1 * 10); y++)
            for (int x = (int)(x0 * 10); x < Math.Min(bmp.Width, (int)(x1 * 10)); x++)
                if (bmp.GetPixel(x, y).R < 110)
                    (l, r, t, b) = (Math.Min(l, x), Math.Max(r, x), Math.Min(t, y), Math.Max(b, y));
        return (l, r, t, b);
    }

    private static (int L, int R, int T, int B) Payee(ChequeSettings c, string text, double size)
    {
        c.Payee.FontSize = size;
        using var bmp = Draw(c, text);
        // The payee band runs 0 to 140 mm across and 18 to 24 mm down.
        return Ink(bmp, 0, 140, 18, 24);
    }

    [Fact]
    public void LongPayeeShrinksToFitItsWidth()
    {
        var c = new ChequeSettings();
        var full = Payee(c, "JUAN", 11);
        var shrunk = Payee(c, "JUAN DELA CRUZ SANTOS REYES MENDOZA GARCIA TORRES VILLANUEVA", 11);
        // Letter height drops by more than 3 px, which is 0.3 mm.
        Assert.True(shrunk.B - shrunk.T < full.B - full.T - 3, "smaller letters");
        Assert.InRange(shrunk.R, 1300, 1380);       // fills most of the 108 mm from 30 mm
    }

    [Fact]
    public void ShrinkingStopsAtFivePoints()
    {
        var c = new ChequeSettings();
        var five = Payee(c, "JUAN", 5);
        // 300 Ws cannot fit even at 5 points, so they come out at 5-point height, give or take a
        // pixel.
        var floor = Payee(c, new string('W', 300), 11);
        // A size set below 5 is kept, because the floor limits only shrinking.
        var small = Payee(c, new string('W', 300), 4);
        var four = Payee(c, "JUAN", 4);
        Assert.InRange(floor.B - floor.T, five.B - five.T - 1, five.B - five.T + 1);
        Assert.InRange(small.B - small.T, four.B - four.T - 1, four.B - four.T + 1);
        Assert.True(four.B - four.T < five.B - five.T);
    }

    [Fact]
    public void DateCharactersGetCellsWithAGapBetweenGroups()
    {
        var c = new ChequeSettings();
        using var bmp = Draw(c);
        float x0 = (float)c.Date.X;
        foreach (float cell in new[] { 0f, 5, 12, 17, 24, 29, 34, 39 })
            Assert.True(Ink(bmp, x0 + cell, x0 + cell + 5, 10, 16).R >= 0, $"a character in the cell at {cell} mm");
        // The gaps at 10 and 22 mm, between the groups, stay empty.
        foreach (float gap in new[] { 10f, 22 })
            Assert.Equal(-1, Ink(bmp, x0 + gap - 0.5f, x0 + gap + 2.5f, 10, 16).R);
        // There is nothing beyond the eighth cell.
        Assert.Equal(-1, Ink(bmp, x0 + 44, 210, 10, 16).R);
    }

    [Fact]
    public void InvalidDateFormatFallsBackToMonthDayYear()
    {
        var c = new ChequeSettings();
        using var good = Draw(c);
        // A lone "%" is not a usable format string, so the date rows from 10 to 16 mm must match
        // the default drawing, sampled every 2 px.
        c.DateFormat = "%";
        using var bad = Draw(c);
        for (int x = 0; x < good.Width; x += 2)
            for (int y = 100; y < 160; y += 2)
                Assert.Equal(good.GetPixel(x, y), bad.GetPixel(x, y));
    }

    [Fact]
    public void AsterisksStandAroundTheFigures()
    {
        var c = new ChequeSettings();
        using var plain = Draw(c, amount: 1234.5m);
        c.AsterisksAroundFigures = true;
        using var starred = Draw(c, amount: 1234.5m);
        // The figures band runs from 146 to 192 mm.
        var p = Ink(plain, 146, 192, 17, 24);
        var s = Ink(starred, 146, 192, 17, 24);
        // The starred figures are more than 20 px (2 mm) wider on each side.
        Assert.True(s.L < p.L - 20 && s.R > p.R + 20, "wider on both sides");
    }
}
