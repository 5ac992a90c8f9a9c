/*
 * Command-line entry point that loads a DTO assembly and an enum assembly from paths in the
 * arguments and generates code from their types. It runs three steps in order: CreateFiles writes
 * new per-type files from templates for types carrying generation attributes, UpdateExistingFiles
 * patches shared registration files, and GenerateClientDtoFile rewrites one TypeScript file of
 * client types. Argument positions come from ArgumentIndex, and "ignore" in a path argument turns
 * off the step that uses it. Types are chosen by a case-insensitive prefix match on their
 * namespace.
 */
using Generateur.Class;
using Generateur.Enum;
using Jalvoto.Core.Generateur.Attribut;
using Jalvoto.Core6.Generateur.Attribut;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

internal class Program
{
    private static void Main(string[] args)
    {
        // Fewer than 17 arguments ends the run with a message and no work; every later lookup
        // indexes args through ArgumentIndex and relies on this count.
        if (args.Length < 17)
        {
            Console.WriteLine("Générateur de code : paramètres manquants.");
            return;
        }
        var path = args[(int)ArgumentIndex.DllPath];
        var targetNamespace = args[(int)ArgumentIndex.TargetNamespace];
        var enumPath = args[(int)ArgumentIndex.DllEnumPath];
        var targetEnumNamespace = args[(int)ArgumentIndex.TargetEnumNamespace];
        // Any exception, including a failed assembly load, is printed and stops the remaining
        // steps; an error in CreateFiles, for example, means the client DTO file is not rewritten.
        try
        {
            var assembly = Assembly.LoadFrom(path);
            var assemblyEnum = Assembly.LoadFrom(enumPath);
            CreateFiles(assembly, args, targetNamespace);
            UpdateExistingFiles(assembly, args, targetNamespace);
            GenerateClientDtoFile(assembly,assemblyEnum, args[(int)ArgumentIndex.FileClientDto], targetNamespace,targetEnumNamespace, args[(int)ArgumentIndex.FileResx]);
        }
        catch (Exception ex)
        {
            Console.WriteLine("Erreur : " + ex.ToString());
        }
    }

    private static void GenerateClientDtoFile(Assembly assembly,Assembly assemblyEnum, string filePath, string targetNamespace,string targetEnumNamespace, string resxPath)
    {
        StringBuilder clientDtoCode = new StringBuilder();
        // Every type in the namespace is exported to the client, with or without attributes. The
        // prefix test is textual, so App.Dto also matches App.Dtos.
        var types = assembly.GetTypes()
           .Where(type =>type.Namespace != null && (type.Namespace.ToLower().StartsWith(targetNamespace.ToLower())) )
           .ToArray();
        if (types.Any())
        {
            // The DTO batch passes addOnce so the dayjs import heads the file; the enum batch
            // follows without it.
            clientDtoCode.Append(ClientDtoProcessor.GenerateCode(types,true));
        }

        var typeEnums = assemblyEnum.GetTypes()
          .Where(type => type.Namespace != null && (type.Namespace.ToLower().StartsWith(targetEnumNamespace.ToLower())))
          .ToArray();

        if (typeEnums != null && typeEnums.Any())
        {
            clientDtoCode.Append(ClientDtoProcessor.GenerateCode(typeEnums));
            // Resource entries are refreshed from the same enum types that were exported.
            new ResxTemplateProcessor().UpdateFromEnumResx(resxPath, typeEnums);
        }
        string directory = Path.GetDirectoryName(filePath);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        // The client file is overwritten on every run, and it is written empty when neither
        // assembly has matching types.
        File.WriteAllText(filePath, clientDtoCode.ToString());
    }

