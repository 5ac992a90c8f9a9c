/*
 * Generates a C# service source for one type by replacing project, route, class and key
 * placeholders in a single template read at construction. The key type comes from the Id property,
 * with any Nullable wrapper removed.
 */
using System.Reflection;

namespace Generateur.Class
{
    internal class ServiceTemplateProcessor : ITemplateProcessor
    {
        private readonly string templateContent;

        public ServiceTemplateProcessor(string templateFolderPath, string outputPath, string route, Type type)
        {
            templateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateFileName);
            this.type = type;
            OutputPath = outputPath;
            this.route = route;

            // Empty TKey in the output when the type has no Id property.
            // A nullable key such as int? gives "Int32".
            var typeTkey = type.GetProperties().FirstOrDefault(p => p.Name == "Id")?.PropertyType;
            TKey = typeTkey == null ? null : (Nullable.GetUnderlyingType(typeTkey) ?? typeTkey).Name;
        }

        public string TKey { get; set; }

        public string TemplateFileName => "ServiceTemplate.cs";

        public string OutputPath { get; set; }

        public string route { get; set; }

        public Type type { get; set; }
        private string ClassName => type.Name.Replace("Dto", "");

        /// <summary>
        /// The second namespace segment: "X.Sales.Dto" gives "Sales"; a namespace with fewer than
        /// two segments throws IndexOutOfRangeException.
        /// </summary>
        private string projectName => type.Namespace.Split(".")[1];

        public string GetFileName()
        {
            return $"{ClassName}Service.cs";
        }

        public string ProcessTemplate()
        {
            // Each placeholder is replaced at every occurrence; for OrderDto the result is written
            // under GetFileName's "OrderService.cs".
            return templateContent.Replace("{{projectName}}", projectName).Replace("{{routeName}}", route).Replace("{{ClassName}}", ClassName).Replace("{{TKey}}", TKey);
        }
    }
}
