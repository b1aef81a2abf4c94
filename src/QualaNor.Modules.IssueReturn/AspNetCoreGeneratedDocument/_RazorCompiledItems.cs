// Lists the precompiled views of this folder, so that MVC's compiled-view loader finds them.
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.IssueReturn_Views_Templates_DateTime), @"mvc.1.0.view", @"/IssueReturn/Views/Templates/DateTime.cshtml")]
