/*
 * Shared helpers for the template processors: one loads a template file's text from a folder and
 * throws when the file is absent, the other returns the last dot-separated segment of a type's
 * namespace, which the route, resource and startup writers use as a project name.
 */
namespace Generateur.Class
{
    public static class Functions
    {
        public static string ReadTemplateFile(string folderPath, string fileName)
        {
            string filePath = Path.Combine(folderPath, fileName);

            if (File.Exists(filePath))
            {
                return File.ReadAllText(filePath);
            }
            else
            {
                throw new FileNotFoundException($"Le fichier de modèle '{fileName}' spécifié n'a pas été trouvé.", filePath);
            }
        }

        public static string GetLastNamespaceSegment(Type type)
        {
            var namespaceName = type.Namespace;

            if (namespaceName != null)
            {
                var parts = namespaceName.Split('.');
                var lastPart = parts.LastOrDefault();

                if (!string.IsNullOrEmpty(lastPart))
                {
                    return lastPart;
                }
            }

            // An empty string, not null, for a type in the global namespace, so callers can call
            // ToUpper on the result; "X.Sales" gives "Sales".
            return "";
        }
    }
}
