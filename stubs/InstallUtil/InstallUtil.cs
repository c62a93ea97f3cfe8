// A plain stand-in for Windows' InstallUtil.exe: InstallUtil [/u] [/name=value ...] <assembly>.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
namespace InstallUtil
{
    /// <summary>
    /// Runs each [RunInstaller(true)] Installer of an assembly: Install, Commit and OnCommitted, or Uninstall with /u.
    /// </summary>
    class InstallUtil
    {
        static int Main(string[] args)
        {
            // Every Windows machine has the Run key; Mono's registry starts without it.
            Registry.LocalMachine.CreateSubKey(@"software\microsoft\windows\currentversion\run").Close();
            InstallContext context = new InstallContext();
            foreach (string arg in args.Where(a => a.StartsWith("/") && a.Contains("=")))
            {
                context.Parameters[arg.Substring(1, arg.IndexOf('=') - 1)] = arg.Substring(arg.IndexOf('=') + 1);
            }
            foreach (Type type in Assembly.LoadFrom(args.Last()).GetExportedTypes().Where(t => t.IsSubclassOf(typeof(Installer)) && t.GetCustomAttribute<RunInstallerAttribute>()?.RunInstaller == true))
            {
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = context;
                Hashtable state = new Hashtable();
                if (args.Contains("/u"))
                {
                    installer.Uninstall(state);
                    Console.WriteLine("Uninstalled");
                    continue;
                }
                try
                {
                    installer.Install(state);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    return 1;
                }
                installer.Commit(state);
                // Mono's Commit does not raise OnCommitted, as Windows' does.
                typeof(Installer).GetMethod("OnCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { state });
                Console.WriteLine("Installed");
            }
            return 0;
        }
    }
}
