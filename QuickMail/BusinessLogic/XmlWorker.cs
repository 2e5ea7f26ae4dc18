/*
 * Saves and loads a LanguageXml object as an XML file at a given path. Both methods catch every
 * exception and log its message as a warning instead of throwing it. If loading fails, the caller
 * gets a new default LanguageXml, so DeserializeLang never returns null from a failed read.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using QuickMail.DataModels;

namespace QuickMail.BusinessLogic
{
    public static class XmlWorker
    {
        public static void SerializeLang(string path, LanguageXml languageXml)
        {
            try
            {
                // FileMode.Create creates the file or overwrites any existing file at path.
                using (var fs = new FileStream(path, FileMode.Create))
                {
                    var serializer = new XmlSerializer(typeof(LanguageXml));
                    serializer.Serialize(fs, languageXml);
                }
            }
            catch (Exception ex)
            {
                StaticFields.Logger.Warn(" -- {0}.{1} -- {2}", typeof(XmlWorker).FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        public static LanguageXml DeserializeLang(string path)
        {
            try
            {
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    var serializer = new XmlSerializer(typeof(LanguageXml));
                    return (LanguageXml)serializer.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                StaticFields.Logger.Warn(" -- {0}.{1} -- {2}", typeof(XmlWorker).FullName, MethodBase.GetCurrentMethod().Name, ex.Message);
                // The fallback is an empty default object rather than null, so callers can read it
                // without a null check.
                return new LanguageXml();
            }
        }
    }
}
