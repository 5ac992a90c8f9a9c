/*
 * Turns reflected .NET types into TypeScript source text. Each enum becomes an exported enum with
 * its numeric values, and each type with properties becomes an exported interface. GenerateCode
 * joins the pieces, and ConvertTypeToTypeScript writes one declaration, asking
 * ConvertCSharpTypeToTypeScript and GetTypeField for each property's type and ConvertToCamelCase
 * for its name. An enum with no members or a type with no public properties yields nothing.
 */
using System.Reflection;
using System.Text;
using Jalvoto.Core6.Generateur.Attribut;

namespace Generateur.Class;

internal class ClientDtoProcessor
{
    /// <summary>
    /// With addOnce true, the dayjs import comes first and the Value interface last. A caller
    /// emitting several batches into one file passes true once: Program does so for the DTO batch
    /// and not for the enum batch that follows.
    /// </summary>
    public static string GenerateCode(Type[] typeClassAndEnum,bool addOnce = false)
    {
        var content = new StringBuilder();
        if (addOnce)
        {
            content.AppendLine("import dayjs from 'dayjs';");
        }
        foreach (var type in typeClassAndEnum)
        {
            content.Append(ConvertTypeToTypeScript(type));
        }
        if (addOnce)
        {
            content.AppendLine("export interface Value {\r\n  [key: string]: any;\r\n}");
        }
        return content.ToString();
    }

