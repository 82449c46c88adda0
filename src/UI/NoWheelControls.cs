namespace ChequePrinter.UI;

/// <summary>Forwards wheel events so the settings view scrolls instead
/// of a hovered numeric/combo control silently changing its value.</summary>
internal static class WheelScroll
{
    /// <summary>
    /// Marks the event handled so the control's own wheel handling is skipped. The nearest ancestor
    /// with a visible vertical scrollbar scrolls instead.
    /// </summary>
    public static void Forward(Control c, MouseEventArgs e)
    {
        if (e is HandledMouseEventArgs h) h.Handled = true;
        for (var p = c.Parent; p != null; p = p.Parent)
            if (p is ScrollableControl s && s.VerticalScroll.Visible)
            {
                // AutoScrollPosition reads back negative but is set with positive offsets, hence
                // the negation. Example: scrolled 300 px with Delta 120 becomes 180, which moves
                // up.
                s.AutoScrollPosition = new Point(-s.AutoScrollPosition.X,
                    -s.AutoScrollPosition.Y - e.Delta);
                break;
            }
    }
}

internal class NoWheelNumeric : NumericUpDown
{
    protected override void OnMouseWheel(MouseEventArgs e) => WheelScroll.Forward(this, e);
}

internal class NoWheelCombo : ComboBox
{
    protected override void OnMouseWheel(MouseEventArgs e) => WheelScroll.Forward(this, e);
}
