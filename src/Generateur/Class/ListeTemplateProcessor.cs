/*
 * Builds a list-page TSX source for one DTO type by filling a page template with one column
 * snippet per public property. The constructor loads three templates (page, date column, string
 * column) and records the Id property's type name as TKey. ProcessTemplate then walks the
 * properties, skips Id, picks a snippet by property type, fills it, and puts the joined columns
 * plus the class and route names into the page template. GetFileName names the result after the
 * type with its "Dto" text removed.
 */
using Generateur.Enum;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Text;

namespace Generateur.Class
{
    public class ListeTemplateProcessor : ITemplateProcessor
    {
        private readonly string templateContent;
        private readonly string dateTemplateContent;
        private readonly string stringTemplateContent;

        public string TKey { get; set; }
        public string OutputPath { get; set; }
        public string TemplateFileName => "ListeTemplate.tsx";
        public string TemplateDateFileName => "ListeDateTemplate.tsx";
        public string TemplateStringFileName => "ListeStringTemplate.tsx";
        public string TemplateIntFileName => "ListeIntTemplate.tsx";
        public string route { get; set; }

        /// <summary>
        /// Every occurrence of "Dto" is removed, not only a suffix: "OrderDto" gives "Order".
        /// </summary>
        private string ClassName => type.Name.Replace("Dto", "");
        private string projectName => type.Namespace.Split(".")[2];
        public Type type { get; set; }

        public ListeTemplateProcessor(string templateFolderPath, string outputPath, string route, Type type)
        {
            // All three templates are read here, so a missing file makes the constructor throw
            // FileNotFoundException before any output is produced.
            templateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateFileName);
            dateTemplateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateDateFileName);
            stringTemplateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateStringFileName);
            this.type = type;
            OutputPath = outputPath;
            this.route = route;

            // The simple CLR name of the Id property's type, such as "Guid" or "Int32"; null when
            // the type has no property named exactly Id.
            TKey = type.GetProperties().FirstOrDefault(p => p.Name == "Id")?.PropertyType.Name;
        }

        public string ProcessTemplate()
        {
            var properties = type.GetProperties();
            return BuildColumnsContent(properties, type.Name);
        }

        private string BuildColumnsContent(PropertyInfo[] properties, string className)
        {
            StringBuilder columnsContent = new StringBuilder();

            foreach (var property in properties)
            {
                // Id is not a column; it reaches each snippet only through the {{TKey}}
                // placeholder.
                if (property.Name.Equals("Id"))
                {
                    continue;
                }
                var templateContentForType = GetTemplateContentForType(property);

                string columnInfo = BuildColumnInfo(property, templateContentForType);

                columnsContent.AppendLine(columnInfo);
            }

            // {{Content}} is replaced first, so any {{ClassName}} or {{RouteName}} placeholders
            // inside the column snippets are also filled by the later replacements.
            return templateContent.Replace("{{Content}}", columnsContent.ToString()).Replace("{{ClassName}}", className.Replace("Dto", "")).Replace("{{RouteName}}", route)
                .Replace("{{ClassNameUpper}}", className.Replace("Dto", "").ToUpper()).Replace("{{RouteNameUpper}}", this.route.ToUpper());
        }

        private string BuildColumnInfo(PropertyInfo property, string templateContentForType)
        {
            var displayName = property.GetCustomAttribute<DisplayAttribute>()?.Name ?? property.Name;
            // The label is the Display attribute's Name when set, otherwise the raw property name;
            // the property name is sent with only its first letter lowered, so "CreatedAt" becomes
            // "createdAt".
            return templateContentForType.Replace("{{DisplayName}}", displayName).Replace("{{TKey}}", TKey).Replace("{{PropertyName}}", ConvertFirstLetterToLowerCase(property.Name)) ?? "";
        }

        private static string ConvertToCamelCase(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }
            var parts = input.Split('.');
            if (parts.Length > 0)
            {
                parts[1] = ConvertFirstLetterToLowerCase(parts[1]);
                return string.Join(".", parts);
            }
            return input;
        }

        private static string ConvertFirstLetterToLowerCase(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Only the first character changes: "URL" becomes "uRL".
            char[] letters = input.ToCharArray();
            letters[0] = char.ToLower(letters[0]);
            return new string(letters);
        }

        private string GetTemplateContentForType(PropertyInfo property)
        {
            string templateContentForType;

            // Only an exact DateTime gets the date snippet; every other property type, including
            // DateTime?, int and string, uses the string snippet.
            if (property.PropertyType == typeof(DateTime))
            {
                templateContentForType = dateTemplateContent;
            }
            else if (property.PropertyType == typeof(string))
            {
                templateContentForType = stringTemplateContent;
            }
            else if (property.PropertyType == typeof(int))
            {
                templateContentForType = stringTemplateContent;
            }
            else
            {
                templateContentForType = stringTemplateContent;
            }

            return templateContentForType;
        }

        public string GetFileName()
        {
            // For OrderDto this gives "OrderListPage.tsx".
            return $"{ClassName}ListPage.tsx";
        }
    }
}
