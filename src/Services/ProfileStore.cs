/*
 * Keeps cheque layout profiles as indented JSON files under a storage root chosen once, beside an
 * active-profile name file, an API settings file and empty marker files. The root is the app's own
 * settings folder when a probe file can be written there, else a folder under AppData. List and
 * the Active getter both run Init first, which seeds profiles when none exist and otherwise runs
 * one-time migrations guarded by the markers.
 */
using System.Text.Json;
using ChequePrinter.Models;

namespace ChequePrinter.Services;

public static class ProfileStore
{
    private static readonly JsonSerializerOptions Opts = new() { WriteIndented = true };
    /// <summary>
    /// Set once by the static initializer, so every path below uses the same root for the life of
    /// the process.
    /// </summary>
    private static readonly string Root = ResolveRoot();

    /// <summary>Prefer app-folder storage (next to the exe) so settings
    /// travel with the portable folder; fall back to AppData when the
    /// app folder isn't writable (e.g. installed under Program Files).</summary>
    private static string ResolveRoot()
    {
        var appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ChequePrinter");
        var appDir = Path.Combine(AppContext.BaseDirectory, "settings");
        try
        {
            // Creating, writing and deleting a probe file proves the folder is writable; a failure
            // in any of the three steps selects AppData.
            Directory.CreateDirectory(appDir);
            File.WriteAllText(Path.Combine(appDir, ".w"), "");
            File.Delete(Path.Combine(appDir, ".w"));
        }
        catch
        {
            return appData; // read-only folder: fall back to AppData
        }

        // One-time copy across if portable storage is empty.
        if (Directory.Exists(appData) && Directory.GetFileSystemEntries(appDir).Length == 0)
        {
            try { CopyDir(appData, appDir); } catch { }
        }
        return appDir;
    }

    private static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
        foreach (var d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
    }

    private static string ProfilesDir => Path.Combine(Root, "profiles");
    private static string ActiveFile => Path.Combine(Root, "active.txt");

    private static string PathOf(string name) => Path.Combine(ProfilesDir, name + ".json");

    /// <summary>API settings live outside the "settings/profiles" tree.</summary>
    public static ApiSettings LoadApi()
    {
        var p = Path.Combine(Root, "api.json");
        try
        {
            if (File.Exists(p))
                return JsonSerializer.Deserialize<ApiSettings>(File.ReadAllText(p)) ?? new();
            var fresh = new ApiSettings();
            File.WriteAllText(p, JsonSerializer.Serialize(fresh, Opts));
            return fresh;
        }
        catch { return new(); }
    }

