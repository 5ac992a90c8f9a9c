/*
 * Each test uses its own Chantier, so runs with changed arguments never touch the shared fixture
 * folders. Most tests compare Contenus snapshots to prove which files a run may write.
 */
using Generateur.Enum;
using Xunit;

namespace Generateur.Tests
{
    /// <summary>
    /// The rules of a run: "ignore", repeated runs, and the paths that skip or stop a step.
    /// </summary>
    public class ReglesTests
    {
        [Fact]
        public void IgnoreCoupeSonEtape()
        {
            using var chantier = new Chantier();
            var avant = chantier.Contenus();

            // Every step path is "ignore", which leaves only the client TypeScript file. That file
            // is still written, so once it is removed the snapshot must equal the one taken before
            // the run.
            var sortie = chantier.Lancer(ArgumentIndex.PathController, ArgumentIndex.PathTS, ArgumentIndex.FilePathEDM,
                ArgumentIndex.PathService, ArgumentIndex.PathTest, ArgumentIndex.FilePathRouteEnum, ArgumentIndex.FilePathResourceEnum,
                ArgumentIndex.FilePathRouteConfig, ArgumentIndex.FilePathAddService, ArgumentIndex.FileResx);

            Assert.DoesNotContain("Erreur", sortie);
            var apres = chantier.Contenus();
            Assert.True(File.Exists(chantier.Chemin("client", "ClientDto.ts")));
            apres.Remove(chantier.Chemin("client", "ClientDto.ts"));
            Assert.Equal(avant, apres);
        }

        [Fact]
        public void LaFicheDemandeAussiLeResx()
        {
            using var chantier = new Chantier();
            var resx = chantier.Lire("app", "Resources.resx");

            // Without a resx path, list pages are still written but edit pages are not, and the
            // resx stays unchanged.
            chantier.Lancer(ArgumentIndex.FileResx);

            Assert.True(File.Exists(chantier.Chemin("pages", "Ventes", "ProduitListPage.tsx")));
            Assert.False(File.Exists(chantier.Chemin("pages", "Ventes", "ProduitAddEditPage.tsx")));
            Assert.Equal(resx, chantier.Lire("app", "Resources.resx"));
        }

        [Fact]
        public void UnDeuxiemeLancementNEcraseRienEtNAjouteRienDeuxFois()
        {
            using var chantier = new Chantier();
            chantier.Lancer();
            // The second run must neither overwrite the hand-edited controller nor insert EDM,
            // route or service lines again, and it must report the existing file.
            File.WriteAllText(chantier.Chemin("controllers", "Ventes", "ProduitController.cs"), "// modifié à la main");
            var avant = chantier.Contenus();

            var sortie = chantier.Lancer();

            Assert.Contains("ProduitController.cs existe déjà", sortie);
            Assert.Equal(avant, chantier.Contenus());
        }

        [Fact]
        public void DossierDeSortieAbsentEtModeleManquant()
        {
            using var chantier = new Chantier();
            var args = chantier.Arguments();
            // An output folder that does not exist is reported and its step is skipped.
            args[(int)ArgumentIndex.PathController] = chantier.Chemin("absent");

            Assert.Contains(chantier.Chemin("absent") + " n'existe pas. Ignoré.", Chantier.Lancer(args));

            // The app folder holds no templates, so the run prints the FileNotFoundException with
            // an "Erreur" prefix instead of writing output.
            args[(int)ArgumentIndex.PathTemplate] = chantier.Chemin("app");
            var sortie = Chantier.Lancer(args);
            Assert.Contains("Erreur : System.IO.FileNotFoundException", sortie);
            Assert.Contains("n'a pas été trouvé", sortie);
        }
    }
}
