/*
 * Checks the layout profiles that ProfileStore keeps as JSON files under settings/profiles. The
 * tests cover the three banks seeded on first run, switching with Ctrl and a digit, adding, saving
 * under a new name and deleting. They also cover the choice of active layout, the one-time
 * migrations of older files and the fallback for an unreadable file. Each test starts from
 * FreshSettings, and dialogs are answered through Answering, with Type filling in the name box.
 */
using System.Text.Json;
using ChequePrinter.Models;
using ChequePrinter.Services;
using ChequePrinter.UI;
using static ChequePrinter.Tests.Harness;

namespace ChequePrinter.Tests;

public class LayoutTests
{
    private static ComboBox List(MainForm f) => Get<ComboBox>(f, "cboProfile");
    private static ChequeSettings Cfg(MainForm f) => Get<ChequeSettings>(f, "cfg");
    /// <summary>
    /// Whether the layout's file exists on disk, and not only in the list.
    /// </summary>
    private static bool Saved(string name) => File.Exists(Path.Combine(SettingsDir, "profiles", name + ".json"));

    [Fact]
    public void FirstRunSeedsThreeBanksWithBdoActive()
    {
        FreshSettings();
        using var f = Window();
        Assert.Equal(new[] { "AUB", "BDO", "BPI" }, List(f).Items.Cast<string>());
        // BDO is active even though it is second in the list.
        Assert.Equal("BDO", List(f).SelectedItem);
        // The seeded BDO points at its picture by a path relative to Images.
        Assert.Equal(Path.Combine("Images", "BDO.png"), Cfg(f).BackgroundImagePath);
        Assert.Equal(31, ProfileStore.Load("BPI").Payee.X);
    }

    [Fact]
    public void SwitchingKeepsPrinterAndScaleAndIsRememberedAfterRestart()
    {
        FreshSettings();
        using (var f = Window())
        {
            // Printer and scale are set while BDO is shown, then checked on the layout switched
            // to.
            Cfg(f).PrinterName = "PDF";
            Cfg(f).PreviewScale = 1.2;
            Press(f, Keys.Control | Keys.D3);           // third in the list: BPI
            Assert.Equal("BPI", Get<string>(f, "profile"));
            Assert.Equal(31, Cfg(f).Payee.X);
            Press(f, Keys.Control | Keys.D9);           // no ninth layout: nothing changes
            Assert.Equal("BPI", Get<string>(f, "profile"));
        }
        // After the window closes, BPI on disk carries the printer and scale set while BDO was
        // shown.
        var bpi = ProfileStore.Load("BPI");
        Assert.Equal(("PDF", 1.2), (bpi.PrinterName, bpi.PreviewScale));
        using var again = Window();
        // A new window opens on the layout last switched to.
        Assert.Equal("BPI", List(again).SelectedItem);
    }

    [Fact]
    public void AddMakesADefaultLayoutAndRefusesATakenName()
    {
        FreshSettings();
        using var f = Window();
        Cfg(f).PrinterName = "PDF";
        // The name dialog is given "PNB", and the new layout becomes active.
        Answering(() => Call(f, "AddProfile"), Type("PNB"));
        Assert.Equal("PNB", ProfileStore.Active);
        // The new layout keeps the previous printer but has default positions (figures at 146.25
        // mm) and no picture.
        Assert.Equal(("PDF", 146.25, ""), (Cfg(f).PrinterName, Cfg(f).AmountFigures.X, Cfg(f).BackgroundImagePath));
        Assert.Contains("PNB", List(f).Items.Cast<string>());

        // "bdo" clashes with BDO regardless of case. The second dialog is the refusal, answered
        // OK.
        var said = Answering(() => Call(f, "AddProfile"), Type("bdo"), _ => DialogResult.OK);
        Assert.Equal("\"bdo\" already exists.", said[1]);
        // Still four layouts: the three seeded ones plus PNB.
        Assert.Equal(4, ProfileStore.List().Count);
        Assert.Equal("PNB", ProfileStore.Active);
    }

    [Fact]
    public void SaveAsWritesUnderTheNewNameAndAsksBeforeReplacing()
    {
        FreshSettings();
        using var f = Window();
        Cfg(f).OffsetXMm = 1.5;
        // "BDO/2" is saved as "BDO2", with the slash dropped.
        Answering(() => Call(f, "SaveProfileAs"), Type("BDO/2"));
        Assert.Equal(("BDO2", 1.5), (ProfileStore.Active, ProfileStore.Load("BDO2").OffsetXMm));
        // The source layout keeps its own offset of 0.
        Assert.Equal(0, ProfileStore.Load("BDO").OffsetXMm);

        // Answering No to the replace question leaves BPI untouched.
        var said = Answering(() => Call(f, "SaveProfileAs"), Type("bpi"), _ => DialogResult.No);
        Assert.Equal("Replace \"bpi\"?", said[1]);
        Assert.Equal(0, ProfileStore.Load("BPI").OffsetXMm);
        // Answering Yes overwrites BPI, whatever the case of the typed name, and makes it active.
        Answering(() => Call(f, "SaveProfileAs"), Type("BPI"), _ => DialogResult.Yes);
        Assert.Equal(1.5, ProfileStore.Load("BPI").OffsetXMm);
        Assert.Equal("BPI", ProfileStore.Active);
    }

