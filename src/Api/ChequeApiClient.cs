/*
 * Fetches cheque vouchers from a web API by posting form-encoded fields and turning the JSON reply
 * into string dictionaries. SearchDvAsync sends "code" to HeaderEndpoint and returns the rows
 * under "data". GetDvAsync sends "id" to DvEndpoint and also copies the "header" object. Every
 * value is upper-cased and keyed case-insensitively, and DvResult and DvRow read payee, amount and
 * date by the field names in ApiSettings, so callers pass the same settings object in. A failing
 * status, a non-JSON body or a missing "data" array becomes an InvalidOperationException carrying
 * a shortened, tag-stripped copy of the reply.
 */
using System.Globalization;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.RegularExpressions;
using ChequePrinter.Models;

namespace ChequePrinter.Api;

public sealed class ChequeApiClient : IDisposable
{
    private readonly ApiSettings cfg;
    private readonly HttpClient http;

    /// <summary>
    /// The trailing slash is trimmed and then added back once, so a relative endpoint such as
    /// "getdv" is appended under the base path instead of replacing its last segment.
    /// </summary>
    public ChequeApiClient(ApiSettings cfg)
    {
        this.cfg = cfg;
        http = new HttpClient
        {
            BaseAddress = new Uri(cfg.BaseUrl.TrimEnd('/') + "/"),
            Timeout = TimeSpan.FromSeconds(cfg.TimeoutSeconds)
        };
        // With a blank token, requests go out without any Authorization header.
        if (!string.IsNullOrWhiteSpace(cfg.Token))
            http.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", cfg.Token);
    }

    public async Task<List<DvRow>> SearchDvAsync(string code, CancellationToken ct = default)
    {
        using var doc = await PostFormAsync(cfg.HeaderEndpoint, ct, ("code", code));
        return ReadRows(doc.RootElement);
    }

    public async Task<DvResult> GetDvAsync(string id, CancellationToken ct = default)
    {
        using var doc = await PostFormAsync(cfg.DvEndpoint, ct, ("id", id));
        var root = doc.RootElement;

        var r = new DvResult();
        // "header" is optional: if it is absent or is not an object, Header stays empty. A
        // repeated key keeps its last value.
        if (root.TryGetProperty("header", out var header) && header.ValueKind == JsonValueKind.Object)
            foreach (var kv in header.EnumerateObject())
                r.Header[kv.Name] = Text(kv.Value);

        r.Rows.AddRange(ReadRows(root));
        return r;
    }

    private static List<DvRow> ReadRows(JsonElement root)
    {
        // A missing or non-array "data" throws, so an empty list always means the server sent an
        // empty array. Elements that are not objects are skipped.
        if (!root.TryGetProperty("data", out var data) || data.ValueKind != JsonValueKind.Array)
            throw new InvalidOperationException("The response has no \"data\" list: " +
                                                Shorten(root.ToString()));
        var list = new List<DvRow>();
        foreach (var el in data.EnumerateArray())
        {
            if (el.ValueKind != JsonValueKind.Object) continue;
            var row = new DvRow();
            // The comparer ignores case, so "Amount" and "amount" in one row collide and the later
            // one wins.
            foreach (var kv in el.EnumerateObject())
                row.Fields[kv.Name] = Text(kv.Value);
            list.Add(row);
        }
        return list;
    }

    private async Task<JsonDocument> PostFormAsync(string endpoint, CancellationToken ct,
        params (string Key, string Value)[] form)
    {
        var body = new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Key, f.Value)));
        using HttpResponseMessage res = await http.PostAsync(endpoint, body, ct);

        // The body is read before the status check so that the error message can quote the
        // server's text.
        string raw = await res.Content.ReadAsStringAsync(ct);
        if (!res.IsSuccessStatusCode)
            throw new InvalidOperationException(
                $"{endpoint}: server returned {(int)res.StatusCode} {res.ReasonPhrase}\n\n{Shorten(PlainText(raw), 400)}");

        // A parse failure becomes the same exception type that every other failure here uses, so
        // callers need only one catch.
        try { return JsonDocument.Parse(raw); }
        catch (JsonException)
        {
            throw new InvalidOperationException(
                $"{endpoint}: server did not return JSON\n\n{Shorten(PlainText(raw), 400)}");
        }
    }

    /// <summary>
    /// Null becomes "". A string gives its unquoted value, and other kinds give their JSON text;
    /// both are upper-cased, so true becomes "TRUE" and 1234.5 stays "1234.5".
    /// </summary>
    private static string Text(JsonElement v) => v.ValueKind == JsonValueKind.Null ? "" : v.ToString().ToUpperInvariant();

    private static string PlainText(string html)
    {
        // Style and script blocks are removed with their contents before the general tag pass,
        // which would otherwise leave their code as text. \1 makes the closing tag match the
        // opening one.
        html = Regex.Replace(html, "<(style|script)[^>]*>.*?</\\1>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        html = Regex.Replace(html, "<[^>]+>", " ");
        return Regex.Replace(html, @"\s+", " ").Trim();
    }

    /// <summary>
    /// The result is at most max + 3 characters. For example, 450 characters with max 400 give the
    /// first 400 plus "...".
    /// </summary>
    private static string Shorten(string s, int max = 200) => s.Length <= max ? s : s[..max] + "...";

    public void Dispose() => http.Dispose();
}

public class DvResult
{
    public Dictionary<string, string> Header { get; } = new(StringComparer.OrdinalIgnoreCase); 

    public List<DvRow> Rows { get; } = new();

    public string Payee(ApiSettings s, DvRow row)
    {
        // A non-empty header value wins; otherwise the row's own field is used. A null PayeeField
        // looks up "" in both places.
        if (Header.TryGetValue(s.PayeeField ?? "", out var p) && p.Length > 0) return p;
        return row.Get(s.PayeeField);
    }
}

public class DvRow
{
    public Dictionary<string, string> Fields { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Gives "" for a missing field or a null name, so callers never handle a missing key.
    /// </summary>
    public string Get(string field) => Fields.TryGetValue(field ?? "", out var v) ? v : "";

    public decimal? Amount(ApiSettings s)
    {
        // Commas are stripped first, so "1,234.50" parses as 1234.50. Empty or unparseable text
        // gives null.
        string raw = Get(s.AmountField).Replace(",", "");
        return decimal.TryParse(raw, NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : null;
    }

    public DateTime? Date(ApiSettings s)
    {
        string raw = Get(s.DateField);

        // Parsed with invariant culture. Text that cannot be parsed gives null rather than a
        // default date.
        return DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
    }
}
