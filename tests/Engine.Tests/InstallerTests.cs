/*
 * Runs the installer host against Mono's file-backed registry, redirected to an empty temp folder
 * before first use. Install writes PROGRAMFILES into the install state file next to the installer
 * assembly, and the assembly-folder and toolbox keys are then checked. Uninstall deletes that
 * state file and the toolbox keys but keeps the assembly-folder keys. The other tests check that a
 * missing argument throws, and that the user-dictionary example prints the expected output.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Win32;
using Xunit;

public class InstallerTests
{
    const string Sdks = @"SOFTWARE\Microsoft\Microsoft SDKs\";
    /// <summary>
    /// {0} is an editor version and {1} an item name.
    /// </summary>
    const string Toolbox = @"SOFTWARE\Microsoft\VisualStudio\{0}\ToolboxControlsInstaller\{1}";

    /// <summary>
    /// A static constructor runs before any member of this class, so the redirect is in place
    /// before the registry is first touched.
    /// </summary>
    static InstallerTests()
    {
        // Mono keeps HKLM in files under MONO_REGISTRY_PATH, read when the registry is first touched.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
    }

    static object Value(string key, string name)
    {
        using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key))
        {
            // Returns null when the key is absent, so missing keys fail the equality checks rather
            // than throwing.
            return k == null ? null : k.GetValue(name);
        }
    }

    [Fact]
    public void RunnerInstallsCommitsAndUninstalls()
    {
        string programFiles = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string stateFile = Path.ChangeExtension(typeof(InstallAction.Installer).Assembly.Location, ".InstallState");

        // Install keeps PROGRAMFILES without its trailing backslash; Commit registers the folders and toolbox items.
        InstallHost.Program.Main(new[] { "PROGRAMFILES=" + programFiles + @"\" });
        using (FileStream file = File.OpenRead(stateFile))
        {
            // The state file holds a serialized dictionary; the path passed with a trailing
            // backslash comes back without it.
            Assert.Equal(programFiles, ((IDictionary)new BinaryFormatter().Deserialize(file))["PROGRAMFILES"]);
        }
        Assert.Equal(Path.Combine(programFiles, "SL3_DLLs"), Value(Sdks + @"Silverlight\v3.0\AssemblyFoldersEx\Zallavio3.RapidSpell.Silverlight", ""));
        Assert.Equal(Path.Combine(programFiles, "SL4_DLLs"), Value(Sdks + @"Silverlight\v4.0\AssemblyFoldersEx\Zallavio4.RapidSpell.Silverlight", ""));
        Assert.Equal(Path.Combine(programFiles, "WP7_DLLs"), Value(Sdks + @"Silverlight for Phone\v4.0\AssemblyFoldersEx\Zallavio4.RapidSpell.Silverlight.Phone", ""));
        Assert.Equal(Path.Combine(programFiles, "SL3_DLLs", "Zallavio3.RapidSpell.Silverlight.dll"),
            Value(string.Format(Toolbox, "9.0", "Zallavio3.RapidSpell.Silverlight"), "Codebase"));
        Assert.Equal(Path.Combine(programFiles, "SL5_DLLs", "Zallavio5.RapidSpell.Silverlight.dll"),
            Value(string.Format(Toolbox, "10.0", "Zallavio5.RapidSpell.Silverlight"), "Codebase"));

        // Uninstall removes the toolbox items (the assembly folders stay registered, as the code has it).
        InstallHost.Program.Main(new[] { "/u" });
        Assert.False(File.Exists(stateFile));
        foreach (string item in new[] { "9.0|Zallavio3.RapidSpell.Silverlight", "10.0|Zallavio4.RapidSpell.Silverlight",
            "10.0|Zallavio5.RapidSpell.Silverlight", "10.0|Zallavio4.RapidSpell.Silverlight.Phone" })
        {
            // Split yields a two-element string array, which the params object[] of Format takes
            // as its two arguments: "9.0|X" fills the version and the name.
            Assert.Null(Registry.LocalMachine.OpenSubKey(string.Format(Toolbox, item.Split('|'))));
        }
        Assert.NotNull(Value(Sdks + @"Silverlight\v3.0\AssemblyFoldersEx\Zallavio3.RapidSpell.Silverlight", ""));
    }

    [Fact]
    public void MissingProgramFilesFailsTheInstall()
    {
        // With no PROGRAMFILES argument, Main ends in a NullReferenceException.
        Assert.Throws<NullReferenceException>(() => InstallHost.Program.Main(new string[0]));
    }

    [Fact]
    public void UserDictionaryExampleRuns()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // The expected output holds only the word that is added and not removed again.
            UserDictionaryExample.Program.Main(new[] { "+teh", "+Zallavio", "-teh" });
        }
        finally
        {
            // Restored in finally, so a failure does not leave later output going into the
            // StringWriter.
            Console.SetOut(console);
        }
        Assert.Equal("Zallavio", output.ToString().Trim());
    }
}
