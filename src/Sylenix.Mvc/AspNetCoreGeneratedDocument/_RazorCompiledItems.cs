// Lists the precompiled views of this folder, so that MVC's compiled-view loader finds them.
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Views_SinglePage_SinglePageContainer), @"mvc.1.0.view", @"/Views/SinglePage/SinglePageContainer.cshtml")]
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Views_SinglePage_AccessDenied), @"mvc.1.0.view", @"/Views/SinglePage/AccessDenied.cshtml")]
