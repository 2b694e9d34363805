// Stand-in for Microsoft.AspNet.Web.Optimization (not served here): bundles are not joined or minified;
// Styles.Render and Scripts.Render write one tag for each existing file of a bundle.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public class Bundle
    {
        public Bundle(string virtualPath)
        {
            Path = virtualPath;
            Files = new List<string>();
        }

        public string Path { get; private set; }
        public List<string> Files { get; private set; }

        public virtual Bundle Include(params string[] virtualPaths)
        {
            Files.AddRange(virtualPaths);
            return this;
        }

        /// <summary>The app-relative URLs of the files that exist, "{version}" and "*" matched against the folder.</summary>
        public IEnumerable<string> Resolve()
        {
            foreach (var file in Files)
            {
                string folder = VirtualPathUtility.GetDirectory(file);
                string name = VirtualPathUtility.GetFileName(file);
                string physical = HostingEnvironment.MapPath(folder);
                if (physical == null || !Directory.Exists(physical)) continue;
                var pattern = new Regex("^" + Regex.Escape(name).Replace("\\{version}", @"(\d+(?:\.\d+)*)").Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
                foreach (var found in Directory.GetFiles(physical).Select(System.IO.Path.GetFileName).Where(f => pattern.IsMatch(f)).OrderBy(f => f))
                    yield return VirtualPathUtility.ToAbsolute(folder + found);
            }
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle>
    {
        public Bundle GetBundleFor(string virtualPath)
        {
            return this.FirstOrDefault(b => string.Equals(b.Path, virtualPath, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class BundleTable
    {
        private static readonly BundleCollection _Bundles = new BundleCollection();
        public static BundleCollection Bundles { get { return _Bundles; } }
    }

    internal static class TagWriter
    {
        public static IHtmlString Render(string format, string[] paths)
        {
            var sb = new StringBuilder();
            foreach (var path in paths)
            {
                var bundle = BundleTable.Bundles.GetBundleFor(path);
                var urls = bundle != null ? bundle.Resolve() : new[] { VirtualPathUtility.ToAbsolute(path) };
                foreach (var url in urls)
                    sb.AppendLine(string.Format(format, HttpUtility.HtmlAttributeEncode(url)));
            }
            return new HtmlString(sb.ToString());
        }
    }

    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            return TagWriter.Render("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
        }
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return TagWriter.Render("<script src=\"{0}\"></script>", paths);
        }
    }
}
