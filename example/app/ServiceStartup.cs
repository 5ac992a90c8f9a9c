/*
 * Target of the service step, which fills AddService with two AddScoped lines per DTO.
 */
namespace Exemple.Boutique.Api
{
    public static class ServiceStartup
    {
        public static void AddService(WebApplicationBuilder builder)
        {
        }
    }
}
