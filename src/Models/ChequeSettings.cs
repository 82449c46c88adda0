/*
 * Layout settings for printing cheques. Lengths are in millimetres and font sizes in points.
 * Category and DisplayName attributes group and label the properties for editors that read
 * System.ComponentModel metadata. Each text field has a FieldPos, which ExpandableObjectConverter
 * lets an editor open into X, Y, size and bold. ChequeRenderer reads these values, adding
 * OffsetXMm/OffsetYMm to every field position.
 */
using System.ComponentModel;

namespace ChequePrinter.Models;

public class ChequeSettings
{
    [Category("Paper")]
    public double ChequeWidthMm { get; set; } = 203;

    [Category("Paper")]
    public double ChequeHeightMm { get; set; } = 75;

    [Category("Paper")]
    public string PrinterName { get; set; } = "EPSON LX-310 ESC/P";

    [Category("Calibration"), DisplayName("Printer left spacer (mm) - print only")]
    public double PrinterLeftSpacerMm { get; set; } = 3;

    [Category("Calibration"), DisplayName("Offset Left-Right (mm)")]
    public double OffsetXMm { get; set; }

    [Category("Calibration"), DisplayName("Offset Up-Down (mm)")]
    public double OffsetYMm { get; set; }

    [Category("Font")]
    public string FontName { get; set; } = "Arial";

    /// <summary>
    /// X is the left edge of the first date cell and Y is the top of the cell row.
    /// </summary>
    [Category("Date")] public FieldPos Date { get; set; } = new(149.25, 10, 10, true);

    /// <summary>
    /// A custom .NET date format. If it is invalid, the renderer falls back to "MM dd yyyy".
    /// Characters that are not letters or digits become group gaps, not cells.
    /// </summary>
    [Category("Date")] public string DateFormat { get; set; } = "MM dd yyyy";
    /// <summary>
    /// Each letter or digit moves the next cell right by this much. "MM dd yyyy" with 5 mm cells
    /// and 2 mm gaps puts the last cell 7×5+2×2 = 39 mm right of X.
    /// </summary>
    [Category("Date"), DisplayName("Cell width (mm)")]
    public double DateCharSpacingMm { get; set; } = 5;
    [Category("Date"), DisplayName("Gap between MM/DD/YYYY (mm)")]
    public double DateGroupGapMm { get; set; } = 2;

    [Category("Date"), DisplayName("Cell height (mm)")]
    public double DateCellHeightMm { get; set; } = 6;

    /// <summary>
    /// X/Y is the top-left of a box PayeeWidthMm wide and 6 mm high. The font shrinks until the
    /// text fits that width.
    /// </summary>
    [Category("Payee")] public FieldPos Payee { get; set; } = new(30, 18, 11, true);
    [Category("Payee"), DisplayName("Max width (mm)")]
    public double PayeeWidthMm { get; set; } = 108;

    [Category("Amount (Figures)"), DisplayName("Amount (Figures)")] public FieldPos AmountFigures { get; set; } = new(146.25, 17, 12, true);
    [Category("Amount (Figures)"), DisplayName("Max width (mm)")]
    public double AmountFiguresWidthMm { get; set; } = 45;
    /// <summary>
    /// When set, the figures are wrapped as "**1,234.50**".
    /// </summary>
    [Category("Amount (Figures)")]
    public bool AsterisksAroundFigures { get; set; } = false; 

    [Category("Amount (Words)"), DisplayName("Amount (Words)")] public FieldPos AmountWords { get; set; } = new(22, 25.5, 10, true);
    [Category("Amount (Words)")]
    [DisplayName("Max width (mm)")]
    public double AmountWordsWidthMm { get; set; } = 170.25;

    [Category("A/C Payee (Crossing)")]
    public FieldPos Crossing { get; set; } = new(8, 6, 7, true);

    [Category("Preview")]
    public double PreviewScale { get; set; } = 1.48;

    [Category("Preview")]
    public string BackgroundImagePath { get; set; } = "";
}

/// <summary>
/// ExpandableObjectConverter lets an editor show the four members of each position as nested rows.
/// </summary>
[TypeConverterAttribute(typeof(ExpandableObjectConverter))]
public class FieldPos
{
    public FieldPos() { }
    public FieldPos(double x, double y, double size = 11, bool bold = false)
    { X = x; Y = y; FontSize = size; Bold = bold; }

    [DisplayName("Left-Right (X)")] 
    public double X { get; set; }

    [DisplayName("Up-Down (Y)")]
    public double Y { get; set; }

    public double FontSize { get; set; } = 11;
    public bool Bold { get; set; }

    /// <summary>
    /// Bold is left out of this summary text.
    /// </summary>
    public override string ToString() => $"L-R={X}, U-D={Y}, {FontSize}pt";
}
