// Lists the precompiled views of this folder, so that MVC's compiled-view loader finds them.
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Enterprise_Views_HttpOutboundEndpoint_Edit), @"mvc.1.0.view", @"/Enterprise/Views/HttpOutboundEndpoint/Edit.cshtml")]
