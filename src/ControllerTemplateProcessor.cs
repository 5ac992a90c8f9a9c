using Generateur.Class;
using System.Reflection;

public class ControllerTemplateProcessor : ITemplateProcessor
{
    private readonly string templateContent;

    public string TKey { get; set; }
    public string OutputPath { get; set; }
    public string TemplateFileName
    {
        get
        {
            return "ControllerTemplate.cs";
        }
    }
    public string route { get; set; }
    private string ClassName
    {
        get {
            // The "Dto" suffix is dropped, and so is any other "Dto" inside the name, so
            // "OrderDtoLine" gives "OrderLine".
            return type.Name.Replace("Dto", "");
        }
    }
    private string projectName
    {
        get
        {
            // Takes the second namespace segment. A namespace with a single segment throws
            // IndexOutOfRangeException.
            return type.Namespace.Split(".")[1];
        }
    }
    public Type type { get; set; }
    public ControllerTemplateProcessor(string templateFolderPath, string outputPath, string route, Type type)
    {
        templateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateFileName);
        this.type = type;
        OutputPath = outputPath;
        this.route = route;
        // TKey is null when the type has no "Id" property. Replace then treats that as an empty
        // string, so "{{TKey}}" disappears from the output. A nullable key such as int? gives "Int32".
        var typeTkey = type.GetProperties().FirstOrDefault(p => p.Name == "Id")?.PropertyType;
        TKey = typeTkey == null ? null : (Nullable.GetUnderlyingType(typeTkey) ?? typeTkey).Name;
    }

    public string ProcessTemplate()
    {
        // Each placeholder is replaced everywhere it occurs, in this fixed order.
        return templateContent.Replace("{{projectName}}", projectName).Replace("{{routeName}}", route).Replace("{{ClassName}}", ClassName).Replace("{{TKey}}", TKey);
    }
    public string GetFileName()
    {
        return ClassName + "Controller.cs";
    }
}
