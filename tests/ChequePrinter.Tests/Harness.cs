using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using ChequePrinter.UI;

// The program keeps its settings in one folder and Windows Forms wants one thread at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChequePrinter.Tests;

/// <summary>Runs the program's own classes as a user would: a fresh settings folder, the main
/// window, its private members, and answers to the dialogs it opens.</summary>
internal static class Harness
{
    public static readonly string SettingsDir = Path.Combine(AppContext.BaseDirectory, "settings");

    /// <summary>Empties the settings folder, as on a first run.</summary>
    public static void FreshSettings()
    {
        if (Directory.Exists(SettingsDir)) Directory.Delete(SettingsDir, true);
        Directory.CreateDirectory(SettingsDir);
    }

    /// <summary>A main window on a first run (or on the settings the test wrote first).</summary>
    public static MainForm Window()
    {
        if (SynchronizationContext.Current is not WindowsFormsSynchronizationContext)
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        return new MainForm();
    }

    public static T Get<T>(object o, string field) =>
        (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(o)!;

    public static object? Call(object o, string method, params object?[] args) =>
        o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(o, args);

    /// <summary>Presses a shortcut as the window's key handling receives it.</summary>
    public static void Press(MainForm f, Keys keys) => Call(f, "ProcessCmdKey", new Message(), keys);

    /// <summary>
    /// Runs the action and answers each modal dialog it opens, in order: an answer may fill the
    /// dialog and gives the result that closes it. Returns each dialog's message (a message box)
    /// or title (any other form).
    /// </summary>
    public static List<string> Answering(Action action, params Func<Form, DialogResult>[] answers)
    {
        var seen = new List<string>();
        var done = new HashSet<Form>();
        using var timer = new System.Windows.Forms.Timer { Interval = 30 };
        timer.Tick += (s, e) =>
        {
            var open = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !done.Contains(f));
            if (open is null) return;
            done.Add(open);
            var text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            seen.Add(text?.GetValue(open) as string ?? open.Text);
            open.DialogResult = seen.Count <= answers.Length ? answers[seen.Count - 1](open) : DialogResult.Cancel;
        };
        timer.Start();
        action();
        // A dialog that an awaited reply opens comes after the action returns.
        Until(() => seen.Count >= answers.Length);
        timer.Stop();
        return seen;
    }

    /// <summary>An answer that types the text into the dialog's text box and presses OK.</summary>
    public static Func<Form, DialogResult> Type(string text) => f =>
    {
        f.Controls.OfType<TextBox>().Single().Text = text;
        return DialogResult.OK;
    };

    /// <summary>Lets queued window messages and awaited continuations run until the condition holds.</summary>
    public static void Until(Func<bool> done, int seconds = 10)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.True(done(), "timed out");
    }

    /// <summary>A port on this machine that nothing listens on.</summary>
    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}

/// <summary>
/// A web server on 127.0.0.1 for the API client: each request's endpoint name and form go to the
/// reply function, which gives the status, content type and body.
/// </summary>
internal sealed class TestServer : IDisposable
{
    private readonly HttpListener listener = new();
    public string BaseUrl { get; }

    public TestServer(Func<string, Dictionary<string, string>, (int Status, string Type, string Body)> reply)
    {
        BaseUrl = $"http://127.0.0.1:{Harness.FreePort()}/Api/";
        listener.Prefixes.Add(BaseUrl);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                var form = body.Split('&').Select(p => p.Split('='))
                    .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p.Length > 1 ? p[1].Replace('+', ' ') : ""));
                var (status, type, text) = reply(ctx.Request.Url.Segments.Last(), form);
                var bytes = Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    public void Dispose() => listener.Close();
}