    private static string ConvertTypeToTypeScript(Type type)
    {
        var sb = new StringBuilder();

        if (type.IsEnum)
        {
            var enumValues = System.Enum.GetValues(type);
            if (enumValues.Length == 0)
            {
                return string.Empty;
            }
            sb.AppendLine($"export {GetExportType(type)} {type.Name} {{");
            foreach (var enumValue in enumValues)
            {
                // Each member is converted to the enum's underlying type, so its number appears
                // rather than its name; a member Active with value 1 gives "  Active = 1,".
                sb.AppendLine($"  {enumValue.ToString()} = {Convert.ChangeType(enumValue, System.Enum.GetUnderlyingType(type))},");
            }
            sb.AppendLine("}");
        }
        else
        {
            var properties = type.GetProperties();
            if (properties.Length == 0)
            {
                return string.Empty;
            }
            // A generic type name carries a backtick and its arity, which TypeScript rejects, so
            // PagedResult`1 is exported as PagedResult_1; GetTypeField makes the same change where
            // such a type is referenced.
            sb.AppendLine($"export {GetExportType(type)} {type.Name.Replace("`", "_")} {{");
            var genericParameterName = "";
            if(type.GetGenericArguments() != null)
            {
                // For a non-generic type the argument array is empty, so the name is null. For an
                // open generic such as PagedResult<T> it is "T", which GetTypeField uses to map
                // arrays of T to Value. Only the first argument counts.
                genericParameterName = type.GetGenericArguments().Select(x => x.Name).FirstOrDefault();
            }
            foreach (var property in type.GetProperties())
            {
                var propertyName = ConvertToCamelCase(property.Name);
                var propertyType = ConvertCSharpTypeToTypeScript(property, genericParameterName);
                // Reference types count as nullable, so every string, list or class property is
                // marked optional with ?, as are Nullable<T> ones; a plain int or DateTime stays
                // required.
                if (IsNullable(property.PropertyType))
                {
                    propertyName += "?";
                }

                sb.AppendLine($"  {propertyName}: {propertyType};");
            }
            sb.AppendLine("}");
            sb.AppendLine();
        }
        return sb.ToString();
    }
    private static bool IsNullable(Type type)
    {
        return !type.IsValueType || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>));
    }

    private static string ConvertCSharpTypeToTypeScript(PropertyInfo propertyInfo, string genericParameterName)
    {
        var typeScriptDto = propertyInfo?.GetCustomAttributes(typeof(TypeScriptDto), false).FirstOrDefault() as TypeScriptDto;

        // A TypeScriptDto attribute wins outright: its PropertyType text is used as written and no
        // " | null" is added.
        if(typeScriptDto != null) return typeScriptDto.PropertyType;

        var type = propertyInfo.PropertyType;
        string result = "";
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            result = GetTypeField(Nullable.GetUnderlyingType(type), genericParameterName);
        }
        else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            result = GetTypeField(type.GetGenericArguments()[0], genericParameterName) + "[]";
        }
        else
        {
            result = GetTypeField(type, genericParameterName);
        }
        // The suffix follows the same nullability test as the ? marker, except for a property
        // named id in any casing. Traces: int? Count gives "count?: number | null", List<string>
        // Tags gives "tags?: string[] | null", and string Id gives "id?: string".
        if (IsNullable(type) && propertyInfo.Name.ToLower() != "id")
        {
            result += " | null";
        }
        return result;
    }
    

    private static string GetTypeField(Type type, string genericParameterName)
    {
        // Enums are checked before the TypeCode switch because Type.GetTypeCode reports an enum's
        // underlying code, such as Int32, which would otherwise map it to number.
        if (type.IsEnum)
        {
            return type.Name;
        }
        if (type == typeof(Guid))
        {
            return "string";
        }
        if (type == typeof(TimeSpan))
        {
            return "string";
        }
        if (type.IsArray && type.GetElementType() == typeof(Guid))
        {
            return "string[]";
        }
        if (type.IsArray && type.GetElementType() == typeof(string))
        {
            return "string[]";
        }
        if (type.IsArray && type.GetElementType() == typeof(int))
        {
            return "number[]";
        }
        if (type.IsArray && type.GetElementType() == typeof(double))
        {
            return "number[]";
        }
        if (type.IsArray && type.GetElementType() == typeof(float))
        {
            return "number[]";
        }
        if (type.IsArray && (type.GetElementType() == typeof(decimal) || type.GetElementType() == typeof(decimal?)))
        {
            return "number[]";
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ICollection<>) && type.GetGenericArguments()[0] == typeof(int))
        {
            return "number[]";
        }
        var result = "";
        switch (Type.GetTypeCode(type))
        {
            case TypeCode.String:
                result = "string";
                break;
            case TypeCode.Int32:
            case TypeCode.Int16:
            case TypeCode.Int64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                result = "number";
                break;
            case TypeCode.Boolean:
                result = "boolean";
                break;
            case TypeCode.DateTime:
                result = "dayjs.Dayjs";
                break;
            default:
                // An array whose element is the owning type's generic parameter, such as T[] in
                // PagedResult<T>, becomes Value, the index-signature interface GenerateCode
                // appends.
                var elementType = type.GetElementType();
                if (genericParameterName != null && genericParameterName != "" && elementType != null && genericParameterName == elementType.Name)
                {
                    result = "Value";
                }
                else
                {
                    // Any other type keeps its C# name, with the backtick of a generic name
                    // turned into an underscore as in the export. It resolves on the client only
                    // if that type is exported too.
                    result = type.Name.Replace("`", "_");
                }
                break;
        }
        return result;
    }

    private static string GetExportType(Type type)
    {
        if (type.IsEnum)
        {
            return "enum";
        }
        return "interface";
    }

    /// <summary>
    /// Lowers the whole leading run of capitals, not just the first letter: Name gives name and ID
    /// gives id.
    /// </summary>
    private static string ConvertToCamelCase(string input)
    {
        if (string.IsNullOrEmpty(input))
            return input;
        input = LowerLeadingCapitals(input);
        return char.ToLowerInvariant(input[0]) + input.Substring(1);
    }

    static string LowerLeadingCapitals(string input, int index = 0, bool checkNextLetter = true)
    {
        if (index == input.Length - 1)
        {
            return input.Substring(0, index) + (checkNextLetter ? char.ToLower(input[index]) : input[index]);
        }
        if ((char.IsUpper(input[index + 1]) || !char.IsLetter(input[index + 1])) && checkNextLetter)
        {
            input = input.Substring(0, index) + char.ToLower(input[index]) + input.Substring(index + 1);
        }
        else
        {
            checkNextLetter = false;
        }
        return LowerLeadingCapitals(input, index + 1, checkNextLetter);
    }
}
