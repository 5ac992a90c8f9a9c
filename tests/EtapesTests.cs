/*
 * Checks each generation step against the files from two shared runs: the example's Ventes DTOs
 * and the test assembly's edge-case DTOs. The fixtures are only read, so tests can run in any
 * order. Tests that need a fresh folder build their own Chantier.
 */
using Generateur.Enum;
using Xunit;

namespace Generateur.Tests
{
    /// <summary>
    /// One test per generation step, on the output of one run of the example with every step on.
    /// </summary>
    public class EtapesTests : IClassFixture<Execution>, IClassFixture<ExecutionEssai>
    {
        private readonly Execution execution;
        private readonly ExecutionEssai essai;

        /// <summary>
        /// xUnit builds each fixture once and passes the same instances to every test in the class.
        /// </summary>
        public EtapesTests(Execution execution, ExecutionEssai essai)
        {
            this.execution = execution;
            this.essai = essai;
        }

        /// <summary>
        /// Splits on \n and trims \r so assertions hold for either line ending. A file ending in a
        /// newline yields a final empty element.
        /// </summary>
        private static string[] Lignes(string contenu) => contenu.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();

        [Fact]
        public void MoinsDe17ArgumentsNEcritRien()
        {
            using var chantier = new Chantier();
            var avant = chantier.Contenus();

            // Take(16) drops the client-file path. The run must print the missing-parameter
            // message and leave every file as it was.
            var sortie = Chantier.Lancer(chantier.Arguments().Take(16).ToArray());

            Assert.Contains("paramètres manquants", sortie);
            Assert.Equal(avant, chantier.Contenus());
        }

        [Fact]
        public void ControleurParType()
        {
            // No "Erreur" in the output means no step reported a failure during the shared run.
            Assert.DoesNotContain("Erreur", execution.Sortie);
            var controleur = execution.Lire("controllers", "Ventes", "ProduitController.cs");
            Assert.Contains("namespace Exemple.Boutique.Api.Controllers.Ventes", controleur);
            Assert.Contains("public class ProduitController : EntityController<Produit, Guid>", controleur);
            Assert.True(File.Exists(execution.Chemin("controllers", "Ventes", "CommandeController.cs")));
            // The key type appears by its CLR name Int32 rather than the C# alias int.
            Assert.Contains("EntityController<Article, Int32>", essai.Lire("controllers", "Stock", "ArticleController.cs"));
        }

        [Fact]
        public void PageListeUneColonneParProprieteSaufId()
        {
            var liste = execution.Lire("pages", "Ventes", "CommandeListPage.tsx");
            Assert.Contains("export const CommandeListPage", liste);
            Assert.Contains("ResourceDataProviderEnum.VENTES_COMMANDE}", liste);
            // Each column is a <td title="…"> line, and its title is the text between the first
            // pair of quotes. Id has no column, and a Display name, when present, replaces the
            // property name.
            var colonnes = Lignes(liste).Where(l => l.Contains("<td title=")).ToArray();
            Assert.Equal(new[] { "Date de commande", "Quantite", "ProduitIds", "Statut", "URLSuivi", "QuantiteParProduit" },
                colonnes.Select(l => l.Split('"')[1]));
            // DateTime cells are formatted through dayjs, and a nullable int is shown as an empty
            // string when null.
            Assert.Contains("dayjs(row.dateCommande).format('DD/MM/YYYY')", colonnes[0]);
            Assert.Contains("{String(row.quantite ?? '')}", colonnes[1]);
        }

