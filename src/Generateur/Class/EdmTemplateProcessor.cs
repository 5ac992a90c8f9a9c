/*
 * Edits a C# source file with Roslyn so it registers the given types: each gets a using for its
 * namespace and a builder.AddEntitySets call in GetEdmModel, both skipped when already present.
 * Syntax trees are immutable, so each edit yields a new root passed on by reference, and the file
 * is rewritten only if something changed.
 */
using Jalvoto.Core.Generateur.Attribut;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Generateur.Class
{
    public class EdmTemplateProcessor
    {
        public static void UpdateCsFile(string filePath,Type[] EDMToAdd)
        {
            var tree = CSharpSyntaxTree.ParseText(File.ReadAllText(filePath));
            var root = tree.GetCompilationUnitRoot();
            bool update = false; 
            foreach (var item in EDMToAdd)
            {
                string usingDirectiveToAdd = "using " + item.Namespace + ";";
                // Compares the exact directive text, so a differently spaced or aliased using is
                // not recognised.
                if (!root.Usings.Any(u => u.ToString() == usingDirectiveToAdd))
                {
                    UsingDirectiveSyntax usingDirective = SyntaxFactory.UsingDirective(SyntaxFactory.ParseName(item.Namespace)).NormalizeWhitespace();
                    root = root.AddUsings(usingDirective);
                    update = true; 
                }
                AddLine(ref root,item.Name, ref update);
            }
            // Writing reformats the whole file with four-space indents and CRLF breaks.
            if(update) File.WriteAllText(filePath, root.NormalizeWhitespace("    ", "\r\n").ToFullString());
           
        }

        private static void AddLine(ref CompilationUnitSyntax root, string Name, ref bool update)
        {
            string className = Name.Replace("Dto", "");
            // Because the root itself is included, this is in effect a search of the whole file's
            // text; ClientDto is registered as Client.
            if (!root.DescendantNodesAndSelf().Any(node => node.ToString().Contains(($"builder.AddEntitySets<{className}>();"))))
            {
                var methodNode = root.DescendantNodes().OfType<MethodDeclarationSyntax>().FirstOrDefault(method => method.Identifier.ValueText == "GetEdmModel");
                if (methodNode != null)
                {
                    var returnStatement = methodNode.DescendantNodes().OfType<ReturnStatementSyntax>().FirstOrDefault();
                    if (returnStatement != null)
                    {
                        List<StatementSyntax> statements = methodNode.Body.Statements.ToList();
                        StatementSyntax newStatement = SyntaxFactory.ParseStatement("builder.AddEntitySets<" + className + ">();");
                        // The call goes just before the method's first return, which must be a
                        // direct statement of the body; otherwise IndexOf gives -1 and Insert
                        // throws.
                        statements.Insert(statements.IndexOf(returnStatement), newStatement);
                        BlockSyntax newBody = methodNode.Body.WithStatements(SyntaxFactory.List(statements));
                        var newMethodNode = methodNode.WithBody(newBody);
                        root = root.ReplaceNode(methodNode, newMethodNode);
                        update = true;
                        return;
                    }
                }
            }
            else
            {
                Console.WriteLine($"The line {Name}/{className} already exists in the file.");
            }
        }
    }
}
