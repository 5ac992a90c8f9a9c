/*
 * Default test template, used when GenerateTest sets no Cloisonnement. An entity added through the
 * service must be readable back by its Id.
 */
using Exemple.{{projectName}}.Service.{{routeName}};
using Xunit;

namespace Exemple.{{projectName}}.Test.{{routeName}}
{
    public class {{ClassName}}Test
    {
        [Fact]
        public async Task Ajout_puis_lecture()
        {
            var service = TestContext.GetService<IEntityService<{{ClassName}}, {{TKey}}>>();
            var entity = await service.AddAsync(new {{ClassName}}());
            Assert.NotNull(await service.GetAsync(entity.Id));
        }
    }
}
