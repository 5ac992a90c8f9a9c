/*
 * Declares the sample DTOs and order-status enum that the generator reads from Exemple.Dto.dll.
 * Class attributes choose which files are generated for each type, and the Ventes segment after
 * Exemple.Boutique.Dto becomes the output folder and route prefix. Display names become page
 * labels and resx keys.
 */
using System.ComponentModel.DataAnnotations;
using Exemple.Boutique.Enum;
using Jalvoto.Core.Generateur.Attribut;
using Jalvoto.Core6.Generateur.Attribut;
using Jalvoto.Core6.Generateur.Enum;

namespace Exemple.Boutique.Dto.Ventes
{
    [GenerateController, GenerateListe, GenerateFiche, GenerateService, GenerateTest]
    [GenerateEDM, GenerateRouteEnum, GenerateRessourceEnum, GenerateRouteConfig]
    public class ProduitDto
    {
        /// <summary>
        /// The Guid Id gives TKey Guid in the controller and service, TypeScript "id: string", and
        /// no field on the edit page.
        /// </summary>
        public Guid Id { get; set; }
        [Display(Name = "Libellé")]
        public string Libelle { get; set; }
        /// <summary>
        /// With no Display attribute, DateCreation keeps its property name as its label and gets a
        /// date input.
        /// </summary>
        [Display(Name = "Prix unitaire")]
        public int Prix { get; set; }
        public DateTime DateCreation { get; set; }
    }

    /// <summary>
    /// Cloisonnement = Utilisateur makes the test step use the per-user isolation template instead
    /// of the plain one.
    /// </summary>
    [GenerateController, GenerateListe, GenerateFiche, GenerateService, GenerateTest(Cloisonnement = ECloisonnement.Utilisateur)]
    [GenerateEDM, GenerateRouteEnum, GenerateRessourceEnum, GenerateRouteConfig]
    public class CommandeDto
    {
        public Guid Id { get; set; }
        [Display(Name = "Date de commande")]
        public DateTime DateCommande { get; set; }
        public int? Quantite { get; set; }
        public List<Guid> ProduitIds { get; set; }
        public EStatutCommande Statut { get; set; }
        public string URLSuivi { get; set; }
        /// <summary>
        /// Overrides the TypeScript type, which becomes "quantiteParProduit?: Record&lt;string,
        /// number&gt;" without the "| null" that other reference types get.
        /// </summary>
        [TypeScriptDto(PropertyType = "Record<string, number>")]
        public Dictionary<string, int> QuantiteParProduit { get; set; }
    }
}

namespace Exemple.Boutique.Enum
{
    /// <summary>
    /// Written to the client file as a TypeScript enum with its numeric values. Each Display name
    /// also goes into the resx, for example Validée with the value Validee.
    /// </summary>
    public enum EStatutCommande
    {
        [Display(Name = "Brouillon")]
        Brouillon = 0,
        [Display(Name = "Validée")]
        Validee = 1
    }
}
