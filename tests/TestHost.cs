using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace RevitToDWG.Tests
{
    /// <summary>
    /// Runs the add-in as the host runner does, on a fresh data folder, and answers its dialogs
    /// and message boxes from a timer on the UI thread.
    /// </summary>
    public static class TestHost
    {
        public static readonly string OutDir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Root = Path.GetFullPath(Path.Combine(OutDir, "..", "..", "..", ".."));
        public static readonly string Manifest = Path.Combine(OutDir, "RevitToDWG.addin");
        public static readonly string Model = Path.Combine(Root, "stubs", "SampleModel", "sample.rvt-text");
        private const string RegKey = "Software\\Example Vendor\\RevitToDWG";

        /// <summary>
        /// Texts of the message boxes shown during the last Drive.
        /// </summary>
        public static List<string> Messages = new List<string>();

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rtd_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Points the registry at a new empty data folder and export folder, so the next start
        /// seeds the data folder as a first run does, with current as the current configuration.
        /// Returns the data folder.
        /// </summary>
        public static string FreshDataDir(out string exportDir, string current = "AIA")
        {
            string baseDir = NewDir();
            exportDir = NewDir();
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegKey);
            key.SetValue("BaseDir", baseDir);
            key.SetValue("CurrConfiguration", current);
            key.SetValue("CurExportDir", exportDir);
            key.Close();
            return baseDir;
        }

        /// <summary>
        /// Runs a command through the host runner in this process.
        /// </summary>
        public static Result RunCommand(string command, string view, out string message)
        {
            Result result;
            if (HostRunner.Host.Run(Manifest, Model, command, view, out message, out result) != 0)
                throw new Exception("host runner load failure");
            return result;
        }

        /// <summary>
        /// Runs body on a UI thread. Every 100 ms the newest open form is handed to act, or, when
        /// it is a message box, its text is recorded and it is answered with answer(text)
        /// (default Yes/OK). The run fails when it outlasts the timeout.
        /// </summary>
        public static void Drive(Action body, Action<Form> act, Func<string, DialogResult> answer = null, int timeoutMs = 60000)
        {
            Messages = new List<string>();
            Exception error = null;
            Thread t = new Thread(() =>
            {
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                bool busy = false;
                timer.Tick += (s, e) =>
                {
                    if (busy || Application.OpenForms.Count == 0) return;
                    busy = true;
                    try
                    {
                        Form f = Application.OpenForms[Application.OpenForms.Count - 1];
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null)
                        {
                            string msg = (string)text.GetValue(f);
                            Messages.Add(msg);
                            DialogResult r = answer == null ? DialogResult.Yes : answer(msg);
                            f.DialogResult = r;
                            f.Close();
                        }
                        else if (act != null && f.Visible)
                            act(f);
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                        foreach (Form f in new List<Form>(FormsOf<Form>())) f.Close();
                    }
                    busy = false;
                };
                timer.Start();
                try { body(); }
                catch (Exception ex) { error = error ?? ex; }
                timer.Stop();
            });
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            if (!t.Join(timeoutMs))
            {
                t.Abort();
                throw new TimeoutException("UI run did not end; messages: " + string.Join(" | ", Messages));
            }
            if (error != null) throw new Exception("UI run failed: " + error.Message, error);
        }

        /// <summary>
        /// An act for Drive that runs the steps in order, one per tick, each on the newest form;
        /// a form still shown after the last step fails the run.
        /// </summary>
        public static Action<Form> Steps(params Action<Form>[] steps)
        {
            int i = 0;
            return f =>
            {
                if (i == steps.Length) throw new Exception("form " + f.GetType().Name + " still open after the last step");
                steps[i++](f);
            };
        }

        /// <summary>
        /// Clicks a button of a form once the current tick is over, so the dialogs and message
        /// boxes it opens are driven as well.
        /// </summary>
        public static void Click(Form f, string button)
        {
            Button b = Get<Button>(f, button);
            f.BeginInvoke((Action)b.PerformClick);
        }

        /// <summary>
        /// The add-in's text for a string key, formatted with args.
        /// </summary>
        public static string Text(string key, params object[] args)
        {
            return string.Format(ReviToDWG_App.rm.GetString(key, ReviToDWG_App.curCulture), args);
        }

        public static IEnumerable<T> FormsOf<T>() where T : Form
        {
            foreach (Form f in Application.OpenForms)
                if (f is T) yield return (T)f;
        }

        /// <summary>
        /// A private field or control of a form.
        /// </summary>
        public static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Calls a private handler of a form.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>
        /// Runs the host runner program in a new process with its own HOME; returns its output.
        /// </summary>
        public static string RunProcess(string home, string command, string view)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" \"{2}\" {3} \"{4}\"",
                Path.Combine(OutDir, "HostRunner.exe"), Manifest, Model, command, view));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
            psi.EnvironmentVariables.Remove("XDG_DATA_HOME");
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }
    }
}
