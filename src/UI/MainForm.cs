/*
 * Main window of a cheque-printing tool, with inputs for payee, date, amount and two flags, a
 * scaled preview, a collapsible layout settings pane, and printing. The active profile's settings
 * live in cfg. Every change is written back at once through ProfileStore under the name in
 * profile. Switching profiles loads another settings object and rebinds the UI to it. The preview
 * Paint handler and the PrintPage handler both build a ChequeRenderer from cfg and the current
 * inputs and draw in millimetre coordinates; they differ only in the transform and in the
 * preview's image and ruler. Keyboard shortcuts in ProcessCmdKey call the same methods as the
 * buttons.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using ChequePrinter.Models;
using ChequePrinter.Rendering;
using ChequePrinter.Services;

namespace ChequePrinter.UI;

public class MainForm : Form
{
    /// <summary>
    /// Static, so the nested Card class can also use Line for its border.
    /// </summary>
    private static readonly Color Accent = Theme.Accent, Dark = Theme.Dark, Gray = Theme.Gray, Bg = Theme.Bg, Line = Theme.Line;

    /// <summary>
    /// One PrintDocument serves the whole form life; ApplyPaper sets its printer and paper before
    /// each print dialog, and Doc_PrintPage draws on it.
    /// </summary>
    private readonly PrintDocument doc = new();
    private readonly ToolTip tips = new();
    /// <summary>
    /// Settings of the active layout; SaveCfg writes them under profile, so the two must always
    /// change together.
    /// </summary>
    private ChequeSettings cfg;
    private string profile;
    /// <summary>
    /// Set while the combo is refilled so its SelectedIndexChanged handler does not switch profile.
    /// </summary>
    private bool loadingProfiles;
    /// <summary>
    /// Set while BindCfg copies the scale into numScale, so that box's ValueChanged handler does
    /// not save it back.
    /// </summary>
    private bool syncing;

    // core inputs
    private ComboBox cboProfile = null!;
    private TextBox txtPayee = null!;
    private DateTimePicker dtpDate = null!;
    private NumericUpDown numAmount = null!;
    private CheckBox chkCross = null!, chkGuide = null!;
    private Label lblWords = null!;

    private DvPanel dvPanel = null!;

    // preview
    private SplitContainer split = null!;
    private Panel host = null!;
    private BufferedPanel canvas = null!;
    private CheckBox chkFit = null!, chkBg = null!;
    private Button btnSettings = null!;
    private NumericUpDown numScale = null!;
    /// <summary>
    /// Image decoded from bgPath; the form owns it and disposes it on reload and on closing.
    /// </summary>
    private Image? bg;
    private string? bgPath;

    // settings
    private SettingsPanel settings = null!;
    private Label lblProfile = null!;

    public MainForm()
    {
        Text = "ChequePrinter";
        // Extracting the icon may throw; the form then keeps its default icon.
        try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }
        StartPosition = FormStartPosition.CenterScreen;
        var wa = Screen.PrimaryScreen!.WorkingArea;
        // Restore size, at most 1400x800 and kept inside the primary screen's working area;
        // MinimumSize set next can still enlarge it.
        ClientSize = new Size(Math.Min(1400, wa.Width - 40), Math.Min(800, wa.Height - 60));
        MinimumSize = new Size(1240, 720);
        // With no border there is no native caption, so the header's WindowButton pair provides
        // minimize and close.
        FormBorderStyle = FormBorderStyle.None;
        WindowState = FormWindowState.Maximized;
        DoubleBuffered = true;

        // Profile and settings must exist before BuildUi, because BindCfg at its end binds cfg to
        // the controls.
        profile = ProfileStore.Active;
        cfg = ProfileStore.Load(profile);

        BuildUi();
        doc.PrintPage += Doc_PrintPage;
        // Fills the words label for the starting amount, since ValueChanged fires only on later
        // changes.
        UpdateWords();
    }

    // ------------------------------------------------------------- helpers --
    private static Label Cap(string text, int x, int y) => Theme.Cap(text, x, y);

    /// <summary>Themed button (Theme) placed at the given bounds.</summary>
    private Button MakeButton(Control parent, string text, int x, int y, int w, int h, bool primary, EventHandler click)
    {
        var b = Theme.MakeButton(text, primary, click);
        b.SetBounds(x, y, w, h);
        parent.Controls.Add(b);
        return b;
    }

    /// <summary>Custom window control (minimize / close) - no native caption remains.</summary>
    private Button WindowButton(string glyph, Color hover, Action click)
    {
        var b = new Button
        {
            Text = glyph,
            Font = new Font("Marlett", 10f),   // Marlett glyphs: "0" minimize, "r" close
            Dock = DockStyle.Right,
            Width = 52,
            FlatStyle = FlatStyle.Flat,
            BackColor = Dark,
            ForeColor = Color.FromArgb(209, 213, 219),
            TabStop = false,
            Cursor = Cursors.Hand,
        };
        b.FlatAppearance.BorderSize = 0;
        b.FlatAppearance.MouseOverBackColor = hover;
        // Wrapped in a lambda so parameterless methods such as Close can be passed as the handler.
        b.Click += (s, e) => click();
        return b;
    }

    // --------------------------------------------------------------- layout --
    private void BuildUi()
    {
        Font = new Font("Segoe UI", 10f);
        BackColor = Bg;

        var header = new Panel { Dock = DockStyle.Top, Height = 56, BackColor = Dark };
        header.Controls.Add(new Label { Text = "Cheque Printer", ForeColor = Color.White, AutoSize = true, Font = new Font("Segoe UI Semibold", 14f), Left = 20, Top = 6 });
        header.Controls.Add(new Label { Text = "Transfer It Cheque Writer", ForeColor = Color.FromArgb(156, 163, 175), AutoSize = true, Font = new Font("Segoe UI", 9f), Left = 22, Top = 33 });
        header.Controls.Add(new Label
        {
            Text = "Ctrl+F Find  |  Ctrl+P Print  |  Ctrl+N New  |  Ctrl+G Guide  |  Ctrl+K Crossed  |  Ctrl+1-9 Layout  |  Ctrl+I Settings",
            ForeColor = Color.FromArgb(156, 163, 175),
            Font = new Font("Segoe UI", 8.5f),
            Dock = DockStyle.Right,
            AutoSize = true,
            TextAlign = System.Drawing.ContentAlignment.MiddleRight,
            Padding = new Padding(0, 0, 20, 0),
        });
        header.Controls.Add(WindowButton("0", Color.FromArgb(55, 65, 81), () => WindowState = FormWindowState.Minimized));
        header.Controls.Add(WindowButton("r", Color.FromArgb(220, 38, 38), Close));

        var side = new Panel { Dock = DockStyle.Left, Width = 390, BackColor = Bg };
        BuildSidebar(side);

        // Panel2 is fixed, so resizing the window widens only the preview and the settings pane
        // keeps its width.
        split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel2, BackColor = Line };
        split.Panel1.BackColor = Bg;
        BuildPreview(split.Panel1);
        BuildSettings(split.Panel2);
        split.Panel2Collapsed = true;   // settings panel hidden until the button is pressed

        // Docked controls are laid out from the last added, so the header claims the top, then the
        // sidebar the left, and the split fills the rest; another order gives another layout.
        Controls.Add(split);
        Controls.Add(side);
        Controls.Add(header);

        // Any input change repaints the preview; an amount change refreshes the words label first.
        txtPayee.TextChanged += (s, e) => canvas.Invalidate();
        dtpDate.ValueChanged += (s, e) => canvas.Invalidate();
        chkCross.CheckedChanged += (s, e) => canvas.Invalidate();
        chkGuide.CheckedChanged += (s, e) => canvas.Invalidate();
        numAmount.ValueChanged += (s, e) => { UpdateWords(); canvas.Invalidate(); };
        // Splitter position and fit-to-width canvas size need final control sizes, which exist
        // only once the form is shown.
        Shown += (s, e) => { PositionSplit(); RefreshPreview(); };
        FormClosing += (s, e) => bg?.Dispose();

        // Binding runs last because it touches the settings pane, scale box and canvas created
        // above.
        BindCfg();
    }

    private void BuildSidebar(Panel side)
    {
        // Same docking rule: top is added last so it docks first, and dvPanel fills the rest of
        // the sidebar.
        var top = new Panel { Dock = DockStyle.Top, Height = 450, BackColor = Bg };
        BuildInputs(top);

        dvPanel = new DvPanel { Dock = DockStyle.Fill };
        // A picked line fills the payee and, when the line has them, the amount and date.
        dvPanel.LinePicked += ApplyDv;

        side.Controls.Add(dvPanel);
        side.Controls.Add(top);
    }

    private void BuildInputs(Panel p)
    {
        // bank /layout section
        p.Controls.Add(Cap("BANK LAYOUT", 16, 12));
        cboProfile = new ComboBox
        {
            Left = 16,
            Top = 32,
            Width = 358,
            DropDownStyle = ComboBoxStyle.DropDownList,
            Font = new Font("Segoe UI", 11f),
        };
        cboProfile.SelectedIndexChanged += (s, e) =>
        {
            // Ignores selection changes made while LoadProfileList rebuilds the items.
            if (loadingProfiles || cboProfile.SelectedItem is not string name) return;
            SwitchProfile(name);
        };
        p.Controls.Add(cboProfile);
        tips.SetToolTip(cboProfile, "Bank layout  (Ctrl+L, or Ctrl+1-9)");
        // Selects the active profile with loadingProfiles set, so no switch runs here.
        LoadProfileList(profile);

        tips.SetToolTip(MakeButton(p, "Add", 16, 68, 114, 32, false, (s, e) => AddProfile()), "New layout from the default values  (Ctrl+Shift+N)");
        tips.SetToolTip(MakeButton(p, "Save as...", 138, 68, 114, 32, false, (s, e) => SaveProfileAs()), "Copy the current layout under a new name  (Ctrl+S)");
        MakeButton(p, "Delete", 260, 68, 114, 32, false, (s, e) => DeleteProfile());

        var card = new Card
        {
            Left = 16,
            Top = 112,
            Width = 358,
            Height = 270,
            BackColor = Color.White,
        };
        p.Controls.Add(card);

        card.Controls.Add(Cap("PAYEE", 16, 14));
        txtPayee = new TextBox
        {
            Left = 16,
            Top = 36,
            Width = 326,
            Font = new Font("Segoe UI", 11f),
            CharacterCasing = CharacterCasing.Upper,
        };
        card.Controls.Add(txtPayee);

        card.Controls.Add(Cap("DATE", 16, 76));
        dtpDate = new DateTimePicker { Left = 16, Top = 98, Width = 150, Format = DateTimePickerFormat.Short, Font = new Font("Segoe UI", 11f) };
        card.Controls.Add(dtpDate);

        card.Controls.Add(Cap("AMOUNT (PHP)", 176, 76));
        // Zero is allowed in the box; ValidateInput refuses to print it.
        numAmount = new NumericUpDown { Left = 176, Top = 98, Width = 166, DecimalPlaces = 2, ThousandsSeparator = true, Maximum = 999999999999.99m, Minimum = 0m, TextAlign = HorizontalAlignment.Right, Font = new Font("Segoe UI", 11f) };
        card.Controls.Add(numAmount);

        lblWords = new Label
        {
            Left = 16,
            Top = 138,
            Width = 326,
            Height = 56,
            BackColor = Color.FromArgb(239, 246, 255),
            ForeColor = Color.FromArgb(30, 64, 175),
            Font = new Font("Segoe UI Semibold", 9.5f),
            Padding = new Padding(8),
            TextAlign = ContentAlignment.MiddleLeft,
        };
        card.Controls.Add(lblWords);

        chkCross = new CheckBox { Text = "A/C PAYEE ONLY (crossed)", Left = 16, Top = 206, Width = 326 };
        chkGuide = new CheckBox { Text = "Print alignment guide (test)", Left = 16, Top = 232, Width = 326 };
        card.Controls.AddRange([chkCross, chkGuide]);
        tips.SetToolTip(chkCross, "Ctrl+K");
        tips.SetToolTip(chkGuide, "Ctrl+G");

        var btnPrint = MakeButton(p, "Print", 16, 394, 240, 44, true, (s, e) => DoPrint());
        tips.SetToolTip(btnPrint, "Print  (Ctrl+P)");

        var btnPrinter = MakeButton(p, "Printer...", 264, 394, 110, 44, false, (s, e) => PickPrinter());
        tips.SetToolTip(btnPrinter, "Choose printer  (Ctrl+Shift+P)");
    }

    /// <summary>Fills the inputs from a picked line; amount and date only when the line has them.</summary>
    private void ApplyDv(string payee, decimal? amt, DateTime? date)
    {
        txtPayee.Text = payee;
        if (amt is decimal a)
        {
            // NumericUpDown throws when Value is outside Minimum..Maximum, so a picked amount is
            // clamped, e.g. a negative one becomes 0.
            numAmount.Value = Math.Clamp(a, numAmount.Minimum, numAmount.Maximum);
        }
        // DateTimePicker throws for dates outside MinDate..MaxDate, so such a date leaves the
        // picker unchanged.
        if (date is DateTime dt && dt >= dtpDate.MinDate && dt <= dtpDate.MaxDate)
        {
            dtpDate.Value = dt;
        }
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Returning true marks the key as handled so the focused control does not also receive it.
        switch (keyData)
        {
            case Keys.Control | Keys.F:
                dvPanel.FocusSearch();
                return true;
            case Keys.Control | Keys.P:
                // BeginInvoke defers the dialog until key processing has returned, so the modal
                // dialog is not opened from inside ProcessCmdKey.
                BeginInvoke(new Action(DoPrint));
                return true;
            case Keys.Control | Keys.Shift | Keys.P:
                BeginInvoke(new Action(PickPrinter));
                return true;
            case Keys.Control | Keys.N:
                NewCheque();
                return true;
            case Keys.Control | Keys.Shift | Keys.N:
                BeginInvoke(new Action(AddProfile));
                return true;
            case Keys.Control | Keys.S:
                BeginInvoke(new Action(SaveProfileAs));
                return true;
            case Keys.Control | Keys.L:
                cboProfile.Focus();
                cboProfile.DroppedDown = true;
                return true;
            case Keys.Control | Keys.I:
                ToggleSettings();
                return true;
            case Keys.Control | Keys.G:
                chkGuide.Checked = !chkGuide.Checked;
                return true;
            case Keys.Control | Keys.K:
                chkCross.Checked = !chkCross.Checked;
                return true;
        }
        // Ctrl+1..9 jump straight to a bank layout.
        if (keyData >= (Keys.Control | Keys.D1) && keyData <= (Keys.Control | Keys.D9))
        {
            // D1..D9 are consecutive key codes, so Ctrl+3 gives n = 2, the third layout; setting
            // SelectedIndex then runs SwitchProfile.
            int n = (int)keyData - (int)(Keys.Control | Keys.D1);
            if (n < cboProfile.Items.Count)
            {
                cboProfile.SelectedIndex = n;
            }
            // The key is consumed even when no layout exists at that position.
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void NewCheque()
    {
        // The crossed and guide flags are left as they are.
        txtPayee.Clear();
        numAmount.Value = 0m;
        dtpDate.Value = DateTime.Today;
        txtPayee.Focus();
    }

    private void BuildPreview(Control parent)
    {
        var top = new TableLayoutPanel
        {
            Dock = DockStyle.Top,
            AutoSize = true,
            AutoSizeMode = AutoSizeMode.GrowAndShrink,
            ColumnCount = 2,
            RowCount = 1,
            BackColor = Color.White,
            Padding = new Padding(12, 8, 12, 8),
        };
        // The first column takes the spare width and the second sizes to its content, keeping
        // scale and settings controls at the right edge.
        top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        top.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

        var left = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = Padding.Empty };
        var right = new FlowLayoutPanel { Anchor = AnchorStyles.Top | AnchorStyles.Right, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false, Margin = Padding.Empty };
        top.Controls.Add(left, 0, 0);
        top.Controls.Add(right, 1, 0);

        MakeButton(left, "Remove image", 0, 0, 120, 32, false, (s, e) => RemoveImage());
        MakeButton(left, "Choose image", 0, 0, 120, 32, false, (s, e) => ChooseImage());
        chkBg = new CheckBox { Text = "Show cheque image", AutoSize = true, Checked = true, Margin = new Padding(10, 8, 4, 4) };
        left.Controls.Add(chkBg);
        chkFit = new CheckBox { Text = "Fit to width", AutoSize = true, Checked = true, Margin = new Padding(4, 8, 14, 4) };

        var lblScale = Cap("SCALE", 0, 0);
        lblScale.Margin = new Padding(0, 11, 4, 0);
        // Disabled while Fit to width is ticked, because Zoom then computes the scale itself.
        numScale = new NumericUpDown { Width = 80, DecimalPlaces = 3, Increment = 0.005m, Minimum = 0.5m, Maximum = 2m, Enabled = false, Margin = new Padding(0, 5, 0, 4) };
        right.Controls.AddRange([chkFit, lblScale, numScale]);

        btnSettings = MakeButton(right, "Layout settings", 0, 0, 140, 32, false, (s, e) => ToggleSettings());
        btnSettings.Margin = new Padding(14, 3, 0, 3);
        tips.SetToolTip(btnSettings, "Show / hide the layout settings  (Ctrl+I)");

        var hint = new Label
        {
            Dock = DockStyle.Bottom,
            Height = 34,
            Padding = new Padding(16, 0, 16, 0),
            TextAlign = ContentAlignment.MiddleLeft,
            ForeColor = Gray,
            Font = new Font("Segoe UI", 8.5f),
            Text = "Red ticks = ruler (10 ticks = 1 cm). To match real size: untick Fit to width and adjust Scale until the ticks match a ruler held to the screen.",
        };

        host = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Line };
        // ApplyCanvas sets the canvas size; host scrolls when the canvas is larger than the view.
        canvas = new BufferedPanel { BackColor = Color.White, Left = 16, Top = 16 };
        host.Controls.Add(canvas);

        parent.Controls.Add(host);
        parent.Controls.Add(hint);
        parent.Controls.Add(top);

        canvas.Paint += Canvas_Paint;
        // Only in fit mode does the canvas follow the host's width.
        host.Resize += (s, e) => { if (chkFit.Checked) ApplyCanvas(); };
        chkFit.CheckedChanged += (s, e) =>
        {
            numScale.Enabled = !chkFit.Checked;
            ApplyCanvas();
        };
        chkBg.CheckedChanged += (s, e) => canvas.Invalidate();
        numScale.ValueChanged += (s, e) =>
        {
            // Skips the value written by BindCfg so that binding does not save the profile again.
            if (syncing) return;
            cfg.PreviewScale = (double)numScale.Value;
            SaveCfg();
            ApplyCanvas();
        };
    }

    private void BuildSettings(Control parent)
    {
        parent.BackColor = Color.White;

        var head = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 48, Padding = new Padding(16, 14, 0, 0), BackColor = Color.White };
        var title = Cap("LAYOUT SETTINGS (mm)  -", 0, 0);
        title.Margin = new Padding(0, 4, 6, 0);
        lblProfile = new Label { AutoSize = true, Font = new Font("Segoe UI Semibold", 10f), ForeColor = Accent, Margin = new Padding(0, 1, 0, 0) };
        head.Controls.AddRange([title, lblProfile]);

        settings = new SettingsPanel { Dock = DockStyle.Fill };
        // Each settings edit is saved and the preview rebuilt; RefreshPreview also reloads the
        // image if its path changed.
        settings.Changed += () =>
        {
            SaveCfg();
            RefreshPreview();
        };

        parent.Controls.Add(settings);
        parent.Controls.Add(head);
    }

    private void ToggleSettings()
    {
        split.Panel2Collapsed = !split.Panel2Collapsed;
        btnSettings.Text = split.Panel2Collapsed ? "Layout settings" : "Hide settings";
        // Only an open pane needs a splitter position.
        if (!split.Panel2Collapsed) PositionSplit();
        RefreshPreview();
    }

    private void PositionSplit()
    {
        if (split.Panel2Collapsed) return;
        // give the settings panel 390 px on the right
        int want = split.Width - 390;
        // Keeps the distance in the allowed range: a 1000 px split gives 610, and a 300 px split
        // gives -90, raised to 25.
        split.SplitterDistance = Math.Clamp(want, 25, Math.Max(25, split.Width - 25 - split.SplitterWidth));
    }

    // ---------------------------------------------------------- cfg binding --
    private void BindCfg()
    {
        // Settings are bound first, then the scale under syncing, then the preview refresh reloads
        // the image and resizes the canvas for the new layout.
        settings.Bind(cfg);
        lblProfile.Text = profile;
        syncing = true;
        numScale.Value = (decimal)Math.Clamp(cfg.PreviewScale, (double)numScale.Minimum, (double)numScale.Maximum);
        syncing = false;
        RefreshPreview();
    }

    private void UpdateWords() => lblWords.Text = AmountToWords.ToPesos(numAmount.Value);

    // ------------------------------------------------------------- preview --
    // Mono's Windows Forms has no Control.DeviceDpi, so the form's own device is asked instead.
    private new int DeviceDpi { get { using var g = CreateGraphics(); return (int)g.DpiX; } }

    private float Zoom()
    {
        // Manual mode uses the box value, 0.5 to 2.
        if (!chkFit.Checked) return (float)numScale.Value;
        float px = host.ClientSize.Width - 32;
        // Available pixels divided by the cheque's pixel width at 1:1. Example: a 1000 px host
        // leaves 968; a 203 mm cheque at 96 dpi is 203 * 3.78 = 767 px, so zoom is about 1.26.
        // Math.Max guards a zero width.
        float fit = px / Math.Max(1f, (float)cfg.ChequeWidthMm) / (DeviceDpi / 25.4f);
        // The 0.2 floor keeps the canvas visible when the host is very narrow.
        return Math.Max(0.2f, fit);
    }

    private void ApplyCanvas()
    {
        // Pixels per mm times zoom. With the example above 3.78 * 1.26 ≈ 4.77, so 203 mm gives 968
        // px; Ceiling keeps the last partial pixel inside.
        float z = DeviceDpi / 25.4f * Zoom();
        canvas.Width = (int)Math.Ceiling(cfg.ChequeWidthMm * z);
        canvas.Height = (int)Math.Ceiling(cfg.ChequeHeightMm * z);
        canvas.Invalidate();
    }

    private void RefreshPreview()
    {
        // Guards calls made before BuildPreview has created the canvas.
        if (canvas is null) return;
        // The image is decoded again only when the path differs from the one last loaded; the old
        // image is disposed first.
        if (cfg.BackgroundImagePath != bgPath)
        {
            bg?.Dispose();
            bg = LoadBg();
            bgPath = cfg.BackgroundImagePath;
        }
        ApplyCanvas();
    }

    private void Canvas_Paint(object? sender, PaintEventArgs e)
    {
        var g = e.Graphics;
        float z = Zoom();
        // The transform turns millimetres into device pixels, scaled by the zoom, so layout
        // coordinates stay in mm on both the preview and the printed page.
        g.ScaleTransform(z * g.DpiX / 25.4f, z * g.DpiY / 25.4f);

        // Stretched to the full cheque size in mm so it lines up with the layout coordinates; the
        // printed page never draws it.
        if (bg is not null && chkBg.Checked)
        {
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(bg, 0, 0, (float)cfg.ChequeWidthMm, (float)cfg.ChequeHeightMm);
        }

        // A renderer is built on each paint from the current inputs; only the preview adds the
        // ruler.
        var r = new ChequeRenderer(cfg, PreviewData());
        r.DrawRuler(g);
        r.Render(g);
    }

    private void ChooseImage()
    {
        using var dlg = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp" };
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        cfg.BackgroundImagePath = dlg.FileName;
        SaveCfg();
        // Makes the new image visible even if display had been turned off.
        chkBg.Checked = true;
        RefreshPreview();
    }

    private void RemoveImage()
    {
        // An empty path makes LoadBg return null, and because it differs from bgPath,
        // RefreshPreview drops the image.
        cfg.BackgroundImagePath = "";
        SaveCfg();
        RefreshPreview();
    }

    private void SaveCfg() => ProfileStore.Save(profile, cfg);

    // --------------------------------------------------------- profiles -----
    private void LoadProfileList(string select)
    {
        loadingProfiles = true;
        cboProfile.Items.Clear();
        foreach (var p in ProfileStore.List()) cboProfile.Items.Add(p);
        cboProfile.SelectedItem = select;
        loadingProfiles = false;
    }

    private void SwitchProfile(string name)
    {
        // Printer and preview scale are carried over from the current settings so a layout switch
        // keeps them.
        var next = ProfileStore.Load(name);
        next.PrinterName = cfg.PrinterName;
        next.PreviewScale = cfg.PreviewScale;
        cfg = next;
        profile = name;
        // Marked active and saved at once, so the carried values are stored in the new profile
        // too.
        ProfileStore.Active = name;
        SaveCfg();
        BindCfg();
    }

    private void SaveProfileAs()
    {
        // Ask returns an empty string on cancel; an empty cleaned name ends the command.
        string name = ProfileStore.Clean(Ask("Save layout as", "Bank / layout name:", ""));
        if (name.Length == 0) return;
        // Names are matched ignoring case; overwriting needs a Yes.
        if (ProfileStore.List().Any(n => n.Equals(name, StringComparison.OrdinalIgnoreCase))
            && MessageBox.Show($"Replace \"{name}\"?", "Layout", MessageBoxButtons.YesNo) != DialogResult.Yes)
        {
            return;
        }

        // The current settings are written under the new name and the form edits that copy from
        // now on; the previous profile keeps what it last saved.
        profile = name;
        SaveCfg();
        ProfileStore.Active = name;
        LoadProfileList(name);
        lblProfile.Text = profile;
    }

    private void AddProfile()
    {
        string name = ProfileStore.Clean(Ask("Add layout", "New bank / layout name:", ""));
        if (name.Length == 0) return;
        if (ProfileStore.List().Any(n => n.Equals(name, StringComparison.OrdinalIgnoreCase)))
        {
            MessageBox.Show($"\"{name}\" already exists.");
            return;
        }

        // An Images/<name>.png beside the executable becomes the background if present; it is
        // stored relative, and LoadBg resolves it against the base directory.
        string img = Path.Combine("Images", name + ".png");
        ProfileStore.Save(name, new ChequeSettings
        {
            PrinterName = cfg.PrinterName,
            PreviewScale = cfg.PreviewScale,
            BackgroundImagePath = File.Exists(Path.Combine(AppContext.BaseDirectory, img)) ? img : "",
        });
        // The list is rebuilt first so the new name is present; SwitchProfile then loads and binds
        // it.
        LoadProfileList(name);
        SwitchProfile(name);
    }

    private void DeleteProfile()
    {
        // The last layout cannot be deleted, so List()[0] below has an entry.
        if (ProfileStore.List().Count <= 1)
        {
            MessageBox.Show("You need at least one layout.");
            return;
        }
        if (MessageBox.Show($"Delete layout \"{profile}\"?", "Delete", MessageBoxButtons.YesNo) != DialogResult.Yes) return;

        ProfileStore.Delete(profile);
        string next = ProfileStore.List()[0];
        SwitchProfile(next);
        // The combo is refilled after the switch; loadingProfiles keeps this from switching again.
        LoadProfileList(next);
    }

    private string Ask(string title, string label, string def)
    {
        using var f = new Form
        {
            Text = title,
            FormBorderStyle = FormBorderStyle.FixedDialog,
            StartPosition = FormStartPosition.CenterParent,
            ClientSize = new Size(360, 120),
            MaximizeBox = false,
            MinimizeBox = false,
        };
        var lbl = new Label { Text = label, Left = 15, Top = 15, AutoSize = true };
        var txt = new TextBox { Left = 15, Top = 40, Width = 330, Text = def };
        var ok = new Button { Text = "OK", Left = 175, Top = 75, Width = 80, DialogResult = DialogResult.OK };
        var cancel = new Button { Text = "Cancel", Left = 265, Top = 75, Width = 80, DialogResult = DialogResult.Cancel };
        f.Controls.AddRange([lbl, txt, ok, cancel]);
        f.AcceptButton = ok;
        f.CancelButton = cancel;
        // Cancel or closing the dialog yields an empty string, not the typed text.
        return f.ShowDialog(this) == DialogResult.OK ? txt.Text : "";
    }

    // --------------------------------------------------------------- print --
    private ChequeData Data() => new(txtPayee.Text.Trim(), dtpDate.Value, numAmount.Value, chkCross.Checked, chkGuide.Checked);

    private ChequeData PreviewData()
    {
        var d = Data();
        // The preview draws whatever is entered; only DoPrint validates.
        return d with { Payee = d.Payee.Length > 0 ? d.Payee : "", Amount = d.Amount > 0 ? d.Amount : 0m };
    }

    private bool ValidateInput()
    {
        if (txtPayee.Text.Trim().Length == 0) { MessageBox.Show("Enter payee."); return false; }
        if (numAmount.Value <= 0) { MessageBox.Show("Enter amount."); return false; }
        return true;
    }

    private void ApplyPaper()
    {
        // The saved printer is used only while it is still installed; otherwise doc keeps its
        // current printer.
        if (!string.IsNullOrWhiteSpace(cfg.PrinterName) &&
            PrinterSettings.InstalledPrinters.Cast<string>().Contains(cfg.PrinterName))
        {
            doc.PrinterSettings.PrinterName = cfg.PrinterName;
        }

        // PaperSize takes hundredths of an inch: a 203 mm width gives 203 / 25.4 * 100 = 799.2,
        // rounded to 799.
        doc.DefaultPageSettings.PaperSize = new PaperSize(
            "Cheque",
            (int)Math.Round(cfg.ChequeWidthMm / 25.4 * 100),
            (int)Math.Round(cfg.ChequeHeightMm / 25.4 * 100));
        // Zero margins; the hard-margin offset is handled in Doc_PrintPage.
        doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
    }

    private Image? LoadBg()
    {
        try
        {
            if (string.IsNullOrWhiteSpace(cfg.BackgroundImagePath)) return null;
            string path = Path.IsPathRooted(cfg.BackgroundImagePath)
                ? cfg.BackgroundImagePath
                : Path.Combine(AppContext.BaseDirectory, cfg.BackgroundImagePath);
            if (!File.Exists(path)) return null;

            // Image.FromStream needs its stream for the image's lifetime, so the image is copied
            // into a new Bitmap and the file is closed rather than kept locked.
            using var fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            using var img = Image.FromStream(fs);
            return new Bitmap(img);
        }
        catch
        {
            // Any failure to read or decode gives no image instead of an error.
            return null;
        }
    }

    private void DoPrint()
    {
        if (!ValidateInput()) return;
        // Paper and saved printer are applied before the dialog so it opens with them; a printer
        // picked in this dialog is used for this print but not saved, unlike in PickPrinter.
        ApplyPaper();

        using var dlg = new PrintDialog { Document = doc };
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        doc.Print();
    }

    private void PickPrinter()
    {
        using var dlg = new PrintDialog { Document = doc };
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        // Stored in the profile so later prints select this printer through ApplyPaper.
        cfg.PrinterName = doc.PrinterSettings.PrinterName;
        SaveCfg();
    }

    private void Doc_PrintPage(object? sender, PrintPageEventArgs e)
    {
        var g = e.Graphics!;
        // Drawn in points, with a transform that turns millimetres into points.
        g.PageUnit = GraphicsUnit.Point;
        // 72 points per inch over 25.4 mm gives about 2.835 points per mm.
        g.ScaleTransform(72 / 25.4f, 72 / 25.4f);
        // The graphics origin sits at the printable area, so subtracting the hard margins
        // (hundredths of an inch, times 0.254 for mm) moves it to the paper edge, and the spacer
        // shifts it right. Example: spacer 10 mm and HardMarginX 25 give 10 - 6.35 = 3.65 mm.
        g.TranslateTransform((float)cfg.PrinterLeftSpacerMm - (float)(e.PageSettings!.HardMarginX * 0.254), -(float)(e.PageSettings!.HardMarginY * 0.254));
        new ChequeRenderer(cfg, Data()).Render(g);
        // One cheque per print job.
        e.HasMorePages = false;
    }

    // --------------------------------------------------------------- misc ---

    private class BufferedPanel : Panel
    {
        public BufferedPanel()
        {
            DoubleBuffered = true;
            // ResizeRedraw repaints the whole canvas on resize, since the drawing scales with its
            // size.
            ResizeRedraw = true;
        }
    }

    private class Card : Panel
    {
        public Card() => DoubleBuffered = true;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draws a one-pixel border in the Line colour around the card.
            ControlPaint.DrawBorder(e.Graphics!, ClientRectangle, Line, ButtonBorderStyle.Solid);
        }
    }
}
