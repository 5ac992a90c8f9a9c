/*
 * Gives each generator run its own temporary folder holding copies of the example's app files and
 * empty output folders. Lancer invokes the generator's Main in this process and captures its
 * console text. Tests compare that text, and the folder contents from Contenus, before and after a
 * run. Test parallelism is turned off for the assembly because Console.SetOut redirects output for
 * the whole process. Execution and ExecutionEssai each run once as class fixtures, the second over
 * the edge-case DTOs declared at the end of this file.
 */
using System.ComponentModel.DataAnnotations;
using Generateur.Class;
using Generateur.Enum;
using Jalvoto.Core.Generateur.Attribut;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Generateur.Tests
{
    /// <summary>
    /// A scratch folder holding copies of the example's application files and empty output folders,
    /// and the generator's own entry point run on it with 17 arguments.
    /// </summary>
    public class Chantier : IDisposable
    {
        /// <summary>
        /// Walks up from the test binaries' folder until it finds one containing templates. That
        /// folder also holds example/app.
        /// </summary>
        public static readonly string Racine = TrouverRacine(AppContext.BaseDirectory);
        /// <summary>
        /// Every instance gets a new, unique temporary folder, so runs never share files.
        /// </summary>
        public string Dossier { get; } = Directory.CreateTempSubdirectory("generateur").FullName;

        public Chantier()
        {
            // No client folder is made here, yet the tests find client/ClientDto.ts after a run.
            foreach (var dossier in new[] { "app", "controllers", "pages", "services", "tests" })
            {
                Directory.CreateDirectory(Chemin(dossier));
            }
            // Copies only the top-level files of example/app, such as EdmConfig.cs,
            // ServiceStartup.cs and the resx and TypeScript files that the steps edit in place.
            foreach (var fichier in Directory.GetFiles(Path.Combine(Racine, "example", "app")))
            {
                File.Copy(fichier, Chemin("app", Path.GetFileName(fichier)));
            }
        }

        /// <summary>
        /// The path parts are joined under Dossier, so Chemin("app", "EdmConfig.cs") gives
        /// Dossier/app/EdmConfig.cs.
        /// </summary>
        public string Chemin(params string[] parties) => Path.Combine(new[] { Dossier }.Concat(parties).ToArray());

        public string Lire(params string[] parties) => File.ReadAllText(Chemin(parties));

        /// <summary>
        /// Builds the 17 positional arguments. The (int) casts below require every ArgumentIndex
        /// value to equal its position in this array. Position 8 is always "ignore".
        /// </summary>
        public string[] Arguments(params ArgumentIndex[] ignores)
        {
            // The same assembly serves as the source of both the DTOs and the enums.
            var dto = Path.Combine(AppContext.BaseDirectory, "Exemple.Dto.dll");
            var args = new[] { dto, dto, Path.Combine(Racine, "templates"), "Exemple.Boutique.Dto", "Exemple.Boutique.Enum",
                Chemin("controllers"), Chemin("pages"), Chemin("app", "EdmConfig.cs"), "ignore", Chemin("services"), Chemin("tests"),
                Chemin("app", "RouteEnum.ts"), Chemin("app", "ResourceDataProviderEnum.ts"), Chemin("app", "RouteConfig.ts"),
                Chemin("app", "ServiceStartup.cs"), Chemin("app", "Resources.resx"), Chemin("client", "ClientDto.ts") };
            foreach (var index in ignores)
            {
                // "ignore" replaces the path at that position, for example
                // Lancer(ArgumentIndex.FileResx) passes "ignore" in place of Resources.resx.
                args[(int)index] = "ignore";
            }
            return args;
        }

        public string Lancer(params ArgumentIndex[] ignores) => Lancer(Arguments(ignores));

        /// <summary>
        /// Runs the program's entry point and returns what it printed.
        /// </summary>
        public static string Lancer(string[] args)
        {
            var sortie = new StringWriter();
            var console = Console.Out;
            Console.SetOut(sortie);
            try
            {
                // Main receives the string array as its single argument, wrapped in an object
                // array for reflection.
                typeof(EdmTemplateProcessor).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // The console is restored in finally, so a throwing run does not leave later tests
                // writing into this StringWriter.
                Console.SetOut(console);
            }
            return sortie.ToString();
        }

        /// <summary>
        /// Every file below the scratch folder, with its content.
        /// </summary>
        public Dictionary<string, string> Contenus() =>
            Directory.GetFiles(Dossier, "*", SearchOption.AllDirectories).ToDictionary(f => f, File.ReadAllText);

        private static string TrouverRacine(string dossier) =>
            Directory.Exists(Path.Combine(dossier, "templates")) ? dossier : TrouverRacine(Path.GetDirectoryName(dossier));

        /// <summary>
        /// Deletes the folder and everything generated in it, which is why the tests create
        /// Chantier with using.
        /// </summary>
        public void Dispose() => Directory.Delete(Dossier, true);
    }

    /// <summary>
    /// One run with every step on, shared by the tests that only read its output.
    /// </summary>
    public class Execution : Chantier
    {
        public string Sortie { get; }

        public Execution()
        {
            // Runs in the constructor, so as a class fixture this single run serves every test in
            // the class.
            Sortie = Lancer();
        }
    }

    /// <summary>
    /// One run with every step on, over the DTO types and enums of this test assembly below.
    /// </summary>
    public class ExecutionEssai : Chantier
    {
        public string Sortie { get; }

        public ExecutionEssai()
        {
            var args = Arguments();
            // Points both assembly arguments at this test assembly, so only the types declared
            // below are read.
            args[(int)ArgumentIndex.DllPath] = args[(int)ArgumentIndex.DllEnumPath] = typeof(ExecutionEssai).Assembly.Location;
            args[(int)ArgumentIndex.TargetNamespace] = "Essai.Magasin.Dto";
            args[(int)ArgumentIndex.TargetEnumNamespace] = "Essai.Magasin.Enum";
            Sortie = Lancer(args);
        }
    }
}

namespace Essai.Magasin.Dto.Stock
{
    /// <summary>
    /// Its nullable int Id is expected to give the key type Int32. Stock and Reserve share one
    /// Display name. Suivants is a generic type.
    /// </summary>
    [GenerateController, GenerateFiche, GenerateService, GenerateTest]
    public class ArticleDto
    {
        public int? Id { get; set; }
        [Display(Name = "Quantité")]
        public int Stock { get; set; }
        [Display(Name = "Quantité")]
        public int Reserve { get; set; }
        public Page<ArticleDto> Suivants { get; set; }
    }

    /// <summary>
    /// Has no Id and asks only for a test, which must still be generated without an error.
    /// </summary>
    [GenerateTest]
    public class MouvementDto
    {
        public DateTime Date { get; set; }
    }

    public class Page<T>
    {
        public List<T> Elements { get; set; }
    }
}

namespace Essai.Magasin.Enum
{
    /// <summary>
    /// Both members share the Display name Actif, and the resx is expected to hold that entry once.
    /// </summary>
    public enum EEtat
    {
        [Display(Name = "Actif")]
        Ouvert,
        [Display(Name = "Actif")]
        EnCours
    }
}
