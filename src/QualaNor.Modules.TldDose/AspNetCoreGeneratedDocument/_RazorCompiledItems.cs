// Lists the precompiled views of this folder, so that MVC's compiled-view loader finds them.
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.TldDose_Views_PassiveDosimetryRecord_Edit), @"mvc.1.0.view", @"/TldDose/Views/PassiveDosimetryRecord/Edit.cshtml")]