    /// <summary>
    /// Runs five independent passes, one per attribute. Each gathers matching types and hands them
    /// to its processor only when at least one exists and the target file argument is not "ignore".
    /// A type with several attributes is handled by several passes; GenerateService drives both the
    /// service file made by CreateFiles and the startup registration here.
    /// </summary>
    private static void UpdateExistingFiles(Assembly assembly, string[] args, string targetNamespace)
    {
        var EDMTypesToAdd = assembly.GetTypes()
            .Where(type => type.Namespace != null && type.Namespace.ToLower().StartsWith(targetNamespace.ToLower()) && type.GetCustomAttribute<GenerateEDM>() != null)
            .ToArray();
        if (EDMTypesToAdd.Any() && args[(int)ArgumentIndex.FilePathEDM] != "ignore")
        {
            var filePath = args[(int)ArgumentIndex.FilePathEDM];
            EdmTemplateProcessor.UpdateCsFile(filePath, EDMTypesToAdd);
        }

        var RouteTypesToAdd = assembly.GetTypes()
           .Where(type => type.Namespace != null && type.Namespace.ToLower().StartsWith(targetNamespace.ToLower()) && type.GetCustomAttribute<GenerateRouteEnum>() != null)
           .ToArray();
        if (RouteTypesToAdd.Any() && args[(int)ArgumentIndex.FilePathRouteEnum] != "ignore")
        {
            var filePath = args[(int)ArgumentIndex.FilePathRouteEnum];
            RouteEnumTemplateProcessor.AddEnumLines(filePath, RouteTypesToAdd);
        }

        var RessourceEnumTypesToAdd = assembly.GetTypes()
           .Where(type => type.Namespace != null && type.Namespace.ToLower().StartsWith(targetNamespace.ToLower()) && type.GetCustomAttribute<GenerateRessourceEnum>() != null)
           .ToArray();
        if (RessourceEnumTypesToAdd.Any() && args[(int)ArgumentIndex.FilePathResourceEnum] != "ignore")
        {
            var filePath = args[(int)ArgumentIndex.FilePathResourceEnum];
            ResourceEnumTemplateProcessor.AddEnumLines(filePath, RessourceEnumTypesToAdd);
        }

        var RouteConfigTypesToAdd = assembly.GetTypes()
           .Where(type => type.Namespace != null && type.Namespace.ToLower().StartsWith(targetNamespace.ToLower()) && type.GetCustomAttribute<GenerateRouteConfig>() != null)
           .ToArray();
        if (RouteConfigTypesToAdd.Any() && args[(int)ArgumentIndex.FilePathRouteConfig] != "ignore")
        {
            var filePath = args[(int)ArgumentIndex.FilePathRouteConfig];
            RouteConfigTemplateProcessor.AddRouteLines(filePath, RouteConfigTypesToAdd);
        }

        var serviceToAdd = assembly.GetTypes()
          .Where(type => type.Namespace != null && type.Namespace.ToLower().StartsWith(targetNamespace.ToLower()) && type.GetCustomAttribute<GenerateService>() != null)
          .ToArray();
        if (serviceToAdd.Any() && args[(int)ArgumentIndex.FilePathAddService] != "ignore")
        {
            var filePath = args[(int)ArgumentIndex.FilePathAddService];
            ServiceStartupTemplateProcessor.UpdateCsFile(filePath, serviceToAdd);
        }
    }

    private static bool MatchesTemplate(Type type)
    {
        // Types with only registration attributes, such as GenerateEDM, are left out of file
        // creation and handled by UpdateExistingFiles alone.
        return type.GetCustomAttribute<GenerateController>() != null ||
               type.GetCustomAttribute<GenerateListe>() != null ||
               type.GetCustomAttribute<GenerateFiche>() != null ||
               type.GetCustomAttribute<GenerateService>() != null ||
               type.GetCustomAttribute<GenerateTest>() != null;
    }

    private static void CreateFiles(Assembly assembly, string[] args, string targetNamespace)
    {
        var types = assembly.GetTypes()
            .Where(type => type.Namespace != null && type.Namespace.ToLower().StartsWith(targetNamespace.ToLower()) && MatchesTemplate(type))
            .ToArray();

        foreach (var type in types)
        {
            ProcessType(type, args);
        }
    }

