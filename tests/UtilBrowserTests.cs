/*
 * Tests UtilBrowser's static config helpers, its assembly loading and its update check, each on a
 * fresh folder from NewFolder. The gateway is a WebServiceBase whose _VitualPath names a local
 * folder, so downloads and update checks read files from disk. The form assembly is a copy of the
 * assembly that holds GPULists, saved under the name in FormFile.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Rallelix.COIN.Monitor;
using Rallelix.Framework.Library;
using Xunit;

public class UtilBrowserTests
{
    /// <summary>
    /// LoadAssembly is expected to create the type whose full name is this file name without
    /// ".dll".
    /// </summary>
    private const string FormFile = "Rallelix.COIN.Monitor.GPULists.dll";

    private static string NewFolder()
    {
        // A GUID in "N" form gives a new folder per call, so the tests share no files.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    [Fact]
    public void SaveConfigFile_then_LoadConfigFile_gives_the_values_back()
    {
        string folder = NewFolder();
        DataSet config = new DataSet("Config");
        DataTable dt = config.Tables.Add("Server");
        dt.Columns.Add("Url");
        dt.Rows.Add("http://127.0.0.1:8080/");

        Assert.True(UtilBrowser.SaveConfigFile(folder, "Monitor.xml", config));

        Assert.Equal("http://127.0.0.1:8080/", UtilBrowser.LoadConfigFile(folder, "Monitor.xml").Tables["Server"].Rows[0]["Url"]);
    }

    [Fact]
    public void Config_and_gateway_errors_throw_with_their_messages()
    {
        string folder = NewFolder();
        // An empty path and a missing file each throw a plain Exception with these exact messages,
        // and a null WebServiceBase also throws.
        Assert.Equal("실행경로가 없습니다.", Assert.Throws<Exception>(() => UtilBrowser.LoadConfigFile("", "Monitor.xml")).Message);
        Assert.StartsWith("환경설정 파일(Missing)이 없습니다.", Assert.Throws<Exception>(() => UtilBrowser.LoadConfigFile(folder, "Missing.xml")).Message);
        Assert.Throws<Exception>(() => new UtilBrowser(null));
    }

    [Fact]
    public void LoadAssembly_from_disk_creates_the_type_named_by_the_file()
    {
        string file = Path.Combine(NewFolder(), FormFile);
        File.Copy(typeof(GPULists).Assembly.Location, file);
        object obj = null;

        // With the flag false, the file is loaded from the given path, and no WebServiceBase is
        // passed to the constructor.
        new UtilBrowser().LoadAssembly(FormType.FrameForm, false, "", file, ref obj);

        Assert.Equal("Rallelix.COIN.Monitor.GPULists", obj.GetType().FullName);
    }

    [Fact]
    public void Live_LoadAssembly_downloads_creates_and_deletes_the_copy()
    {
        string gateway = NewFolder();
        Directory.CreateDirectory(Path.Combine(gateway, "FormAssembly", "Form", "Test"));
        File.Copy(typeof(GPULists).Assembly.Location, Path.Combine(gateway, "FormAssembly", "Form", "Test", FormFile));
        UtilBrowser browser = new UtilBrowser(new WebServiceBase { _VitualPath = gateway });
        object obj = null;

        browser.LoadAssembly(FormType.FrameForm, true, "Test", FormFile, ref obj);

        Assert.Equal("Rallelix.COIN.Monitor.GPULists", obj.GetType().FullName);
        // No copy should be left under Application.StartupPath after loading, and a file the
        // gateway lacks should throw.
        Assert.False(File.Exists(Path.Combine(Application.StartupPath, "FormAssembly", "Form", "Test", FormFile)));
        Assert.Throws<Exception>(() => browser.LoadAssembly(FormType.FrameForm, true, "Test", "Missing.dll", ref obj));
    }

    [Fact]
    public void UpdateCheck_is_false_once_the_gateway_has_a_newer_file()
    {
        string local = NewFolder();
        string gateway = NewFolder();
        DateTime time = new DateTime(2026, 1, 1);
        foreach (string folder in new[] { local, gateway })
        {
            File.WriteAllText(Path.Combine(folder, "Form.dll"), "form");
            File.SetLastWriteTime(Path.Combine(folder, "Form.dll"), time);
        }
        UtilBrowser browser = new UtilBrowser(new WebServiceBase { _VitualPath = gateway });

        // Both copies share one last-write time, so the check passes; moving the gateway copy a
        // day later makes it fail.
        Assert.True(browser.UpdateCheck(local));
        File.SetLastWriteTime(Path.Combine(gateway, "Form.dll"), time.AddDays(1));
        Assert.False(browser.UpdateCheck(local));
    }
}
