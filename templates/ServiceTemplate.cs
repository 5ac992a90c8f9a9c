/*
 * Service template, filled per DTO with ClassName as the DTO name without Dto, for example
 * Produit.
 */
namespace Exemple.{{projectName}}.Service.{{routeName}}
{
    public class {{ClassName}}Service : EntityService<{{ClassName}}, {{TKey}}>, IEntityService<{{ClassName}}, {{TKey}}>
    {
        public {{ClassName}}Service(AppDbContext context) : base(context)
        {
        }
    }
}
