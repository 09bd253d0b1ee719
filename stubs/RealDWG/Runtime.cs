// Stand-in for RealDWG (CAD drawing database library): runtime part - library exception, class
// info, start-up with a host, the host services base class, colours (ACI) and the application name.
using System;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Error raised by the drawing library; Message holds the status name (e.g. eKeyNotFound).</summary>
    public class Exception : SystemException
    {
        internal Exception(string status) : base(status) { }
    }

    public sealed class RXClass
    {
        internal RXClass(string dxfName) { DxfName = dxfName; }
        public string DxfName { get; }
    }

    public static class RuntimeSystem
    {
        /// <summary>Registers the host services object and the locale; must run before databases are used.</summary>
        public static void Initialize(HostApplicationServices hostServices, int lcid)
        {
            HostApplicationServices.Host = hostServices ?? throw new Exception("eNullPtr");
            HostApplicationServices.Lcid = lcid;
        }
    }
}

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>Only named through an alias by the add-in; it has no members there.</summary>
    public static class Application { }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum FindFileHint { CompiledShapeFile, TrueTypeFontFile, PatternFile, ArxApplication, FontMapFile, XRefDrawing }
    public enum PasswordOptions { }
    public enum ApplicationLoadReasons { }
    public enum ModelerFlavor { }

    /// <summary>Services the host program supplies; every member has a plain default.</summary>
    public abstract class HostApplicationServices
    {
        internal static HostApplicationServices Host;
        internal static int Lcid = 1033;

        protected HostApplicationServices() { }

        /// <summary>Database that default-dependent calls (SetDatabaseDefaults, LayoutManager) work on.</summary>
        public static Database WorkingDatabase { get; set; }

        public virtual string FindFile(string fileName, Database database, FindFileHint hint) => File.Exists(fileName) ? Path.GetFullPath(fileName) : "";
        public virtual string GetPassword(string dwgName, PasswordOptions options) => "";
        // No remote file transfer in the stand-in: the URL is handed back unresolved.
        public virtual string GetRemoteFile(Uri url, bool ignoreCache) => "";
        public virtual Uri GetUrl(string localFile) => Uri.TryCreate(localFile, UriKind.Absolute, out Uri u) ? u : null;
        public virtual bool IsUrl(string filePath) => Uri.TryCreate(filePath, UriKind.Absolute, out Uri u) && (u.Scheme == "http" || u.Scheme == "https" || u.Scheme == "ftp");
        // Object-enabler applications are not loaded by the stand-in.
        public virtual void LoadApplication(string appName, ApplicationLoadReasons why, bool printIt, bool asCmd) { }
        public virtual void PutRemoteFile(Uri url, string localFile) { }
        public virtual string AlternateFontName => "txt.shx";
        public virtual string CompanyName => "";
        public virtual string FontMapFileName => "";
        public virtual string LocalRootFolder => AppDomain.CurrentDomain.BaseDirectory;
        public virtual string RoamableRootFolder => AppDomain.CurrentDomain.BaseDirectory;
        public virtual ModelerFlavor ModelerFlavor => default(ModelerFlavor);
        public virtual string Product => "RealDWG";
        public virtual string Program => "RealDWG";
        public virtual string MachineRegistryProductRootKey => "";
        public virtual string UserRegistryProductRootKey => "";
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByAci }

    public struct EntityColor
    {
        internal EntityColor(short index) { ColorIndex = index; }
        public short ColorIndex { get; }
    }

    /// <summary>An ACI colour, or a true colour that also knows its nearest ACI index.</summary>
    public sealed class Color
    {
        internal short aci = 7;
        internal int rgb = -1;

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex)
        {
            if (colorIndex < 0 || colorIndex > 256) throw new Runtime.Exception("eInvalidColorIndex");
            return new Color { aci = colorIndex };
        }

        public static Color FromRgb(byte red, byte green, byte blue)
        {
            return new Color { rgb = (red << 16) | (green << 8) | blue, aci = Nearest(red, green, blue) };
        }

        public EntityColor EntityColor => new EntityColor(aci);

        /// <summary>Our own approximation of the 255-colour index palette.</summary>
        internal static int[] Rgb(int i)
        {
            int[][] basic = { null, new[] { 255, 0, 0 }, new[] { 255, 255, 0 }, new[] { 0, 255, 0 }, new[] { 0, 255, 255 },
                new[] { 0, 0, 255 }, new[] { 255, 0, 255 }, new[] { 255, 255, 255 }, new[] { 128, 128, 128 }, new[] { 192, 192, 192 } };
            if (i < 10) return basic[i];
            if (i >= 250) { int g = 51 + (i - 250) * 204 / 5; return new[] { g, g, g }; }
            double h = (i / 10 - 1) * 15.0, v = new[] { 1.0, 0.8, 0.6, 0.5, 0.3 }[(i % 10) / 2], s = i % 2 == 0 ? 1.0 : 0.5;
            double c = v * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), mm = v - c;
            double[] p = h < 60 ? new[] { c, x, 0 } : h < 120 ? new[] { x, c, 0 } : h < 180 ? new[] { 0, c, x } : h < 240 ? new[] { 0, x, c } : h < 300 ? new[] { x, 0, c } : new[] { c, 0, x };
            return new[] { (int)Math.Round((p[0] + mm) * 255), (int)Math.Round((p[1] + mm) * 255), (int)Math.Round((p[2] + mm) * 255) };
        }

        static short Nearest(int r, int g, int b)
        {
            short best = 7;
            long bd = long.MaxValue;
            for (short i = 1; i < 256; i++)
            {
                int[] c = Rgb(i);
                long d = (long)(c[0] - r) * (c[0] - r) + (long)(c[1] - g) * (c[1] - g) + (long)(c[2] - b) * (c[2] - b);
                if (d < bd) { bd = d; best = i; }
            }
            return best;
        }
    }
}
