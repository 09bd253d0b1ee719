// Stand-in for the Revit host program: loads an add-in from its .addin manifest, starts it, opens a
// model file (stand-in format) as the active document, runs one external command and shuts down.
// Usage: HostRunner.exe <manifest.addin> <model file> <CommandClassName> [<active view name>]
// The host language is English_USA, or the LanguageType named by the environment variable REVIT_LANGUAGE.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace HostRunner
{
    public static class Host
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("Usage: HostRunner.exe <manifest.addin> <model file> <CommandClassName> [<active view name>]");
                return 1;
            }
            int rc = Run(args[0], args[1], args[2], args.Length > 3 ? args[3] : null, out string message, out Result result);
            if (rc == 0)
            {
                Console.WriteLine("Result: " + result);
                Console.WriteLine("Message: " + message);
            }
            return rc;
        }

        /// <summary>
        /// Runs the command as Revit would. Returns 0 when the add-in, the command and the model
        /// loaded (whatever the command's result), 1 otherwise (the reason is on standard error).
        /// </summary>
        public static int Run(string manifest, string model, string command, string view, out string message, out Result result)
        {
            message = "";
            result = Result.Failed;
            IExternalApplication app = null;
            IExternalCommand cmd;
            Document doc;
            UIControlledApplication uiApp = new UIControlledApplication(new ControlledApplication(Language()));
            try
            {
                XElement root = XDocument.Load(manifest).Root;
                string dir = Path.GetDirectoryName(Path.GetFullPath(manifest));
                // Like Revit, the add-in's own dependencies are found in its folder.
                AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
                {
                    string file = Path.Combine(dir, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(file) ? Assembly.LoadFrom(file) : null;
                };
                XElement appEntry = root.Elements("AddIn").FirstOrDefault(a => (string)a.Attribute("Type") == "Application");
                XElement cmdEntry = root.Elements("AddIn").FirstOrDefault(a => (string)a.Attribute("Type") == "Command"
                    && ((string)a.Element("FullClassName") == command || ((string)a.Element("FullClassName") ?? "").EndsWith("." + command)));
                if (cmdEntry == null) throw new ArgumentException("no command " + command + " in " + manifest);
                if (appEntry != null)
                {
                    app = (IExternalApplication)Create(dir, appEntry);
                    if (app.OnStartup(uiApp) != Result.Succeeded) throw new InvalidOperationException("the add-in's OnStartup failed");
                }
                doc = RevitStandIn.ModelFile.Open(model, view);
                // Revit creates the command object when the user picks it, after start-up.
                cmd = (IExternalCommand)Create(dir, cmdEntry);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Load failure: " + e);
                app?.OnShutdown(uiApp);
                return 1;
            }

            ExternalCommandData data = new ExternalCommandData(new UIApplication(new Application(), new UIDocument(doc)));
            try
            {
                result = cmd.Execute(data, ref message, new ElementSet());
            }
            catch (Exception e)
            {
                // Revit reports a command that throws as failed.
                result = Result.Failed;
                message = e.Message;
            }
            app?.OnShutdown(uiApp);
            return 0;
        }

        static LanguageType Language()
        {
            string s = Environment.GetEnvironmentVariable("REVIT_LANGUAGE");
            return string.IsNullOrEmpty(s) ? LanguageType.English_USA : (LanguageType)Enum.Parse(typeof(LanguageType), s);
        }

        /// <summary>Creates the class an AddIn entry names; its Assembly path is relative to the manifest's folder.</summary>
        static object Create(string dir, XElement entry)
        {
            string asm = ((string)entry.Element("Assembly")).Replace('\\', Path.DirectorySeparatorChar);
            Assembly a = Assembly.LoadFrom(Path.Combine(dir, asm));
            string cls = (string)entry.Element("FullClassName");
            Type t = a.GetType(cls, true);
            return Activator.CreateInstance(t);
        }
    }
}
