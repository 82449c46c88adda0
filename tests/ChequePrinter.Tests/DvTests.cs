/*
 * Checks the voucher lookup against a local TestServer. The tests cover the panel's search,
 * voucher and line lists, and the values a picked line fills into the main window. They also cover
 * the messages shown for unreachable, slow and failing servers. WindowOn writes settings/api.json
 * before the window opens, and the panel reads that file on each search. The remaining tests call
 * ChequeApiClient and DvResult directly.
 */
using System.Text.Json;
using ChequePrinter.Api;
using ChequePrinter.Models;
using ChequePrinter.UI;
using static ChequePrinter.Tests.Harness;

namespace ChequePrinter.Tests;

public class DvTests
{
    /// <summary>
    /// Default API settings, passed where Payee, Amount and Date take the settings.
    /// </summary>
    private static readonly ApiSettings Api = new();

    /// <summary>
    /// A 200 JSON reply in the tuple shape that TestServer's reply function returns.
    /// </summary>
    private static (int, string, string) Json(string body) => (200, "application/json", body);

    /// <summary>The main window, shown, with settings/api.json pointing at the given API.</summary>
    private static MainForm WindowOn(string baseUrl, int timeoutSeconds = 15)
    {
        FreshSettings();
        File.WriteAllText(Path.Combine(SettingsDir, "api.json"),
            JsonSerializer.Serialize(new ApiSettings { BaseUrl = baseUrl, TimeoutSeconds = timeoutSeconds }));
        var f = Window();
        // The window is shown so that the code box can take focus for the Ctrl+F check.
        f.Show();
        return f;
    }

