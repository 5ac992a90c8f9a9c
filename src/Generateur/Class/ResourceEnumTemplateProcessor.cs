/*
 * Adds one enum member per given type to a TypeScript enum file, mapping PROJECT_CLASS to an
 * 'odata/Class' path. The file is read once; each type's line is inserted before the last line
 * that is exactly "}", and the whole file is rewritten after each insertion. A line already
 * present is skipped, so running it again adds nothing.
 */
using System;
using System.IO;
using System.Linq;

namespace Generateur.Class
{
    public class ResourceEnumTemplateProcessor
    {
        public static void AddEnumLines(string filePath, Type[] ResourceEnumToAdd)
        {
            var fileLines = File.ReadAllLines(filePath);
            foreach (var type in ResourceEnumToAdd)
            {
                var ClassName = type.Name.Replace("Dto", "");
                var projectName = Functions.GetLastNamespaceSegment(type);

                // For OrderDto in namespace X.Sales this is "  SALES_ORDER = 'odata/Order',"; the
                // two leading spaces must match exactly for the presence check to find it on a
                // later run.
                string[] linesToAdd = { $"  {projectName.ToUpper()}_{ClassName.ToUpper()} = 'odata/{ClassName}'," };

                if (!linesToAdd.All(line => fileLines.Contains(line)))
                {
                    int closingBraceIndex = Array.LastIndexOf(fileLines, "}");
                    if (closingBraceIndex != -1)
                    {
                        fileLines = fileLines.Take(closingBraceIndex).Concat(linesToAdd).Concat(fileLines.Skip(closingBraceIndex)).ToArray();

                        File.WriteAllLines(filePath, fileLines);

                        Console.WriteLine("ResourceDataProviderEnum " + ClassName + " ajoutées avec succès.");
                    }
                    else
                    {
                        Console.WriteLine("Aucune accolade fermante trouvée dans le fichier.");
                    }
                }
                else
                {
                    Console.WriteLine("ResourceDataProviderEnum " + ClassName + " Les lignes sont déjà présentes dans le fichier. ");
                }
            }
        }
    }
}
