/*
 * Holds the switch that both dose summary middlewares read; enabled by default.
 */
namespace QualaNor.Modules.IssueReturn.SavePipeline.Middleware;

public class MiddlewareOptions
{
    public bool IsEnabled { get; set; } = true;
}