    private static void Find(DvPanel p, string code)
    {
        Get<TextBox>(p, "txtCode").Text = code;
        // Finds the Find button among the buttons of the panel's child panels and clicks it.
        // FindAsync runs up to its first await, and Until pumps the rest.
        p.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).Single(b => b.Text == "Find").PerformClick();
    }

    /// <summary>
    /// Runs the call on the thread pool and blocks until it is done, away from the window's
    /// synchronization context. GetResult rethrows the original exception rather than an
    /// AggregateException.
    /// </summary>
    private static T Run<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

    [Fact]
    public void PickedLineFillsPayeeAmountAndDate()
    {
        // Replies by endpoint and the single form value. The header search for DV-12 gives voucher
        // id 7, getdv for 7 gives one line, and anything else is a 404.
        using var api = new TestServer((endpoint, form) => (endpoint, form.Values.Single()) switch
        {
            ("getdv_header", "DV-12") => Json("""{"data":[{"id":7,"code":"DV-12-1","payee":"Acme"}]}"""),
            ("getdv", "7") => Json("""{"header":{"payee":"Juan Dela Cruz"},"data":[{"payee":"Other","amount":"1,234.50","date_":"2026-12-15"}]}"""),
            _ => (404, "text/html", "<h1>Not Found</h1>"),
        });
        using var f = WindowOn(api.BaseUrl);
        var panel = Get<DvPanel>(f, "dvPanel");
        Press(f, Keys.Control | Keys.F);
        Assert.True(Get<TextBox>(panel, "txtCode").Focused);

        Find(panel, "DV-12");
        var vouchers = Get<ListBox>(panel, "lstDv");
        Until(() => vouchers.Items.Count == 1);
        // Selecting the voucher triggers getdv with its id, 7.
        vouchers.SelectedIndex = 0;
        var lines = Get<ListBox>(panel, "lstLines");
        Until(() => lines.Items.Count == 1);
        lines.SelectedIndex = 0;

        // The header payee wins over the line's "Other" and arrives upper-cased in the payee box.
        Assert.Equal("JUAN DELA CRUZ", Get<TextBox>(f, "txtPayee").Text);
        // "1,234.50", with its thousands comma, parses to 1234.50.
        Assert.Equal(1234.50m, Get<NumericUpDown>(f, "numAmount").Value);
        Assert.Equal(new DateTime(2026, 12, 15), Get<DateTimePicker>(f, "dtpDate").Value.Date);

        // FindAsync empties both lists before it sends the request.
        Find(panel, "none");
        Until(() => vouchers.Items.Count == 0 && lines.Items.Count == 0);
    }

    [Fact]
    public void LookupErrorsAreShownToTheUser()
    {
        // A port that was found free and then closed, so the connection is refused and the inner
        // cause is named.
        using (var f = WindowOn($"http://127.0.0.1:{FreePort()}/Api/"))
        {
            var said = Answering(() => Find(Get<DvPanel>(f, "dvPanel"), "DV"), _ => DialogResult.OK);
            Assert.StartsWith("Could not reach the server:", said.Single());
        }
        // Replies after 3 seconds, which is past the 1-second time-out, so the request is
        // cancelled.
        using var slow = new TestServer((_, _) => { Thread.Sleep(3000); return Json("""{"data":[]}"""); });
        using (var f = WindowOn(slow.BaseUrl, timeoutSeconds: 1))
        {
            var said = Answering(() => Find(Get<DvPanel>(f, "dvPanel"), "DV"), _ => DialogResult.OK);
            // The number in the message is read from api.json, here 1.
            Assert.Equal("The server did not answer within 1 seconds.", said.Single());
        }
    }

    [Fact]
    public void ServerErrorsSurfaceWithTheServersText()
    {
        // Picks a reply by the form's one value: a 500 HTML page, a 200 HTML page, or JSON without
        // a data list.
        using var api = new TestServer((endpoint, form) => form.Values.Single() switch
        {
            "500" => (500, "text/html", "<html><style>p{color:red}</style><body><p>Database   is down</p></body></html>"),
            "html" => (200, "text/html", "<p>Please log in</p>"),
            _ => Json("""{"rows":[]}"""),
        });
        using var client = new ChequeApiClient(new ApiSettings { BaseUrl = api.BaseUrl });
        var down = Assert.Throws<InvalidOperationException>(() => Run(() => client.GetDvAsync("500")));
        // The message names the endpoint and status, then the page's visible text, with the style
        // block dropped and runs of spaces collapsed to one.
        Assert.Equal("getdv: server returned 500 Internal Server Error\n\nDatabase is down", down.Message);
        var html = Assert.Throws<InvalidOperationException>(() => Run(() => client.SearchDvAsync("html")));
        // A reply with status 200 is still refused when it is not JSON.
        Assert.Equal("getdv_header: server did not return JSON\n\nPlease log in", html.Message);
        var noData = Assert.Throws<InvalidOperationException>(() => Run(() => client.SearchDvAsync("x")));
        // The raw body is quoted when the data list is missing.
        Assert.Equal("The response has no \"data\" list: {\"rows\":[]}", noData.Message);
    }

    [Fact]
    public void HeaderPayeeComesFirstAndUnusableAmountsOrDatesGiveNull()
    {
        var dv = new DvResult();
        var row = new DvRow();
        row.Fields["PAYEE"] = "MARIA SANTOS";
        row.Fields["amount"] = "12,500.00";
        row.Fields["date_"] = "12/01/2026";
        // With no header payee, the line's payee is used, even though its key is written in
        // capitals.
        Assert.Equal("MARIA SANTOS", dv.Payee(Api, row));
        dv.Header["payee"] = "ACME";
        Assert.Equal("ACME", dv.Payee(Api, row));
        // "12/01/2026" is read month first, giving 1 December.
        Assert.Equal((12500.00m, new DateTime(2026, 12, 1)), (row.Amount(Api), row.Date(Api)));

        row.Fields["amount"] = "TBA";
        row.Fields["date_"] = "NEXT WEEK";
        // Text that cannot be parsed gives null instead of throwing.
        Assert.Equal((null, null), (row.Amount(Api), row.Date(Api)));
        // A row with no amount field at all also gives null.
        Assert.Null(new DvRow().Amount(Api));
    }
}
