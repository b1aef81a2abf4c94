// Lists the precompiled views of this folder, so that MVC's compiled-view loader finds them.
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Reporting_Views_Shared_ReportingHeader), @"mvc.1.0.view", @"/Reporting/Views/Shared/ReportingHeader.cshtml")]
