/*
 * Registers generated pages in a TypeScript route configuration file. For each type it builds
 * three route objects (list, create, edit) that refer to RouteEnum members and page components,
 * inserts them before the last "];" line, then puts two import lines for the page components at
 * the top. Each helper reads and rewrites the file itself and skips a block only when every one of
 * its lines is already present somewhere in the file.
 */
using System;
using System.IO;
using System.Linq;

namespace Generateur.Class
{
    public class RouteConfigTemplateProcessor
    {
        public static void AddRouteLines(string filePath, Type[] RouteConfigToAdd)
        {
            // Both helpers read the file themselves, so each type sees the previous type's edits.
            foreach (var type in RouteConfigToAdd)
            {
                var ClassName = type.Name.Replace("Dto", "");
                var projectName = Functions.GetLastNamespaceSegment(type);

                // Lines carry fixed indentation because presence is tested by exact whole-line
                // match; the create and edit routes name the list route as parent and both use the
                // AddEditPage component. For OrderDto in X.Sales the list routeUrl line is "
                // routeUrl: RouteEnum.SALES_ORDER,".
                string[] linesToAdd = { "  {",
                    "    label: 'RouteName." + ClassName + "',",
                    "    icon: 'uil',",
                    $"    routeUrl: RouteEnum.{projectName.ToUpper()}_{ClassName.ToUpper()},",
                    "    pageComponent: " + ClassName + "ListPage,"
                    ,"  },"
                    ,"  {"
                    , "    label: 'RouteName.Create" + ClassName + "',",
                    "    icon: 'uil',",
                    $"    routeUrl: RouteEnum.{projectName.ToUpper()}_{ClassName.ToUpper()}_ADD,",
                    "    pageComponent: " + ClassName + "AddEditPage,"
                    ,$"    parent: RouteEnum.{projectName.ToUpper()}_{ClassName.ToUpper()},","  },",
                     "  {",
                    "    label: 'RouteName.Edit" + ClassName + "',",
                    "    icon: 'uil',",
                    $"    routeUrl: RouteEnum.{projectName.ToUpper()}_{ClassName.ToUpper()}_EDIT,",
                    "    pageComponent: " + ClassName + "AddEditPage,"
                    ,$"    parent: RouteEnum.{projectName.ToUpper()}_{ClassName.ToUpper()},","  },",
                };
                // Lines such as "  {" and "    icon: 'uil'," appear in every block, so whether a
                // block counts as present depends on its type-specific lines.
                AddCodeBlockToFile(filePath, linesToAdd);

                // Doubled braces in the interpolated strings give literal braces, and projectName
                // keeps its case here: "import { OrderListPage } from
                // '../components/page/Sales/OrderListPage';".
                string[] importsToAdd = {
                    $"import {{ {ClassName}ListPage }} from '../components/page/{projectName}/{ClassName}ListPage';",
                    $"import {{ {ClassName}AddEditPage }} from '../components/page/{projectName}/{ClassName}AddEditPage';",
                };

                AddImportToFile(filePath, importsToAdd);
            }
        }

        private static void AddImportToFile(string filePath, string[] codeBlockToAdd)
        {
            // Read all lines from the file
            var fileLines = File.ReadAllLines(filePath);

            // Check if the code block is not already present
            if (!codeBlockToAdd.All(line => fileLines.Contains(line)))
            {
                // Imports go at the very top of the file, ahead of every existing line, in the
                // order given.
                fileLines = codeBlockToAdd.Concat(fileLines).ToArray();

                File.WriteAllLines(filePath, fileLines);

                Console.WriteLine($"Code block added successfully to {filePath}.");
            }
            else
            {
                Console.WriteLine("The code block is already present in the file.");
            }
        }

        private static void AddCodeBlockToFile(string filePath, string[] codeBlockToAdd)
        {
            // Read all lines from the file
            var fileLines = File.ReadAllLines(filePath);

            // Check if the code block is not already present
            if (!codeBlockToAdd.All(line => fileLines.Contains(line)))
            {
                // Find the index of the last closing line ("];")
                int closingBraceIndex = Array.LastIndexOf(fileLines, "];");

                if (closingBraceIndex != -1)
                {
                    // Insert the code block before the last closing line
                    fileLines = fileLines.Take(closingBraceIndex)
                                         .Concat(codeBlockToAdd)
                                         .Concat(fileLines.Skip(closingBraceIndex))
                                         .ToArray();

                    // Write the modified lines back to the file
                    File.WriteAllLines(filePath, fileLines);

                    Console.WriteLine($"Code block added successfully to {filePath}.");
                }
                else
                {
                    Console.WriteLine("No closing brace found in the file.");
                }
            }
            else
            {
                Console.WriteLine("The code block is already present in the file.");
            }
        }
    }
}