    [Fact]
    public void DeleteAsksFallsBackToTheFirstAndRefusesTheLast()
    {
        FreshSettings();
        using var f = Window();
        // Answering No keeps the file.
        Answering(() => Call(f, "DeleteProfile"), _ => DialogResult.No);
        Assert.True(Saved("BDO"));
        var said = Answering(() => Call(f, "DeleteProfile"), _ => DialogResult.Yes);
        Assert.Equal("Delete layout \"BDO\"?", said[0]);
        Assert.False(Saved("BDO"));
        // After BDO is deleted, the window moves to the first remaining name, AUB.
        Assert.Equal(("AUB", "AUB"), (Get<string>(f, "profile"), ProfileStore.Active));

        // Deleting through the store leaves AUB as the only layout, so the only dialog is the
        // refusal and no confirmation is asked.
        ProfileStore.Delete("BPI");
        said = Answering(() => Call(f, "DeleteProfile"), _ => DialogResult.Yes);
        Assert.Equal("You need at least one layout.", said.Single());
        Assert.True(Saved("AUB"));
    }

    [Fact]
    public void ActiveFallsBackToBdoThenToTheFirstNameAndNoLayoutLeftSeedsAgain()
    {
        FreshSettings();
        // List seeds the three banks on a fresh folder.
        ProfileStore.List();
        ProfileStore.Active = "BPI";
        ProfileStore.Delete("BPI");
        // With the active layout gone, BDO is chosen first, then the first name, and with nothing
        // left the banks are seeded again with BDO active.
        Assert.Equal("BDO", ProfileStore.Active);
        ProfileStore.Delete("BDO");
        Assert.Equal("AUB", ProfileStore.Active);
        ProfileStore.Delete("AUB");
        Assert.Equal("BDO", ProfileStore.Active);
        Assert.Equal(new[] { "AUB", "BDO", "BPI" }, ProfileStore.List());
    }

    [Fact]
    public void OlderLayoutsGetTheDefaultMigrationsOnce()
    {
        FreshSettings();
        Directory.CreateDirectory(Path.Combine(SettingsDir, "profiles"));
        // The .seeded marker is written with only BDO and BPI present, as an older folder would
        // have.
        File.WriteAllText(Path.Combine(SettingsDir, ".seeded"), "");
        var old = new ChequeSettings { OffsetYMm = 2.0 };
        old.AmountWords.Bold = false;
        ProfileStore.Save("BDO", old);
        ProfileStore.Save("BPI", new ChequeSettings { OffsetYMm = 2.0, BackgroundImagePath = "mine.png" });

        // List adds AUB beside the two older files.
        Assert.Equal(new[] { "AUB", "BDO", "BPI" }, ProfileStore.List());
        var bdo = ProfileStore.Load("BDO");
        // BDO, which is on defaults apart from Bold, gets offset 0, its picture and bold words.
        Assert.Equal((0.0, Path.Combine("Images", "BDO.png"), true), (bdo.OffsetYMm, bdo.BackgroundImagePath, bdo.AmountWords.Bold));
        var bpi = ProfileStore.Load("BPI");
        // BPI has its own picture, so it keeps both that picture and its offset of 2.
        Assert.Equal((2.0, "mine.png"), (bpi.OffsetYMm, bpi.BackgroundImagePath));
        Assert.Equal(2.0, ProfileStore.Load("AUB").OffsetYMm);

        bdo.AmountWords.Bold = false;
        ProfileStore.Save("BDO", bdo);
        ProfileStore.Delete("AUB");
        ProfileStore.List();
        // A second List neither resets BDO's saved Bold nor recreates the deleted AUB, so the
        // migrations ran once.
        Assert.False(ProfileStore.Load("BDO").AmountWords.Bold);
        Assert.False(File.Exists(Path.Combine(SettingsDir, "profiles", "AUB.json")));
    }

    [Fact]
    public void BrokenLayoutFileGivesDefaults()
    {
        FreshSettings();
        ProfileStore.List();
        // A layout file that is not JSON.
        File.WriteAllText(Path.Combine(SettingsDir, "profiles", "BPI.json"), "{ not json");
        // Both sides are serialised, so every field is compared at once.
        Assert.Equal(JsonSerializer.Serialize(new ChequeSettings()), JsonSerializer.Serialize(ProfileStore.Load("BPI")));
    }
}
