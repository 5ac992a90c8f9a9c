/*
 * Marks whether an entry is added to the EDM, with None as the default zero value.
 */
namespace Generateur.Enum
{
    public enum EdmEntryType
    {
        None,
        AddToEdm,
    }
}
