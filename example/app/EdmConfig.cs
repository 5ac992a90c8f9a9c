/*
 * Target of the EDM step, which inserts one AddEntitySets<T>() line per DTO just before the
 * return.
 */
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;

namespace Exemple.Boutique.Api
{
    public static class EdmConfig
    {
        public static IEdmModel GetEdmModel()
        {
            var builder = new ODataConventionModelBuilder();
            return builder.GetEdmModel();
        }
    }
}