    /// <summary>Strip characters that can't appear in a filename.</summary>
    public static string Clean(string name)
    {
        foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c.ToString(), "");
        return name.Trim();
    }

    /// <summary>
    /// Runs on every List and Active call. Marker files in Root record which one-time steps have
    /// already run; a profiles folder left with no profile is seeded again.
    /// </summary>
    private static void Init()
    {
        Directory.CreateDirectory(ProfilesDir);
        string seeded = Path.Combine(Root, ".seeded");
        // With the seeded marker and at least one profile only the migrations run; if every
        // profile file was deleted, seeding runs again despite the marker.
        if (File.Exists(seeded) && Directory.GetFiles(ProfilesDir, "*.json").Length > 0) { MigrateDefaults(); return; }

        // Only missing profiles are written, so existing ones keep their values when seeding
        // reruns.
        if (!File.Exists(PathOf("BDO")))
            Save("BDO", new ChequeSettings { BackgroundImagePath = DefaultImage("BDO") });
        if (!File.Exists(PathOf("BPI")))
            Save("BPI", BpiLayout("BPI"));
        // New profiles mirror BPI.
        if (!File.Exists(PathOf("AUB")))
            Save("AUB", BpiLayout("AUB"));

        // Seeding resets the active name and writes both migration markers, so a freshly seeded
        // store is never rewritten by MigrateDefaults.
        File.WriteAllText(ActiveFile, "BDO");
        File.WriteAllText(seeded, "");
        File.WriteAllText(Path.Combine(Root, ".defaults2"), "");
        File.WriteAllText(Path.Combine(Root, ".defaults3"), "");
    }

    private static ChequeSettings BpiLayout(string bank) => new()
    {
        BackgroundImagePath = DefaultImage(bank),
        OffsetYMm = 2.0,
        Date = new FieldPos(150, 9, 10, true),
        Payee = new FieldPos(31, 16.5, 11, true),
        AmountFigures = new FieldPos(146.5, 15.75, 12, true),
        AmountWords = new FieldPos(22, 24.75, 10, true),
        AmountWordsWidthMm = 170,
    };

    private static string DefaultImage(string bank) => Path.Combine("Images", bank + ".png");

    /// <summary>Profiles created before these defaults get them once.</summary>
    private static void MigrateDefaults()
    {
        string d3 = Path.Combine(Root, ".defaults3");
        // Checked before the .defaults2 test below, so this step still runs on stores that already
        // passed the older migration.
        if (!File.Exists(d3))
        {
            // BDO calibration is now 0 (was 2).
            if (File.Exists(PathOf("BDO")))
            {
                var b = Load("BDO");
                // Only an offset of exactly 2.0 is changed; any other value is left as the user
                // set it.
                if (b.OffsetYMm == 2.0) { b.OffsetYMm = 0.0; Save("BDO", b); }
            }
            // Seed AUB once with BPI's image + layout if it has no profile yet.
            if (!File.Exists(PathOf("AUB")))
                Save("AUB", BpiLayout("AUB"));
            File.WriteAllText(d3, "");
        }
        string d2 = Path.Combine(Root, ".defaults2");
        if (File.Exists(d2)) return;

        foreach (var name in new[] { "BDO", "BPI" })
        {
            if (!File.Exists(PathOf(name))) continue;
            var s = Load(name);
            // Each existing profile of the two gets the default image when its path is blank and
            // bold amount words, then is saved whether or not anything changed.
            if (string.IsNullOrWhiteSpace(s.BackgroundImagePath))
                s.BackgroundImagePath = DefaultImage(name);
            if (s.AmountWords != null) s.AmountWords.Bold = true;
            Save(name, s);
        }
        File.WriteAllText(d2, "");
    }

    public static List<string> List()
    {
        Init();
        return Directory.GetFiles(ProfilesDir, "*.json")
            .Select(f => Path.GetFileNameWithoutExtension(f)!)
            .OrderBy(n => n).ToList();
    }

    /// <summary>
    /// A missing file, unreadable file, bad JSON or a JSON null all give a new ChequeSettings with
    /// default values, and nothing is written back.
    /// </summary>
    public static ChequeSettings Load(string name)
    {
        try
        {
            if (File.Exists(PathOf(name)))
                return JsonSerializer.Deserialize<ChequeSettings>(File.ReadAllText(PathOf(name))) ?? new();
        }
        catch { }
        return new ChequeSettings();
    }

    public static void Save(string name, ChequeSettings s)
    {
        Directory.CreateDirectory(ProfilesDir);
        File.WriteAllText(PathOf(name), JsonSerializer.Serialize(s, Opts));
    }

    public static void Delete(string name)
    {
        // Deleting a missing profile does nothing; the active file is left alone, and the getter
        // falls back if it names a deleted profile.
        if (File.Exists(PathOf(name))) File.Delete(PathOf(name));
    }

    public static string Active
    {
        get
        {
            Init();
            try
            {
                if (File.Exists(ActiveFile))
                {
                    string n = File.ReadAllText(ActiveFile).Trim();
                    if (File.Exists(PathOf(n))) return n;
                }
            }
            catch { }
            var all = List();
            // Used when the stored name is absent, unreadable or has no profile file: the
            // first-seeded name if present, otherwise the first name in sorted order.
            return all.Contains("BDO") ? "BDO" : all[0];
        }
        set
        {
            Directory.CreateDirectory(Root);
            File.WriteAllText(ActiveFile, value);
        }
    }
}
