/*
 * Marks a target with one controller string, fixed at construction and exposed read-only.
 */
namespace QualaNor.DataIntegration.Attributes;

public class ImportControllerAttribute : Attribute
{
    public ImportControllerAttribute(string controller)
    {
        Controller = controller;
    }

    public string Controller { get; }
}
