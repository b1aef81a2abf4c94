/*
 * Render chooses between a bundle's source files and its single output file, then writes one tag
 * per file under baseUrl. Sources are used for Debug, or for Script in development, and only when
 * the provider knows the bundle. Otherwise the output path gets a version query taken from the
 * file's last write time in the web root.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

namespace Sylenix.Mvc.Bundles
{
    /// <summary>
    /// Writes the script or link tags of a bundle: its source files, or its output file stamped with
    /// the file's write time so browsers fetch a new build.
    /// </summary>
    public class BundleHtmlHelper
    {
        private readonly string webRootPath;
        private readonly string baseUrl;
        private readonly IBundleProvider bundleProvider;
        private readonly bool isDevelopment;

        public BundleHtmlHelper(string webRootPath, string baseUrl, IBundleProvider bundleProvider, bool isDevelopment)
        {
            this.webRootPath = webRootPath;
            this.baseUrl = baseUrl;
            this.bundleProvider = bundleProvider;
            this.isDevelopment = isDevelopment;
        }

        public IHtmlContent Render(string name, BundleResourceType resourceType)
        {
            var useSources = resourceType == BundleResourceType.Debug
                || (resourceType == BundleResourceType.Script && isDevelopment);
            var inputFiles = useSources ? bundleProvider.GetInputFiles(name) : null;
            var files = inputFiles ?? new[] { name.TrimStart('~', '/') + Version(name) };

            var html = new StringBuilder();
            foreach (var file in files)
            {
                // Trimming the trailing slash of baseUrl avoids a double slash; for example
                // "/app/" and "js/a.js" give "/app/js/a.js".
                var url = HtmlEncoder.Default.Encode(baseUrl.TrimEnd('/') + "/" + file);
                // The query string is split off before the extension test, so a versioned ".css"
                // file still gets a link tag, and any other extension gets a script tag.
                html.AppendLine(Path.GetExtension(file.Split('?').First()).Equals(".css", System.StringComparison.OrdinalIgnoreCase)
                    ? $"<link rel=\"stylesheet\" href=\"{url}\" />"
                    : $"<script src=\"{url}\"></script>");
            }

            return new HtmlString(html.ToString());
        }

        private string Version(string name)
        {
            var path = Path.Combine(webRootPath ?? string.Empty, name.TrimStart('~', '/'));
            // A missing file adds no query; otherwise "site.css" becomes "site.css?v=" followed by
            // the file's UTC write time in ticks.
            return File.Exists(path) ? "?v=" + File.GetLastWriteTimeUtc(path).Ticks : string.Empty;
        }
    }
}
