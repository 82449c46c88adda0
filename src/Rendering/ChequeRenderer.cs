/*
 * Draws one cheque's text and marks onto a Graphics whose world unit is a millimetre. Render draws
 * the optional guide boxes, the date one character per cell, the payee, the amount in figures and
 * in words, and then the optional crossing. Fields that are given a maximum width shrink their
 * font until the text fits. DrawDate and DrawGuide both place cells through DateCells, so the
 * guide boxes line up with the printed date characters. DrawRuler draws a separate calibration
 * ruler.
 */
using System.Globalization;
using ChequePrinter.Models;
using ChequePrinter.Services;

namespace ChequePrinter.Rendering;

/// <summary>
/// Draws cheque fields from ChequeSettings positions, which are millimetre values. The caller's
/// Graphics must therefore have a transform that makes one world unit a millimetre. OffsetXMm/
/// OffsetYMm shift every field but not the ruler or the guide border.
/// </summary>
public sealed class ChequeRenderer
{
    private readonly ChequeSettings cfg;
    private readonly ChequeData data;

    /// <summary>
    /// These box heights in mm are shared by DrawFit and DrawGuide, so each guide box matches the
    /// rectangle its text is drawn into.
    /// </summary>
    private const float PayeeH = 6f;
    private const float FiguresH = 7f;
    private const float WordsH = 6f;

    /// <summary>
    /// Typographic format drops the default padding, so the measured width matches the drawn width.
    /// DrawFit copies it before changing any flags.
    /// </summary>
    private static readonly StringFormat Tight = StringFormat.GenericTypographic;

    public ChequeRenderer(ChequeSettings cfg, ChequeData data)
    {
        this.cfg = cfg;
        this.data = data;
    }

    public void DrawRuler(Graphics g)
    {
        using var rectPen = new Pen(Color.Red, 0.15f);
        using var lblFont = new Font("Arial", 2f, FontStyle.Regular, GraphicsUnit.World);
        // The rectangle is inset by the pen width to keep the right and bottom edges inside the
        // cheque area. The ruler ignores the offsets.
        g.DrawRectangle(rectPen, 0, 0, (float)cfg.ChequeWidthMm - 0.15f, (float)cfg.ChequeHeightMm - 0.15f);

        for (int x = 0; x <= (int)cfg.ChequeWidthMm; x++)
        {
            // Ticks are 4 mm long every 10 mm, 2.5 mm every 5 mm and 1.2 mm otherwise. Labels are
            // in centimetres, so x=30 is labelled "3". The left edge has ticks only.
            float h = x % 10 == 0 ? 4 : x % 5 == 0 ? 2.5f : 1.2f;
            g.DrawLine(rectPen, x, 0, x, h);
            if (x % 10 == 0 && x > 0)
                g.DrawString((x / 10).ToString(), lblFont, Brushes.Red, x + 0.3f, 3.5f);
        }
        for (int y = 0; y <= (int)cfg.ChequeHeightMm; y++)
        {
            float h = y % 10 == 0 ? 4 : y % 5 == 0 ? 2.5f : 1.2f;
            g.DrawLine(rectPen, 0, y, h, y);
        }
    }

    /// <summary>
    /// Converts points to millimetres because fonts are built in world units (mm). For example, 11
    /// pt * 25.4 / 72 ≈ 3.88 mm.
    /// </summary>
    private Font MakeFont(FieldPos p, float? sizePt = null) =>
        new Font(cfg.FontName, (sizePt ?? (float)p.FontSize) * 25.4f / 72f,
                 p.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.World);

    public void Render(Graphics g)
    {
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        float ox = (float)cfg.OffsetXMm, oy = (float)cfg.OffsetYMm;
        decimal amt = data.Amount;

        if (data.Guide)
            DrawGuide(g, ox, oy);

        DrawDate(g, ox, oy);
        DrawFit(g, data.Payee, cfg.Payee, ox, oy, (float)cfg.PayeeWidthMm, PayeeH, StringAlignment.Near);

        // Invariant "N2" turns 1234.5 into "1,234.50".
        string figures = amt.ToString("N2", CultureInfo.InvariantCulture);
        if (cfg.AsterisksAroundFigures)
            figures = "**" + figures + "**";
        DrawFit(g, figures, cfg.AmountFigures, ox, oy, (float)cfg.AmountFiguresWidthMm, FiguresH, StringAlignment.Center);

        DrawFit(g, AmountToWords.ToPesos(amt), cfg.AmountWords, ox, oy, (float)cfg.AmountWordsWidthMm, WordsH, StringAlignment.Near);

        if (data.Crossed)
            DrawCrossing(g, ox, oy);
    }

