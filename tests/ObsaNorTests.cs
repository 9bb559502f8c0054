/*
 * Runs the installer's Install, Commit and Uninstall steps against a registry kept in a temporary
 * folder. It checks that both file extensions point to one file type, whose icon and open command
 * sit under the given install folder, and that uninstalling removes all three keys. The registry
 * path is set before HKEY_CLASSES_ROOT is first touched, and the folder is removed afterward
 * whether or not the checks pass.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using Microsoft.Win32;
using ObsaNor;
using Xunit;

public class ObsaNorTests
{
    // Install and Commit, then Uninstall, as the installer tool runs them with its INSTALLDIR
    // parameter (set as is: Mono's InstallContext lowers parsed values). Mono keeps
    // HKEY_CLASSES_ROOT under MONO_REGISTRY_PATH (read at the first use of that hive), here a
    // temporary folder.
    [Fact]
    public void CommitRegistersBothExtensionsAndUninstallRemovesThem()
    {
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        string installDir = Path.Combine(root, "Inst");
        Directory.CreateDirectory(installDir);
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
        try
        {
            Installer1 installer = new Installer1 { Context = new InstallContext() };
            installer.Context.Parameters["INSTALLDIR"] = installDir;
            Hashtable state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);

            foreach (string extension in new[] { ".svs2", ".svs" })
            {
                // Each extension's default value is the file type's key name, which is then opened
                // in the same hive; the open command quotes both the program path and the %1
                // argument.
                string id = (string)Registry.ClassesRoot.OpenSubKey(extension).GetValue("");
                Assert.Equal("DataVS2GUI15.svsProject", id);
                RegistryKey type = Registry.ClassesRoot.OpenSubKey(id);
                Assert.Equal("DataVS2GUI Project Files", type.GetValue(""));
                Assert.Equal(Path.Combine(installDir, "VS_vision.ico") + ",0", type.OpenSubKey("DefaultIcon").GetValue(""));
                Assert.Equal("Open", type.OpenSubKey("shell").GetValue(""));
                Assert.Equal("\"" + Path.Combine(installDir, "LayoutEFbis.exe") + "\" \"%1\"",
                    type.OpenSubKey(@"shell\Open\command").GetValue(""));
            }

            installer.Uninstall(state);
            Assert.Null(Registry.ClassesRoot.OpenSubKey(".svs2"));
            Assert.Null(Registry.ClassesRoot.OpenSubKey(".svs"));
            Assert.Null(Registry.ClassesRoot.OpenSubKey("DataVS2GUI15.svsProject"));
        }
        finally
        {
            // The registry lives inside root, so this one delete clears both it and the install
            // folder.
            Directory.Delete(root, true);
        }
    }
}
