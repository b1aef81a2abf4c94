/*
 * One selectable option, with the lowercase id/text shape used by Select2 results.
 */
namespace BraviTra.Core.ViewModels.Server.Responses
{
    public class Select2Option
    {
        public object id { get; set; }

        public string text { get; set; }

        public object data { get; set; }
    }
}
