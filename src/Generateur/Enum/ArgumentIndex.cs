/*
 * Fixed positions of the generator's input arguments; each member's value is the index of the
 * matching path or namespace, from 0 to 16.
 */
namespace Generateur.Enum
{
    public enum ArgumentIndex
    {
        DllPath = 0,
        DllEnumPath = 1,
        PathTemplate = 2,
        TargetNamespace = 3,
        TargetEnumNamespace= 4,
        PathController = 5,
        PathTS = 6,
        FilePathEDM = 7,
        FilePathAutoMap = 8,
        PathService = 9,
        PathTest = 10,
        FilePathRouteEnum = 11,
        FilePathResourceEnum = 12,
        FilePathRouteConfig = 13,
        FilePathAddService = 14,
        FileResx = 15,
        FileClientDto = 16
    }
}
