// Lists the precompiled views of this folder, so that MVC's compiled-view loader finds them.
[assembly: global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemAttribute(typeof(AspNetCoreGeneratedDocument.Simulation_Views_Shared_SimulationTemplates), @"mvc.1.0.view", @"/Simulation/Views/Shared/SimulationTemplates.cshtml")]
