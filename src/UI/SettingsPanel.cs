/*
 * Builds a scrolling form of editors from the writable properties of a ChequeSettings object and
 * writes each edit straight back into that object. Bind discards the previous controls, groups
 * properties by their Category attribute in the fixed Sections order, and adds a header per
 * non-empty group and one labelled editor row per property. Each editor's change handler sets the
 * property and then raises Changed.
 */
using System.ComponentModel;
using System.Drawing.Printing;
using System.Reflection;
using ChequePrinter.Models;

namespace ChequePrinter.UI;

public class SettingsPanel : Panel
{
    public event Action? Changed;

    /// <summary>
    /// Properties whose Category is missing or not one of these names get no editor.
    /// </summary>
    private static readonly string[] Sections =
        ["Calibration", "Payee", "Amount (Figures)", "Amount (Words)", "Date", "A/C Payee (Crossing)", "Font", "Paper"];

    private ChequeSettings cfg = null!;
    private TableLayoutPanel table = null!;
    /// <summary>
    /// Next free table row; Header and Row place controls here and then advance it.
    /// </summary>
    private int row;

    public SettingsPanel()
    {
        AutoScroll = true;
        BackColor = Color.White;
        Padding = new Padding(16, 0, 16, 16);
    }

    public void Bind(ChequeSettings settings)
    {
        cfg = settings;
        SuspendLayout();
        // The control list is copied first because Controls changes while items are removed; each
        // removed control is disposed.
        foreach (Control c in Controls.Cast<Control>().ToList())
        {
            Controls.Remove(c);
            c.Dispose();
        }

        table = new TableLayoutPanel
        {
            Dock = DockStyle.Top,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            ColumnCount = 2,
        };
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55f));
        table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45f));
        row = 0;

        var props = typeof(ChequeSettings).GetProperties()
            .Where(p => p.CanWrite).ToList();
        foreach (var section in Sections)
        {
            var inSection = props.Where(p =>
                p.GetCustomAttribute<CategoryAttribute>()?.Category == section).ToList();
            if (inSection.Count == 0) continue;
            Header(section);
            foreach (var p in inSection) AddProperty(p);
        }

        Controls.Add(table);
        ResumeLayout();
    }

    private void AddProperty(PropertyInfo p)
    {
        var label = Title(p);
        var value = p.GetValue(cfg);

        if (p.PropertyType == typeof(FieldPos))
        {
            // A null position is replaced by a new FieldPos and stored on cfg before the four
            // editors capture fp and write into it.
            var fp = (FieldPos)(value ?? new FieldPos());
            p.SetValue(cfg, fp);
            Row("Left-Right (X)", NumEditor(fp.X, v => fp.X = v, 2, .25, -1000, 1000));
            Row("Up-Down (Y)", NumEditor(fp.Y, v => fp.Y = v, 2, .25, -1000, 1000));
            Row("Font size (pt)", NumEditor(fp.FontSize, v => fp.FontSize = v, 1, .5, 4, 72));
            Row("Bold", CheckEditor(fp.Bold, v => fp.Bold = v));
            return;
        }
        if (p.PropertyType == typeof(double))
        {
            // Doubles named with the Cheque prefix step by 1 from a minimum of 20; other doubles
            // step by 0.25 from -1000. Both stop at 1000.
            bool mm = p.Name.StartsWith("Cheque");
            Row(label, NumEditor((double)value!, v => p.SetValue(cfg, v),
                2, mm ? 1 : .25, mm ? 20 : -1000, 1000));
            return;
        }
        if (p.PropertyType == typeof(bool)) { Row(label, CheckEditor((bool)value!, v => p.SetValue(cfg, v))); return; }
        // Printer and font names are matched by name before the generic string case; the printer
        // list accepts typed names, the font list only allows picking.
        if (p.Name == "PrinterName")
        {
            Row(label, ComboEditor((string?)value ?? "", PrinterSettings.InstalledPrinters.Cast<string>(), v => p.SetValue(cfg, v), true));
            return;
        }
        if (p.Name == "FontName")
        {
            Row(label, ComboEditor((string?)value ?? "",
                FontFamily.Families.Select(f => f.Name), v => p.SetValue(cfg, v), false));
            return;
        }
        if (p.PropertyType == typeof(string))
            Row(label, TextEditor((string?)value ?? "", v => p.SetValue(cfg, v)));
    }

    private static string Title(PropertyInfo p)
    {
        var dn = p.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName;
        if (!string.IsNullOrEmpty(dn)) return dn!;
        // Without a DisplayName, a space goes between each lower-case letter and a following
        // capital, and a final Mm word becomes (mm): AmountWordsWidthMm gives Amount Words Width
        // (mm), while OffsetYMm gives Offset YMm.
        string name = System.Text.RegularExpressions.Regex.Replace(p.Name, "(?<=[a-z])(?=[A-Z])", " ");
        return name.EndsWith(" Mm") ? name[..^3] + " (mm)" : name;
    }

    private void Header(string text)
    {
        var lbl = new Label
        {
            Text = text.ToUpperInvariant(),
            AutoSize = true,
            Font = new Font("Segoe UI Semibold", 8f),
            ForeColor = Theme.Accent,
            Margin = new Padding(0, 18, 0, 4),
        };
        table.Controls.Add(lbl, 0, row);
        table.SetColumnSpan(lbl, 2);
        row++;
    }

    private void Row(string label, Control editor)
    {
        var lbl = new Label
        {
            Text = label,
            AutoSize = true,
            Anchor = AnchorStyles.Left,
            ForeColor = Theme.Dark,
            Margin = new Padding(0, 6, 8, 6),
        };
        editor.Margin = new Padding(0, 3, 0, 3);
        // Check boxes keep their natural width; other editors stretch across the second column.
        editor.Anchor = editor is CheckBox ? AnchorStyles.Left : AnchorStyles.Left | AnchorStyles.Right;
        table.Controls.Add(lbl, 0, row);
        table.Controls.Add(editor, 1, row);
        row++;
    }

    private NumericUpDown NumEditor(double value, Action<double> set,
        int decimals = 2, double inc = .25, double min = -1000, double max = 1000)
    {
        var n = new NoWheelNumeric
        {
            DecimalPlaces = decimals, Increment = (decimal)inc,
            Minimum = (decimal)min, Maximum = (decimal)max,
            TextAlign = HorizontalAlignment.Right,
        };
        // Clamped because NumericUpDown throws when Value lies outside Minimum to Maximum; it is
        // set before the handler is attached, so building the form raises no Changed.
        n.Value = Math.Clamp((decimal)value, n.Minimum, n.Maximum);
        n.ValueChanged += (_, _) => { set((double)n.Value); Changed?.Invoke(); };
        return n;
    }

    private CheckBox CheckEditor(bool value, Action<bool> set)
    {
        var c = new CheckBox { AutoSize = true, Checked = value };
        c.CheckedChanged += (_, _) => { set(c.Checked); Changed?.Invoke(); };
        return c;
    }

    private TextBox TextEditor(string value, Action<string> set)
    {
        var t = new TextBox { Text = value };
        t.TextChanged += (_, _) => { set(t.Text); Changed?.Invoke(); };
        return t;
    }

    private ComboBox ComboEditor(string value, IEnumerable<string> items, Action<string> set, bool editable)
    {
        var c = new NoWheelCombo
        {
            DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList,
        };
        var all = items.ToList();
        // A non-empty current value not in the list is put first so the combo can still hold it.
        if (value.Length > 0 && !all.Contains(value)) all.Insert(0, value);
        c.Items.AddRange(all.ToArray());
        c.Text = value;
        // Text is set before this handler is attached, so only later edits write back and raise
        // Changed.
        c.TextChanged += (_, _) => { set(c.Text); Changed?.Invoke(); };
        return c;
    }
}
