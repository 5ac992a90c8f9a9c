/*
 * Adds three route path members (list, edit, create) per type to a TypeScript enum file, before
 * the last line that is exactly "}". Namespace and class names become kebab-case URL segments,
 * while member names drop the hyphens and are upper-cased. The file is read once and rewritten
 * after each type that adds lines; a type whose three lines are all present is skipped.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Generateur.Class
{
    public class RouteEnumTemplateProcessor
    {
        public static void AddEnumLines(string filePath, Type[] RouteEnumToAdd)
        {
            var fileLines = File.ReadAllLines(filePath);
            foreach (var type in RouteEnumToAdd)
            {
                var ClassName = type.Name.Replace("Dto", "");
                var projectName = ConvertPascalToKebab(Functions.GetLastNamespaceSegment(type)).ToLower();
                var className = ConvertPascalToKebab(ClassName).ToLower();

                // For OrderLine in namespace X.SalesAdmin: "  SALESADMIN_ORDERLINE =
                // '/sales-admin/order-line',", plus _EDIT with '/sales-admin/order-line/edit/:id'
                // and _ADD with '/sales-admin/order-line/create/'.
                string[] linesToAdd = { $"  {projectName.Replace("-","").ToUpper()}_{ClassName.ToUpper()} = '/{projectName}/{className}',"
                ,$"  {projectName.Replace("-","").ToUpper()}_{ClassName.ToUpper()}_EDIT = '/{projectName}/{className}/edit/:id'," ,
                $"  {projectName.Replace("-", "").ToUpper()}_{ClassName.ToUpper()}_ADD = '/{projectName}/{className}/create/'," };

                if (!linesToAdd.All(line => fileLines.Contains(line)))
                {
                    int closingBraceIndex = Array.LastIndexOf(fileLines, "}");
                    if (closingBraceIndex != -1)
                    {
                        fileLines = fileLines.Take(closingBraceIndex).Concat(linesToAdd).Concat(fileLines.Skip(closingBraceIndex)).ToArray();

                        File.WriteAllLines(filePath, fileLines);

                        Console.WriteLine("RouteEnum " + ClassName + " ajoutées avec succès.");
                    }
                    else
                    {
                        Console.WriteLine("Aucune accolade fermante trouvée dans le fichier.");
                    }
                }
                else
                {
                    Console.WriteLine("RouteEnum " + ClassName + " Les lignes sont déjà présentes dans le fichier. ");
                }
            }
        }

        private static string ConvertPascalToKebab(string pascalCase)
        {
            // Each upper-case letter gets a hyphen in front, the leading hyphen is trimmed, then
            // everything is lowered: "SalesAdmin" gives "sales-admin" and "API" gives "a-p-i".
            return Regex.Replace(pascalCase, @"(\p{Lu})", "-$1").TrimStart('-').ToLower();
        }
    }
}
