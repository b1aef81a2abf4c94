/*
 * Maps request paths onto a physical directory by removing a configured leading segment, so that
 * "basePath/x" resolves to "x" under the root; listings, file lookups and watches all go through
 * the same rewrite before reaching the wrapped PhysicalFileProvider.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;

namespace Sylenix.Mvc {
    public class DebugSourcesProvider : IFileProvider {
        readonly string basePath;
        private readonly PhysicalFileProvider physicalProvider;

        public DebugSourcesProvider(string root, string basePath) {
            physicalProvider = new PhysicalFileProvider(root);
            this.basePath = basePath;
        }

        public override string ToString() {
            return physicalProvider.Root;
        }

        public IDirectoryContents GetDirectoryContents(string subpath) {
            return physicalProvider.GetDirectoryContents(GetPath(subpath));
        }

        public IFileInfo GetFileInfo(string subpath) {
            return physicalProvider.GetFileInfo(GetPath(subpath));
        }

        public IChangeToken Watch(string filter) {
            return physicalProvider.Watch(GetPath(filter));
        }

        protected string GetPath(string subpath) {
            // Leading slashes are trimmed only when the path starts with basePath, and the segment
            // is removed only when followed by "/": with basePath "src", "/src/a.cs" becomes
            // "a.cs", "/src" becomes "src", and "/lib/a.cs" is returned unchanged.
            if (subpath.TrimStart('/').StartsWith(basePath)) {
                subpath = subpath.TrimStart('/');
                var pref = basePath + "/";
                if (subpath.StartsWith(pref)) {
                    subpath = subpath.Remove(0, pref.Length);
                }
            }
            return subpath;
        }
    }
}
