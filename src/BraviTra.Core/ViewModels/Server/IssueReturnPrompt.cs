/*
 * Base prompt with a name and display text, both change-notifying through SetProperty, shown by
 * its name.
 */
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.ViewModels.Server;

public class IssueReturnPrompt : Entity
{
    private string name;
    private string text;

    public string Name { get => name; set => SetProperty(ref name, value); }
    public string Text { get => text; set => SetProperty(ref text , value); }

    public override string ToString() => Name;
}
