/*
 * Generates a test class source for one type from a template chosen by the type's GenerateTest
 * attribute. The constructor reads the attribute's Cloisonnement value first, because
 * TemplateFileName depends on it and is read right after to load the template. It then records the
 * Id property's type name as TKey, unwrapping Nullable, and ProcessTemplate fills the same four
 * placeholders as the service generator.
 */
using Jalvoto.Core.Generateur.Attribut;
using Jalvoto.Core6.Generateur.Enum;
using System.Reflection;

namespace Generateur.Class
{
    internal class TestTemplateProcessor : ITemplateProcessor
    {
        ECloisonnement Cloisonnement;

        private readonly string templateContent;

        public TestTemplateProcessor(string templateFolderPath, string outputPath, string route, Type type)
        {
            // Only an attribute of exactly type GenerateTest counts, not a subclass; with several
            // the last one wins, and with none Cloisonnement keeps its default 0.
            type.GetCustomAttributes(false).ToList().ForEach(a =>
            {
                if (a.GetType() == typeof(GenerateTest))
                {
                    GenerateTest generateTest = (GenerateTest)a;
                    Cloisonnement = generateTest.Cloisonnement;
                }
            });
            templateContent = Functions.ReadTemplateFile(templateFolderPath, TemplateFileName);
            this.type = type;
            OutputPath = outputPath;
            this.route = route;

            var typeTkey = type.GetProperties().FirstOrDefault(p => p.Name == "Id")?.PropertyType;
            if (typeTkey?.IsGenericType == true && typeTkey.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                Type underlyingType = Nullable.GetUnderlyingType(typeTkey);
                // An Id of type int? yields "Int32"; a non-nullable Id keeps its own name and a
                // missing Id gives null.
                TKey = underlyingType.Name;
            }
            else
            {
                TKey = typeTkey?.Name;
            }
        }

        /// <summary>
        /// Any nonzero Cloisonnement selects TestCloisonnmentTemplate.cs; zero, including when the
        /// attribute is absent, selects TestTemplate.cs.
        /// </summary>
        public string TemplateFileName => Cloisonnement != 0 ? "TestCloisonnmentTemplate.cs" : "TestTemplate.cs";

        public string OutputPath { get; set; }

        public string route { get; set; }

        public Type type { get; set; }
        private string ClassName => type.Name.Replace("Dto", "");

        private string projectName => type.Namespace.Split(".")[1];
        public string TKey { get; set; }
        public string GetFileName()
        {
            return $"{ClassName}Test.cs";
        }

        public string ProcessTemplate()
        {
            return templateContent.Replace("{{projectName}}", projectName).Replace("{{routeName}}", route)
                .Replace("{{ClassName}}", ClassName).Replace("{{TKey}}", TKey);
        }
    }
}
