/*
 * Controller template in which {{ClassName}}, {{TKey}}, {{routeName}} and {{projectName}} are
 * filled per DTO, for example Produit, Guid, Ventes and Boutique.
 */
using Exemple.{{projectName}}.Service.{{routeName}};
using Microsoft.AspNetCore.Mvc;

namespace Exemple.{{projectName}}.Api.Controllers.{{routeName}}
{
    [Route("odata/{{ClassName}}")]
    public class {{ClassName}}Controller : EntityController<{{ClassName}}, {{TKey}}>
    {
        public {{ClassName}}Controller(IEntityService<{{ClassName}}, {{TKey}}> service) : base(service)
        {
        }
    }
}