    private void DrawFit(Graphics g, string text, FieldPos p, float ox, float oy,
                         float maxW, float boxH, StringAlignment horiz)
    {
        // Starting at the configured size, each pass rebuilds the font 0.25 pt smaller until the
        // measured width fits maxW. For example, an 11 pt payee too wide at 11 and 10.75 is drawn
        // at 10.5. At 5 pt or below the loop stops without measuring, and NoWrap keeps any text
        // that is still too wide on one line.
        float size = (float)p.FontSize;
        Font? font = null;
        try
        {
            while (true)
            {
                font?.Dispose();
                font = MakeFont(p, size);
                if (size <= 5) break;
                if (g.MeasureString(text, font, PointF.Empty, Tight).Width <= maxW)
                    break;
                size -= 0.25f;
            }

            using var sf = new StringFormat(Tight)
            {
                Alignment = horiz,
                LineAlignment = StringAlignment.Far,
                FormatFlags = Tight.FormatFlags | StringFormatFlags.NoWrap
            };
            g.DrawString(text, font, Brushes.Black, new RectangleF((float)p.X + ox, (float)p.Y + oy, maxW, boxH), sf);
        }
        finally { font?.Dispose(); }
    }

    private List<(char ch, float x)> DateCells(string text, float x0)
    {
        // One cell per letter or digit. A run of other characters adds a single gap, and only
        // after a cell. So "12/05/2024" from x0=149.25 with 5 mm cells and 2 mm gaps puts cells at
        // 149.25, 154.25, 161.25, 166.25 and 173.25 onward.
        var cells = new List<(char, float)>();
        float x = x0;
        float w = (float)cfg.DateCharSpacingMm;
        float gap = (float)cfg.DateGroupGapMm;
        bool any = false;
        foreach (char c in text)
        {
            if (char.IsLetterOrDigit(c))
            {
                cells.Add((c, x));
                x += w;
                any = true;
            }
            else if (any)
            {
                x += gap;
                any = false;
            }
        }
        return cells;
    }

    private string DateText()
    {
        // An invalid custom format throws FormatException, which falls back to the default
        // pattern.
        try { return data.Date.ToString(cfg.DateFormat, CultureInfo.InvariantCulture); }
        catch (FormatException) { return data.Date.ToString("MM dd yyyy", CultureInfo.InvariantCulture); }
    }

    private void DrawDate(Graphics g, float ox, float oy)
    {
        using var font = MakeFont(cfg.Date);
        // Each character is centred in its own cell, whatever its glyph width.
        using var sf = new StringFormat(StringFormat.GenericTypographic)
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };
        float wCell = (float)cfg.DateCharSpacingMm;
        float hCell = (float)cfg.DateCellHeightMm;
        foreach (var (ch, cx) in DateCells(DateText(), (float)cfg.Date.X + ox))
            g.DrawString(ch.ToString(), font, Brushes.Black,
                         new RectangleF(cx, (float)cfg.Date.Y + oy, wCell, hCell), sf);
    }

    private void DrawCrossing(Graphics g, float ox, float oy)
    {
        float x = (float)cfg.Crossing.X + ox, y = (float)cfg.Crossing.Y + oy;
        using var pen = new Pen(Color.Black, 0.4f);
        // The two parallel 16 mm diagonals sit 5 mm apart. Their midpoints are (x+8, y+8) and
        // (x+13, y+8), so the text is centred at x+10.5 between them.
        g.DrawLine(pen, x, y + 16, x + 16, y);
        g.DrawLine(pen, x + 5, y + 16, x + 21, y);

        // Save/Restore keeps the rotation from affecting later drawing on the same Graphics.
        var st = g.Save();
        g.TranslateTransform(x + 10.5f, y + 8f);
        g.RotateTransform(-45f);
        using var font = MakeFont(cfg.Crossing);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString("A/C PAYEE ONLY", font, Brushes.Black, 0, 0, sf);
        g.Restore(st);
    }

    private void DrawGuide(Graphics g, float ox, float oy)
    {
        using var pen = new Pen(Color.Gray, 0.2f) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash };
        // The border ignores the offsets, while the date boxes reuse DateCells so they match the
        // drawn characters.
        g.DrawRectangle(pen, 0, 0, (float)cfg.ChequeWidthMm - 0.2f, (float)cfg.ChequeHeightMm - 0.2f);
        foreach (var (_, cx) in DateCells(DateText(), (float)cfg.Date.X + ox))
            g.DrawRectangle(pen, cx, (float)cfg.Date.Y + oy,
                            (float)cfg.DateCharSpacingMm, (float)cfg.DateCellHeightMm);
        void Box(FieldPos p, float w, float h) =>
            g.DrawRectangle(pen, (float)p.X + ox, (float)p.Y + oy, w, h);
        Box(cfg.Payee, (float)cfg.PayeeWidthMm, PayeeH);
        Box(cfg.AmountFigures, (float)cfg.AmountFiguresWidthMm, FiguresH);
        Box(cfg.AmountWords, (float)cfg.AmountWordsWidthMm, WordsH);
    }
}
