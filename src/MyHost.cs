/*
 * Serves as the drawing host that the drawing runtime asks for support files such as fonts, shape
 * files, patterns, font maps and external references. FindFile adds an extension picked from the
 * lookup hint when the name has none, then hands the name to SearchPath, which tries a fixed chain
 * of folders and returns the first match. Lookups that fail are kept in mUnresolved as "name|hint"
 * text. The constructor registers the new instance with the runtime, and OnStartup creates the one
 * instance. Most other overrides pass through to the base class; the font, company and registry
 * members return fixed values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace RevitToDWG
{
    class MyHost : HostApplicationServices
    {
        /// <summary>
        /// Filled only by FindFile on a failed lookup, one entry per failure, so a name that fails
        /// twice appears twice, e.g. "romans.shx|CompiledShapeFile".
        /// </summary>
        List<string> mUnresolved = new List<string>();

        public MyHost() : base()
        {
            // override the locale with US English
            int localeId = 1033;
            // Passing this makes the instance the active host, so every FindFile call from the
            // runtime lands in this class.
            Autodesk.AutoCAD.Runtime.RuntimeSystem.Initialize(this, localeId);
        }

        /// <summary>
        /// Tries the name as given (absolute, or relative to the current directory), then the
        /// assembly folder, ACAD, each PATH entry, SystemRoot\Fonts and finally the assembly's
        /// Fonts subfolder; the first existing file wins.
        /// </summary>
        private string SearchPath(string fileName)
        {
            if (File.Exists(fileName))
            {
                return fileName;
            }

            // Kept in a variable because the assembly folder is used again for the local Fonts
            // subfolder at the end of the search.
            string path = Path.GetDirectoryName(
                            Assembly.GetExecutingAssembly().Location);
            if (File.Exists(path + "\\" + fileName))
            {
                return path + "\\" + fileName;
            }

            // Search in AutoCAD's support path
            string acadPath = Environment.GetEnvironmentVariable("ACAD");
            // Skipped when ACAD is unset, as the test would become "\name", a path from the
            // current drive root.
            if (!string.IsNullOrEmpty(acadPath) && File.Exists(acadPath + "\\" + fileName))
            {
                return acadPath + "\\" + fileName;
            }

            // Search the folders listed in the PATH variable
            string[] searchPaths = Environment.GetEnvironmentVariable("Path").Split(';');
            foreach (string s in searchPaths)
            {
                // GetFullPath throws on an entry with invalid path characters (such as quotes),
                // so that entry is skipped.
                if (s.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    continue;
                // A relative PATH entry such as "." resolves against the current directory. An
                // empty entry, as from a trailing semicolon, yields "\name", which resolves from
                // the current drive root.
                string fullPath = Path.GetFullPath(s + "\\" + fileName);
                if (File.Exists(fullPath))
                {
                    return fullPath;
                }
            }

            // Search fonts in system folder
            string systemFonts = Environment.GetEnvironmentVariable("SystemRoot") + "\\Fonts\\";
            if (File.Exists(systemFonts + fileName))
            {
                return systemFonts + fileName;
            }

            string localFonts = path + "\\Fonts\\";
            if (File.Exists(localFonts + fileName))
            {
                return localFonts + fileName;
            }


            //if we get here, we coulnd't find the file.
            Utils.MsgFormatString("ERR_FILE_NOT_FOUND", fileName);
            // An empty string is the miss signal that FindFile checks; the message has already
            // been shown by then.
            return "";
        }

        public override string FindFile(string fileName, Database database, FindFileHint hint)
        {
            // The dot test covers the whole string, so "C:\my.dir\romans" gets no extension even
            // though the file name has none.
            if (!fileName.Contains(".")) //jsut in case.
            {
                string ext = "";
                // Hints not listed leave the name unchanged; e.g. "romans" with CompiledShapeFile
                // becomes "romans.shx".
                switch (hint)
                {
                    case FindFileHint.CompiledShapeFile:
                        ext = ".shx"; break;

                    case FindFileHint.TrueTypeFontFile:
                        ext = ".ttf"; break;

                    case FindFileHint.PatternFile:
                        ext = ".pat"; break;

                    case FindFileHint.ArxApplication:
                        ext = ".dbx"; break;

                    case FindFileHint.FontMapFile:
                        ext = ".fmp"; break;

                    case FindFileHint.XRefDrawing:
                        ext = ".dwg"; break;

                    default: break;
                }


                fileName += ext;
            }

            string path = SearchPath(fileName);
            // Records the miss, then still returns the empty string to the runtime.
            if (path == "")
            {
                mUnresolved.Add(fileName + "|" + hint.ToString());
            }

            // For now, we check if the file/path resolving so far is
            // okay
            return path;
        }

        public override string GetPassword(
            string dwgName,
            PasswordOptions options
        )
        {
            return base.GetPassword(dwgName, options);
        }

        public override string GetRemoteFile(Uri url, bool ignoreCache)
        {
            return base.GetRemoteFile(url, ignoreCache);
        }

        public override Uri GetUrl(string localFile)
        {
            return base.GetUrl(localFile);
        }

        public override bool IsUrl(string filePath)
        {
            return base.IsUrl(filePath);
        }

        public override void LoadApplication(
            string appName,
            ApplicationLoadReasons why,
            bool printIt,
            bool asCmd
        )
        {
            base.LoadApplication(appName, why, printIt, asCmd);
        }

        public override void PutRemoteFile(Uri url, string localFile)
        {
            base.PutRemoteFile(url, localFile);
        }

        /// <summary>
        /// Supplies "txt.shx" as the substitute font name.
        /// </summary>
        public override string AlternateFontName 
        {
            get { return "txt.shx"; }
        }

        public override string CompanyName 
        {
            get { return "CompanyName"; }
        }

        public override string FontMapFileName 
        {
            get { return base.FontMapFileName; }
        }

        public override string LocalRootFolder 
        {
            get { return base.LocalRootFolder; }
        }

        public override ModelerFlavor ModelerFlavor 
        {
            get 
            { 
                return base.ModelerFlavor; 
            }
        }

        public override string Product 
        {
            get{ return base.Product; }
        }

        public override string Program
        {
            get { return base.Program; }
        }

        /// <summary>
        /// The machine key and the user key below return the same registry path.
        /// </summary>
        public override string MachineRegistryProductRootKey
        {
            get
            {
                return "Software\\Autodesk\\RTD_RealDWG\\R19.1";
            }
        }

        public override string UserRegistryProductRootKey 
        {
            get { return "Software\\Autodesk\\RTD_RealDWG\\R19.1"; } 
        }

        public override string RoamableRootFolder 
        {
            get { return base.RoamableRootFolder; } 
        }

    }
}
