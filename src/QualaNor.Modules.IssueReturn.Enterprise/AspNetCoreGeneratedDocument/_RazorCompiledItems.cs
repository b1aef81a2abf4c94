// Lists the precompiled views of this folder, so that MVC's compiled-view loader finds them.
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.IssueReturn_Enterprise_Views_QualificationType_Edit), @"mvc.1.0.view", @"/IssueReturn.Enterprise/Views/QualificationType/Edit.cshtml")]
