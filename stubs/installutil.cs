// Stand-in for installutil's part in installing the service, for Mono's csharp shell: Mono's
// Installer.Install is empty, so this raises BeforeInstall, then AfterInstall, on each installer
// in ProjectInstaller.Installers, as installutil does on Windows. Run from the run folder with
// the project's bin/ given:
//   csharp -r:System.Configuration.Install -r:../bin/MivozaWHSService.exe ../stubs/installutil.cs
using System.Configuration.Install;
using System.Reflection;

// Windows always has HKEY_USERS\.DEFAULT; a new Mono registry does not.
Microsoft.Win32.Registry.Users.CreateSubKey(".DEFAULT").Close();
var installers = new TorvaDor.ProjectInstaller().Installers;
foreach (string step in new[] { "OnBeforeInstall", "OnAfterInstall" })
    foreach (Installer installer in installers)
        typeof(Installer).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { new Hashtable() });
print("installed");
