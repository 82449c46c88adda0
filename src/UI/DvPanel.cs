using ChequePrinter.Api;
using ChequePrinter.Models;
using ChequePrinter.Services;

namespace ChequePrinter.UI;

/// <summary>
/// Side panel that looks up disbursement vouchers on the web API: a code search lists the vouchers,
/// a picked voucher lists its lines, and a picked line is handed on through LinePicked.
/// </summary>
public class DvPanel : Panel
{
    /// <summary>Payee, amount and date of the picked line; amount and date are null when unusable.</summary>
    public event Action<string, decimal?, DateTime?>? LinePicked;

    private readonly TextBox txtCode;
    private readonly ListBox lstDv, lstLines;
    private ApiSettings api = new();
    private List<DvRow> vouchers = new();
    private DvResult? dv;

    public DvPanel()
    {
        BackColor = Theme.Bg;

        var top = new Panel { Dock = DockStyle.Top, Height = 74, BackColor = Theme.Bg };
        top.Controls.Add(Theme.Cap("DV LOOKUP", 16, 4));
        txtCode = new TextBox { Left = 16, Top = 26, Width = 240, Font = new Font("Segoe UI", 11f) };
        // Enter in the code box runs the search, like the Find button.
        txtCode.KeyDown += async (s, e) =>
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            await FindAsync();
        };
        top.Controls.Add(txtCode);
        var find = Theme.MakeButton("Find", true, async (s, e) => await FindAsync());
        find.SetBounds(264, 24, 110, 32);
        top.Controls.Add(find);

        lstDv = new ListBox { Dock = DockStyle.Top, Height = 110, IntegralHeight = false };
        lstDv.SelectedIndexChanged += async (s, e) => await PickVoucherAsync();
        lstLines = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        lstLines.SelectedIndexChanged += (s, e) => PickLine();

        var lists = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 0, 16, 16) };
        // Reverse docking order: the vouchers sit on top, the lines fill what remains.
        lists.Controls.Add(lstLines);
        lists.Controls.Add(lstDv);
        Controls.Add(lists);
        Controls.Add(top);
    }

    public void FocusSearch()
    {
        txtCode.Focus();
        txtCode.SelectAll();
    }

    /// <summary>Lists the vouchers that getdv_header returns for the code.</summary>
    private async Task FindAsync()
    {
        string code = txtCode.Text.Trim();
        if (code.Length == 0) return;
        // Re-read on each search, so an edited settings/api.json applies without a restart.
        api = ProfileStore.LoadApi();
        lstDv.Items.Clear();
        lstLines.Items.Clear();
        vouchers = new();
        dv = null;
        try
        {
            using var client = new ChequeApiClient(api);
            vouchers = await client.SearchDvAsync(code);
        }
        catch (Exception ex) { ShowError(ex); return; }
        foreach (var row in vouchers) lstDv.Items.Add(Describe(row));
    }

    /// <summary>Fetches the picked voucher with getdv, by its "id" field, and lists its lines.</summary>
    private async Task PickVoucherAsync()
    {
        lstLines.Items.Clear();
        dv = null;
        if (lstDv.SelectedIndex < 0) return;
        try
        {
            using var client = new ChequeApiClient(api);
            dv = await client.GetDvAsync(vouchers[lstDv.SelectedIndex].Get("id"));
        }
        catch (Exception ex) { ShowError(ex); return; }
        foreach (var row in dv.Rows) lstLines.Items.Add(Describe(row));
    }

    private void PickLine()
    {
        if (dv is null || lstLines.SelectedIndex < 0) return;
        var row = dv.Rows[lstLines.SelectedIndex];
        LinePicked?.Invoke(dv.Payee(api, row), row.Amount(api), row.Date(api));
    }

    private static string Describe(DvRow row) =>
        string.Join("  |  ", row.Fields.Values.Where(v => v.Length > 0));

    /// <summary>
    /// A time-out arrives as a cancelled task and a refused connection names its cause only in the
    /// innermost exception, so both are put in plain words; the client's own errors carry the
    /// server's text.
    /// </summary>
    private void ShowError(Exception ex)
    {
        string msg = ex switch
        {
            TaskCanceledException => $"The server did not answer within {api.TimeoutSeconds} seconds.",
            HttpRequestException => "Could not reach the server: " + ex.GetBaseException().Message,
            _ => ex.Message,
        };
        MessageBox.Show(this, msg, "DV lookup", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
}