        [Fact]
        public void PageFicheEtNomsAffichesDansLeResx()
        {
            var fiche = execution.Lire("pages", "Ventes", "ProduitAddEditPage.tsx");
            Assert.Contains("export const ProduitAddEditPage", fiche);
            // Labels use Display names, and an int property gets a number input.
            Assert.Contains("<label>Libellé <input value={value.libelle ?? ''}", fiche);
            Assert.Contains("<label>Prix unitaire <input type=\"number\" value={value.prix ?? ''}", fiche);
            Assert.Contains("<label>DateCreation <input type=\"date\"", fiche);
            Assert.DoesNotContain("value.id", fiche);
            var resx = execution.Lire("app", "Resources.resx");
            // Each resx entry is keyed by the display name, with the property name as its value.
            // Removing \r lets the two-line pattern match either line ending.
            Assert.Contains("<data name=\"Libellé\">\n    <value>Libelle</value>", resx.Replace("\r", ""));
            Assert.Contains("<data name=\"Date de commande\">\n    <value>DateCommande</value>", resx.Replace("\r", ""));
            // Stock and Reserve both display as Quantité, yet only one entry is expected.
            Assert.Single(Lignes(essai.Lire("app", "Resources.resx")), l => l.Contains("<data name=\"Quantité\">"));
        }

        [Fact]
        public void ServiceParType()
        {
            var service = execution.Lire("services", "Ventes", "ProduitService.cs");
            Assert.Contains("namespace Exemple.Boutique.Service.Ventes", service);
            Assert.Contains("public class ProduitService : EntityService<Produit, Guid>", service);
            Assert.Contains("public class ArticleService : EntityService<Article, Int32>", essai.Lire("services", "Stock", "ArticleService.cs"));
        }

        [Fact]
        public void TestParTypeSelonLeCloisonnement()
        {
            // Produit has no Cloisonnement and gets the plain test, while Commande gets the
            // per-user isolation test.
            var simple = execution.Lire("tests", "Ventes", "ProduitTest.cs");
            var cloisonne = execution.Lire("tests", "Ventes", "CommandeTest.cs");
            Assert.Contains("public class ProduitTest", simple);
            Assert.Contains("Ajout_puis_lecture", simple);
            Assert.Contains("public class CommandeTest", cloisonne);
            Assert.Contains("Invisible_pour_un_autre_utilisateur", cloisonne);
            Assert.DoesNotContain("Erreur", essai.Sortie);
            Assert.Contains("public class MouvementTest", essai.Lire("tests", "Stock", "MouvementTest.cs"));
        }

        [Fact]
        public void EdmEnregistreChaqueTypeAvantLeReturn()
        {
            // Lines are trimmed so the check does not depend on indentation.
            var lignes = Lignes(execution.Lire("app", "EdmConfig.cs")).Select(l => l.Trim()).ToList();
            // Both types share a namespace, so exactly one using is expected.
            Assert.Single(lignes, "using Exemple.Boutique.Dto.Ventes;");
            var retour = lignes.IndexOf("return builder.GetEdmModel();");
            // Entity sets follow declaration order, Produit then Commande, and sit right before
            // the return.
            Assert.Equal(retour - 2, lignes.IndexOf("builder.AddEntitySets<Produit>();"));
            Assert.Equal(retour - 1, lignes.IndexOf("builder.AddEntitySets<Commande>();"));
        }

        [Fact]
        public void RouteEnumAvantLAccoladeFermante()
        {
            // Compares the whole file. HOME from the copied file stays, and each type adds list,
            // edit (with :id) and add routes, named FOLDER_CLASS in capitals, before the closing
            // brace. The trailing empty string comes from the final newline.
            Assert.Equal(new[] {
                "export enum RouteEnum {",
                "  HOME = '/',",
                "  VENTES_PRODUIT = '/ventes/produit',",
                "  VENTES_PRODUIT_EDIT = '/ventes/produit/edit/:id',",
                "  VENTES_PRODUIT_ADD = '/ventes/produit/create/',",
                "  VENTES_COMMANDE = '/ventes/commande',",
                "  VENTES_COMMANDE_EDIT = '/ventes/commande/edit/:id',",
                "  VENTES_COMMANDE_ADD = '/ventes/commande/create/',",
                "}", "" }, Lignes(execution.Lire("app", "RouteEnum.ts")));
        }

        [Fact]
        public void ResourceEnumUneLigneParType()
        {
            var lignes = Lignes(execution.Lire("app", "ResourceDataProviderEnum.ts"));
            // Skips the file's two leading lines, then expects one entry per type and then the
            // closing brace.
            Assert.Equal(new[] { "  VENTES_PRODUIT = 'odata/Produit',", "  VENTES_COMMANDE = 'odata/Commande',", "}" }, lignes.Skip(2).Take(3));
        }

