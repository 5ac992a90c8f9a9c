/*
 * Test template for types with GenerateTest(Cloisonnement = Utilisateur). An entity added through
 * one user's service must not be readable through another user's service.
 */
using Exemple.{{projectName}}.Service.{{routeName}};
using Xunit;

namespace Exemple.{{projectName}}.Test.{{routeName}}
{
    public class {{ClassName}}Test
    {
        [Fact]
        public async Task Invisible_pour_un_autre_utilisateur()
        {
            var service = TestContext.GetService<IEntityService<{{ClassName}}, {{TKey}}>>("utilisateur-a");
            var entity = await service.AddAsync(new {{ClassName}}());
            var autre = TestContext.GetService<IEntityService<{{ClassName}}, {{TKey}}>>("utilisateur-b");
            Assert.Null(await autre.GetAsync(entity.Id));
        }
    }
}
