/*
 * Adds entries to a .resx XML file from Display attribute names, either for a type's properties or
 * for the members of enum types. Each update first gathers the existing data names, then loads the
 * document again, appends a data element for each new name with the property or member name as its
 * value and an empty comment, and saves the file. The key list grows as entries are added, so each
 * name is written at most once per file.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Xml;

namespace Generateur.Class
{
    public class ResxTemplateProcessor
    {
        /// <summary>
        /// Properties without a Display attribute or with an empty Name are skipped, as is any
        /// property named Id in any letter case.
        /// </summary>
        public void UpdateResx(string resxFilePath, PropertyInfo[] properties)
        {
            List<string> keys = GetResXKeys(resxFilePath);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(resxFilePath);

            XmlNode root = xmlDoc.DocumentElement;

            foreach (var property in properties)
            {
                var displayName = property.GetCustomAttribute<DisplayAttribute>();
                if (displayName!=null)
                {
                    if (!string.IsNullOrEmpty(displayName?.Name))
                    {
                        // List.Contains compares ordinally and is case-sensitive, so "Name" and
                        // "name" count as different keys.
                        if (!keys.Contains(displayName?.Name) && property.Name.ToLower() != "id")
                        {
                            XmlElement NewElement = xmlDoc.CreateElement("data");

                            NewElement.SetAttribute("name", displayName?.Name);

                            XmlElement Value = xmlDoc.CreateElement("value");
                            // The value is the C# property name: key "Creation date" gets value
                            // "CreatedAt".
                            Value.InnerText = property.Name;
                            NewElement.AppendChild(Value);
                            XmlElement Comment = xmlDoc.CreateElement("comment");
                            Comment.InnerText = "";
                            NewElement.AppendChild(Comment);
                            // New entries go at the end of the root element, after all existing
                            // data nodes.
                            root.AppendChild(NewElement);
                            keys.Add(displayName?.Name);
                        }
                    }
                }
            }

            // The file is saved even when nothing was added, so it is rewritten on every call.
            xmlDoc.Save(resxFilePath);
            Console.WriteLine("Fichier ResX a été mis à jour : " + resxFilePath);
        }

        private static List<string> GetResXKeys(string resxFilePath)
        {
            List<string> keys = new();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(resxFilePath);

            // The XPath //data matches data elements at any depth, and each adds its name
            // attribute, which is empty when the attribute is missing.
            XmlNodeList dataNodes = xmlDoc.SelectNodes("//data");

            foreach (XmlNode dataNode in dataNodes)
            {
                string name = ((XmlElement)dataNode).GetAttribute("name");
                keys.Add(name);
            }

            return keys;
        }

        public void UpdateFromEnumResx(string resxFilePath, Type[] typeEnums)
        {
            // The literal path "ignore" turns the update off and leaves the file untouched.
            if (resxFilePath=="ignore")
            {
                return;
            }

            List<string> keys = GetResXKeys(resxFilePath);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(resxFilePath);

            XmlNode root = xmlDoc.DocumentElement;

            foreach (var type in typeEnums)
            {
                // Types in the array that are not enums are passed over without a message.
                if (type.IsEnum)
                {
                    foreach (var enumValue in System.Enum.GetValues(type))
                    {
                        // The attribute is read from the enum field named by the value's ToString,
                        // and that same name becomes the entry's value.
                        var displayName = type.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>();
                        if (displayName != null)
                        {
                            if (!string.IsNullOrEmpty(displayName?.Name))
                            {
                                // Each added key joins the list, so two values with the same Display
                                // name add only one entry.
                                if (!keys.Contains(displayName?.Name))
                                {
                                    XmlElement NewElement = xmlDoc.CreateElement("data");

                                    NewElement.SetAttribute("name", displayName?.Name);

                                    XmlElement Value = xmlDoc.CreateElement("value");
                                    Value.InnerText = enumValue.ToString();
                                    NewElement.AppendChild(Value);
                                    XmlElement Comment = xmlDoc.CreateElement("comment");
                                    Comment.InnerText = "";
                                    NewElement.AppendChild(Comment);
                                    root.AppendChild(NewElement);
                                    keys.Add(displayName?.Name);
                                }
                            }
                        }
                    }
                }
            }

            xmlDoc.Save(resxFilePath);
            Console.WriteLine("Fichier Enum a été mis à jour : " + resxFilePath);
        }

    }
}
