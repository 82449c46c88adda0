/*
 * Holds the shared colour palette and two factories for styled controls: small grey caption labels
 * placed at given coordinates, and flat buttons filled with the accent colour when primary or
 * white with a thin grey border otherwise.
 */
namespace ChequePrinter.UI;

internal static class Theme
{
    public static readonly Color Accent = Color.FromArgb(37, 99, 235);
    public static readonly Color AccentHover = Color.FromArgb(29, 78, 216);
    public static readonly Color Dark = Color.FromArgb(17, 24, 39);
    public static readonly Color Gray = Color.FromArgb(107, 114, 128);
    public static readonly Color Bg = Color.FromArgb(243, 244, 246);
    public static readonly Color Line = Color.FromArgb(229, 231, 235);

    public static Label Cap(string text, int x = 0, int y = 0) => new()
    {
        Text = text, Left = x, Top = y, AutoSize = true,
        Font = new Font("Segoe UI Semibold", 8f), ForeColor = Gray,
    };

    public static Button MakeButton(string text, bool primary, EventHandler click)
    {
        var b = new Button
        {
            Text = text, FlatStyle = FlatStyle.Flat, Cursor = Cursors.Hand,
            BackColor = primary ? Accent : Color.White,
            ForeColor = primary ? Color.White : Dark,
            Font = new Font("Segoe UI Semibold", 10f),
        };
        // Primary buttons drop the border and darken to AccentHover on mouse-over; others keep a
        // 1-pixel border and turn Bg on mouse-over.
        b.FlatAppearance.BorderSize = primary ? 0 : 1;
        b.FlatAppearance.BorderColor = Color.FromArgb(209, 213, 219);
        b.FlatAppearance.MouseOverBackColor = primary ? AccentHover : Bg;
        b.Click += click;
        return b;
    }
}