        [Fact]
        public void RouteConfigBlocsEtImports()
        {
            var lignes = Lignes(execution.Lire("app", "RouteConfig.ts")).ToList();
            // The imports are expected at the very top, with the Commande list page import first.
            Assert.Equal("import { CommandeListPage } from '../components/page/Ventes/CommandeListPage';", lignes[0]);
            Assert.Contains("import { ProduitAddEditPage } from '../components/page/Ventes/ProduitAddEditPage';", lignes);
            var fin = lignes.LastIndexOf("];");
            // The last route block, Commande's, ends two lines above the closing "];", so blocks
            // are added just before the array ends.
            Assert.Equal("    parent: RouteEnum.VENTES_COMMANDE,", lignes[fin - 2]);
            Assert.Contains("    routeUrl: RouteEnum.VENTES_PRODUIT_ADD,", lignes);
            Assert.True(lignes.IndexOf("    pageComponent: ProduitListPage,") < fin);
        }

        [Fact]
        public void ServiceStartupEnregistreChaqueService()
        {
            var lignes = Lignes(execution.Lire("app", "ServiceStartup.cs")).Select(l => l.Trim()).ToList();
            Assert.Single(lignes, "using Exemple.Boutique.Service.Ventes;");
            // The six lines after the signature must be the braces around two registrations per
            // service, the concrete class and then the IEntityService interface.
            var debut = lignes.IndexOf("public static void AddService(WebApplicationBuilder builder)");
            Assert.Equal(new[] {
                "{",
                "builder.Services.AddScoped<ProduitService>();",
                "builder.Services.AddScoped<IEntityService<Produit, Guid>, ProduitService>();",
                "builder.Services.AddScoped<CommandeService>();",
                "builder.Services.AddScoped<IEntityService<Commande, Guid>, CommandeService>();",
                "}" }, lignes.Skip(debut + 1).Take(6));
        }

        [Fact]
        public void FichierClientEtNomsDEnumDansLeResx()
        {
            var client = execution.Lire("client", "ClientDto.ts");
            // The file opens with the dayjs import because DateTime properties are typed
            // dayjs.Dayjs.
            Assert.StartsWith("import dayjs from 'dayjs';", client);
            Assert.Contains("export interface ProduitDto {", client);
            Assert.Contains("export interface CommandeDto {", client);
            Assert.Contains("export enum EStatutCommande {", client);
            Assert.Contains("<data name=\"Validée\">\n    <value>Validee</value>", execution.Lire("app", "Resources.resx").Replace("\r", ""));
            // EEtat's two members share Actif, and one resx entry is expected.
            Assert.Single(Lignes(essai.Lire("app", "Resources.resx")), l => l.Contains("<data name=\"Actif\">"));
        }

        [Fact]
        public void CorrespondanceDesTypesTypeScript()
        {
            var lignes = Lignes(execution.Lire("client", "ClientDto.ts"));
            // The generic CLR name Page`1 appears with an underscore, and as a reference type it
            // is optional and nullable.
            Assert.Contains("  suivants?: Page_1 | null;", Lignes(essai.Lire("client", "ClientDto.ts")));
            // Guid maps to a required string, string to an optional nullable string, int to
            // number, DateTime to dayjs.Dayjs, List<Guid> to string[], and an enum to its own
            // name. URLSuivi becomes urlSuivi.
            foreach (var attendue in new[] {
                "  id: string;",
                "  libelle?: string | null;",
                "  prix: number;",
                "  dateCommande: dayjs.Dayjs;",
                "  quantite?: number | null;",
                "  produitIds?: string[] | null;",
                "  statut: EStatutCommande;",
                "  urlSuivi?: string | null;",
                "  quantiteParProduit?: Record<string, number>;",
                "  Brouillon = 0,",
                "  Validee = 1," })
            {
                Assert.Contains(attendue, lignes);
            }
        }
    }
}
