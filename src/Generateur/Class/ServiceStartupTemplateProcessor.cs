/*
 * Edits a C# startup file through a Roslyn syntax tree so that each given type's service is
 * registered. For each type it adds a using for the DTO namespace with "Dto" replaced by
 * "Service", and appends two AddScoped registrations, one for the concrete service and one for
 * IEntityService with a Guid key, to the end of the first method named AddService. Each change
 * yields a new tree, and the file is written once at the end, re-formatted, only when something
 * was added.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.IO;
using System.Linq;

namespace Generateur.Class
{
    public class ServiceStartupTemplateProcessor
    {
        public static void UpdateCsFile(string filePath, Type[] ServiceToAdd)
        {
            // Charger et analyser le fichier .cs
            var code = File.ReadAllText(filePath);
            var syntaxTree = CSharpSyntaxTree.ParseText(code);
            var root = syntaxTree.GetCompilationUnitRoot();

            // Set when any using or statement is added; while it stays false the file is not
            // rewritten.
            bool modified = false;

            foreach (var type in ServiceToAdd)
            {
                var ClassName = type.Name.Replace("Dto", "");
                var projectName = Functions.GetLastNamespaceSegment(type);
                // For namespace X.Sales.Dto this gives X.Sales.Service; every "Dto" in the
                // namespace is replaced, wherever it appears.
                var namespaceName = type.Namespace.Replace("Dto", "Service") ?? "";
                // Existing usings are compared against this exact text through their ToString, so
                // a directive written with different spacing does not count as present.
                var usingDirectiveToAdd = "using " + namespaceName + ";";

                // Vérifier si la directive using est déjà présente
                if (!root.Usings.Any(u => u.ToString() == usingDirectiveToAdd))
                {
                    // Ajouter la directive using
                    root = root.AddUsings(SyntaxFactory.UsingDirective(SyntaxFactory.ParseName(namespaceName)).NormalizeWhitespace());
                    modified = true;
                }

                // Presence is a substring test over the text of the root and every descendant, so
                // the registration counts as present wherever it appears in the file.
                if (!root.DescendantNodesAndSelf().Any(node => node.ToString().Contains($"builder.Services.AddScoped<{ClassName}Service>();")))
                {
                    // Trouver la méthode AddService dans le fichier
                    var addServiceMethod = root.DescendantNodes().OfType<MethodDeclarationSyntax>()
                                               .FirstOrDefault(method => method.Identifier.ValueText == "AddService");

                    if (addServiceMethod!=null)
                    {
                        var statements = addServiceMethod.Body.Statements.ToList();

                        var newStatement = SyntaxFactory.ParseStatement($"builder.Services.AddScoped<{ClassName}Service>();");

                        // Appended after the existing statements, so registrations follow the
                        // order of the input types.
                        statements.Add(newStatement);

                        var newBody = addServiceMethod.Body.WithStatements(SyntaxFactory.List(statements));
                        var newMethod = addServiceMethod.WithBody(newBody);

                        root = root.ReplaceNode(addServiceMethod, newMethod);
                        modified = true;
                    }
                }
                else
                {
                    Console.WriteLine($"The line {type.Name}/{ClassName} already exists in the file.");
                }

                if (!root.DescendantNodesAndSelf().Any(node => node.ToString().Contains($"builder.Services.AddScoped<IEntityService<{ClassName}, Guid>, {ClassName}Service>();")))
                {
                    // Roslyn trees are immutable and root was replaced above, so the method is
                    // searched again in the current root; the earlier node would not be found by
                    // ReplaceNode.
                    var addServiceMethod = root.DescendantNodes().OfType<MethodDeclarationSyntax>()
                                               .FirstOrDefault(method => method.Identifier.ValueText == "AddService");

                    if (addServiceMethod!=null)
                    {
                        var statements = addServiceMethod.Body.Statements.ToList();
                        // For OrderDto this maps IEntityService<Order, Guid> to OrderService; the
                        // key type is always Guid here, whatever the Id property's type is.
                        var newStatement = SyntaxFactory.ParseStatement($"builder.Services.AddScoped<IEntityService<{ClassName}, Guid>, {ClassName}Service>();");
                        statements.Add(newStatement);

                        var newBody = addServiceMethod.Body.WithStatements(SyntaxFactory.List(statements));
                        var newMethod = addServiceMethod.WithBody(newBody);

                        root = root.ReplaceNode(addServiceMethod, newMethod);
                        modified = true;
                    }
                }
                else
                {
                    Console.WriteLine($"The line {type.Name}/{ClassName} already exists in the file.");
                }

            }

            if (modified)
            {
                // NormalizeWhitespace re-formats the entire file, not only the added parts.
                File.WriteAllText(filePath, root.NormalizeWhitespace().ToFullString());
            }
        }
    }
}
