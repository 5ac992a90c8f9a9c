/*
 * Builds the text of a TSX add/edit page for one DTO type from template files. The constructor
 * reads a page template and three field snippets (date, string, int). ProcessTemplate fills one
 * snippet per property except Id, puts them into the page's {{Content}} slot, then fills the
 * page's class and route placeholders. Program calls ProcessTemplate and GetFileName and writes
 * the result.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Text;
using Generateur;
using Generateur.Class;

namespace Generateur.Class
{
    public class FicheTemplateProcessor : ITemplateProcessor
    {
        private readonly string templateContent;
        private readonly string dateTemplateContent;
        private readonly string stringTemplateContent;
        private readonly string intTemplateContent;
        public string TKey {get; set;}
        public string OutputPath { get; set; }
        public string ResxFilePath { get; set; }
        public string TemplateFileName
        {
            get
            {
                return "FicheTemplate.tsx";
            }
        }
        public string TemplateDateFileName
        {
            get
            {
                return "FicheDateTemplate.tsx";
            }
        }
        public string TemplateStringFileName
        {
            get
            {
                return "FicheStringTemplate.tsx";
            }
        }

        public string TemplateIntFileName
        {
            get
            {
                return "FicheIntTemplate.tsx";
            }
        }
        public string route { get; set; }
        private string ClassName
        {
            get
            {
                return type.Name.Replace("Dto", "");
            }
        }
        public Type type { get; set; }
        private string projectName
        {
            get
            {
                return type.Namespace.Split(".")[2];
            }
        }
        public FicheTemplateProcessor(string templateFolderPath,string outputPath, string route,Type type, string resxFilePath)
        {
            templateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateFileName);
            // The date snippet goes through the local ReadTemplateFile, which throws
            // FileNotFoundException with the full path when the file is missing.
            dateTemplateContent = ReadTemplateFile(templateFolderPath, TemplateDateFileName);
            stringTemplateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateStringFileName);
            intTemplateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateIntFileName);
            this.route = route;
            this.type = type;
            OutputPath= outputPath;
            ResxFilePath = resxFilePath;
            // TKey is the Id property's type name, such as Int32 or Guid, or null when there is no
            // Id; for a nullable key like int? it is Nullable`1.
            TKey = type.GetProperties().FirstOrDefault(p => p.Name == "Id")?.PropertyType.Name;
        }

        public string ProcessTemplate()
        {
            var properties = type.GetProperties();
            return BuildFieldsContent(properties, type.Name);
        }

        private string BuildFieldsContent(PropertyInfo[] properties, string className)
        {
            var fieldsContent = new StringBuilder();
            foreach (var property in properties)
            {
                if (property.Name.Equals("Id"))
                {
                    continue;
                }
                var templateContentForType = GetTemplateContentForType(property);
                var fieldsInfo = BuildFieldInfo(property, templateContentForType);
                fieldsContent.AppendLine(fieldsInfo);
            }
            // {{Content}} is replaced first, so class and route placeholders inside the field
            // snippets are filled too. {{RouteName}} does not match inside {{RouteNameUpper}}
            // because the closing braces differ. With type ClientDto and route clients,
            // {{ClassName}} gives Client and {{ClassNameUpper}} gives CLIENT.
            return templateContent.Replace("{{Content}}", fieldsContent.ToString())
                .Replace("{{ClassName}}", className.Replace("Dto",""))
                .Replace("{{RouteName}}", route)
                .Replace("{{ClassNameUpper}}", className.Replace("Dto","").ToUpper())
                .Replace("{{RouteNameUpper}}", route.ToUpper());

        }
        private string BuildFieldInfo(PropertyInfo property, string templateContentForType)
        {
            var displayAttribute = property.GetCustomAttribute<DisplayAttribute>();
            // A DisplayAttribute without a Name falls back to the property name, as does a
            // property with no attribute.
            string displayName = displayAttribute?.Name ?? property.Name;
            // Each snippet gets the label, the key type and the property name with only its first
            // letter lowered.
            return templateContentForType.Replace("{{DisplayName}}", displayName).Replace("{{TKey}}", TKey).Replace("{{PropertyName}}", ConvertFirstLetterToLowerCase(property.Name)) ?? "";
        }

        private static string ConvertToCamelCase(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;
            var splitResult = input.Split(".");
            if (splitResult.Count() > 1)
            {
                splitResult[1] = ConvertFirstLetterToLowerCase(splitResult[1]);
                return string.Join(".", splitResult);

            }
            return input;
        }

        /// <summary>
        /// Only the first character changes: Name gives name but IDNumber gives iDNumber, unlike
        /// the client DTO code, which lowers the whole leading run of capitals.
        /// </summary>
        private static string ConvertFirstLetterToLowerCase(string input)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            char[] letters = input.ToCharArray();
            letters[0] = char.ToLower(letters[0]);
            return new string(letters);
        }

        private string GetTemplateContentForType(PropertyInfo property)
        {
            string templateContentForType;
            // Matching is on the exact type, so DateTime? and int? are not caught and, like every
            // other type, get the string snippet.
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
                templateContentForType = intTemplateContent;
            }
            else
            {
                templateContentForType = stringTemplateContent;
            }

            return templateContentForType;
        }


        public string GetFileName()
        {
            // ClientDto gives ClientAddEditPage.tsx; every Dto in the name is removed, not only a
            // suffix.
            return ClassName + "AddEditPage.tsx";
        }

        private static string ReadTemplateFile(string folderPath, string fileName)
        {
            var templatePath = Path.Combine(folderPath, fileName);
            if (!File.Exists(templatePath))
            {
                throw new FileNotFoundException($"Le fichier de modèle '{fileName}' spécifié n'a pas été trouvé.", templatePath);
            }

            return File.ReadAllText(templatePath);
        }


    }
}
