// Stand-in for the maker's attribute library, which no registry serves: only the attributes and the
// enum that the generator reads, with no behaviour of their own.
using System;
using Jalvoto.Core6.Generateur.Enum;

namespace Jalvoto.Core.Generateur.Attribut
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateController : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateListe : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateFiche : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateService : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateTest : Attribute
    {
        public ECloisonnement Cloisonnement { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateEDM : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateRouteEnum : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateRessourceEnum : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class GenerateRouteConfig : Attribute { }
}

namespace Jalvoto.Core6.Generateur.Attribut
{
    [AttributeUsage(AttributeTargets.Property)]
    public class TypeScriptDto : Attribute
    {
        public string PropertyType { get; set; }
    }
}

namespace Jalvoto.Core6.Generateur.Enum
{
    public enum ECloisonnement
    {
        Aucun = 0,
        Utilisateur = 1
    }
}