    private static void ProcessType(Type type, string[] args)
    {
        var customAttributes = type.GetCustomAttributes(true);
        string route = Functions.GetLastNamespaceSegment(type);
        if (customAttributes != null)
        {
            // A type with several attributes gets one file per attribute that yields a processor;
            // unrelated attributes return null and are skipped. Attributes are read with inherit
            // true, so ones declared on a base class count too.
            foreach (var customAttribute in customAttributes)
            {
                var templateProcessor = GetTemplateProcessor(customAttribute, args, type, route);

                if (templateProcessor != null)
                {
                    ProcessTemplate(type, templateProcessor, route);
                    if (customAttribute is GenerateFiche)
                    {
                        // Resources are updated only for the form page, and only when its
                        // processor was created. That requires both PathTS and FileResx to be
                        // set.
                        new ResxTemplateProcessor().UpdateResx(args[(int)ArgumentIndex.FileResx], type.GetProperties());
                    }
                }                
            }
        }
    }

    private static void ProcessTemplate(Type type, ITemplateProcessor templateProcessor,string route)
    {
        // Nothing is written unless the base output folder already exists; only the route
        // subfolder below it is created. With OutputPath C:\out, route Clients and file
        // ClientController.cs, the result goes to C:\out\Clients\ClientController.cs.
        if (Directory.Exists(templateProcessor.OutputPath))
        {
            string templateProcessed = templateProcessor.ProcessTemplate();

            string outputFile = Path.Combine(templateProcessor.OutputPath, route, templateProcessor.GetFileName());

            var directory = Path.GetDirectoryName(outputFile);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // Existing files are never overwritten, so edits made to generated files survive later
            // runs.
            if (!File.Exists(outputFile))
            {
                File.WriteAllText(outputFile, templateProcessed);
                Console.WriteLine("   - Fichier " + templateProcessor.GetFileName() + " créé dans " + outputFile);

            }
            else
            {
                Console.WriteLine($"   - Fichier {templateProcessor.GetFileName()} existe déjà dans {outputFile}. Ignoré.");
            }
        }
        else
        {
            Console.WriteLine(templateProcessor.OutputPath + " n'existe pas. Ignoré.");
        }
    }

    private static ITemplateProcessor GetTemplateProcessor(object customAttribute, string[] args, Type type,string route)
    {
        // Each attribute maps to its own output-path argument and all share one template folder;
        // "ignore" in that argument yields null, which ProcessType treats as nothing to do.
        string templateFolderPath = args[(int)ArgumentIndex.PathTemplate];
        switch (customAttribute)
        {
            case GenerateTest _:
                if (args[(int)ArgumentIndex.PathTest] == "ignore")
                {
                    return null;
                }
                else
                {
                    return new TestTemplateProcessor(templateFolderPath, args[(int)ArgumentIndex.PathTest], route, type);
                }
            case GenerateService _:
                if (args[(int)ArgumentIndex.PathService] == "ignore")
                {
                    return null;
                }
                else
                {
                    return new ServiceTemplateProcessor(templateFolderPath, args[(int)ArgumentIndex.PathService], route, type);
                }
            case GenerateController _:
                if (args[(int)ArgumentIndex.PathController] == "ignore")
                {
                    return null;
                }
                else
                {
                    return new ControllerTemplateProcessor(templateFolderPath, args[(int)ArgumentIndex.PathController], route, type);
                }
            case GenerateListe _:
                if (args[(int)ArgumentIndex.PathTS] == "ignore")
                {
                    return null;
                }
                else
                {
                    return new ListeTemplateProcessor(templateFolderPath, args[(int)ArgumentIndex.PathTS], route, type);
                }
            case GenerateFiche _:
                // The list and form pages share output path PathTS. The form also needs the
                // resource path in FileResx.
                if (args[(int)ArgumentIndex.PathTS] == "ignore" )
                {
                    return null;
                }
                else if (args[(int)ArgumentIndex.FileResx] == "ignore")
                {
                    return null;
                }
                else
                {
                    return new FicheTemplateProcessor(templateFolderPath, args[(int)ArgumentIndex.PathTS], route, type, args[(int)ArgumentIndex.FileResx]);
                }

            default:
                return null;
        }
    }

    
}
