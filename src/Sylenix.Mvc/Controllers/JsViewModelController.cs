/*
 * Serves generated JavaScript for view-model types and emits the script tags that load it. Get
 * resolves an assembly by simple name among the candidate assemblies. It then returns either the
 * script for one type marked with JSViewModelAttribute or, when typeName is "bundle", the scripts
 * for that whole assembly. GenerateScriptHtml writes one bundle tag per candidate assembly,
 * pointing back at Get through a Js/{assembly}/bundle.js path. Both paths share a static cache of
 * candidate assemblies filled on first use, so assemblies loaded afterwards are not seen.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Sylenix.CS.Attributes;
using Sylenix.Mvc.Scripts.Generation;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;

#endregion

namespace Sylenix.Mvc.Controllers
{
    public class JsViewModelController : Controller
    {
        /// <summary>
        /// Shared by every controller instance; null until the first lookup, then holds the
        /// assemblies found at that moment.
        /// </summary>
        private static IEnumerable<Assembly>? candidateAssemblyCache;

        internal const string BUNDLE = "bundle";
        /// <summary>
        /// {0} is the app base path, {1} the escaped assembly name and {2} a version used only in
        /// the query string, so a changed assembly gives a new URL.
        /// </summary>
        static readonly string BUNDLE_SCRIPT_TEMPLATE = "    <script type='text/javascript' src='{0}Js/{1}/bundle.js?v={2}'></script>" + Environment.NewLine;

        public JsViewModelController()
        {
        }

        public IActionResult Get(string assembly, string typeName)
        {
            string output;
            // The literal "bundle" switches to whole-assembly output, so a type named exactly
            // "bundle" can't be requested singly.
            if (typeName != BUNDLE)
            {
                var typeAssembly = FindCandidateAssembly(assembly);
                var type = typeAssembly?.GetType(typeName);
                // A type that exists but lacks the attribute gets the same 404 as a missing one,
                // so only marked types are generated.
                if (type == null || type.GetTypeInfo().GetCustomAttributes(typeof(JSViewModelAttribute), false).Length == 0)
                    return NotFound($"Could not resolve type '{typeName}' from assembly '{assembly}'.");

                output = JSViewModelGenerator.GenerateJsViewModel(type);
            }
            else
            {
                Assembly? asm = FindCandidateAssembly(assembly);
                if (asm == null)
                {
                    return NotFound("Could not find assembly '" + assembly + "'.");
                }
                // Use asm here to find only the types within just the specified bundle assembly and find relevant info for those specific types,
                // iterating only through this assembly to produce bundle within the context of this assembly instead of all loaded Assemblies. 

                output = JSViewModelGenerator.GenerateScripts(asm);
            }

            return Content(output, "text/javascript");
        }

        public HtmlString GenerateScriptHtml(IUrlHelper urlhelper)
        {
            StringBuilder sb = new StringBuilder();
            IEnumerable<Assembly> assemblies = candidateAssemblyCache ?? (candidateAssemblyCache = GetAssemblies());

            foreach (var asm in assemblies)
            {
                long version;

                // The version is the assembly file's last write time in ticks; an assembly without
                // a rooted, existing file falls back to midnight today, so its URL changes once a
                // day.
                if (Path.IsPathRooted(asm.Location) && System.IO.File.Exists(asm.Location))
                {
                    var fileInfo = new FileInfo(asm.Location);
                    version = fileInfo.LastWriteTimeUtc.Ticks;
                }
                else // Use today for weird situation
                {
                    version = DateTime.Today.Ticks;
                }

                var assemblyName = asm.GetName();
                // For a site at the root this gives src='/Js/Sylenix.Admin/bundle.js?v=...'.
                // Content("~/") supplies the trailing slash.
                sb.AppendFormat(
                    BUNDLE_SCRIPT_TEMPLATE,
                    urlhelper.Content("~/"),
                    Uri.EscapeDataString(assemblyName.Name ?? string.Empty),
                    version
                    );
            }

            var html = sb.ToString();
            var htmlString = new HtmlString(html);

            return htmlString;
        }

        private Assembly? FindCandidateAssembly(string assembly)
        {
            // Parses a display name, so "Sylenix.Admin, Version=..." and "sylenix.admin" both
            // match by simple name, ignoring case.
            var name = new AssemblyName(assembly).Name;
            IEnumerable<Assembly> assemblies = candidateAssemblyCache ?? (candidateAssemblyCache = GetAssemblies());
            return assemblies.FirstOrDefault(a => string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private IList<Assembly> GetAssemblies()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            bool hasAttribute;

            // If GetTypes throws for an assembly, the exception is swallowed and the whole
            // assembly is left out rather than stopping the scan.
            List<Assembly> candidateAssemblies = assemblies.Where(m =>
            {
                hasAttribute = false;

                try
                {
                    hasAttribute = m.GetTypes().Any(t =>
                        t.GetTypeInfo().GetCustomAttributes(typeof(JSViewModelAttribute), false).Length > 0);
                }
                catch { }

                return hasAttribute;
            }).ToList();

            return candidateAssemblies.ToArray();
        }
    }
}
