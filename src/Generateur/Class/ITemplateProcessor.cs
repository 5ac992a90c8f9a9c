/*
 * Contract shared by the per-type generators that turn one type into the text and file name of one
 * output file.
 */
namespace Generateur.Class
{
    public interface ITemplateProcessor
    {
        string TKey { get; set; }
        string TemplateFileName { get; }
        string OutputPath { get; set; }

        string ProcessTemplate();

        string GetFileName();

        string route { get; set; }
        Type type { get; set; }
    }
}
