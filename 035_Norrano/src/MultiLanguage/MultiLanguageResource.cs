using System;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Xml;

namespace Norrano.MultiLanguage
{
    /// <summary>
    /// Loads a control's language resource file, <root path>\<folder>\<language>\<file>, into an
    /// XmlDataProvider kept in the control's resources under a key (for its XAML bindings), and
    /// reads messages from it: /<root element>/<message type>/<node>. By default the root path is
    /// the folder of the control's assembly, the folder "Languages", the file
    /// "<assembly name>.data.xml" and the root element "Multilanguage".
    /// </summary>
    public class MultiLanguageResource : MultiLanguage
    {
        private const string STR_DEFAULT_ROOT_ELEMENT = "Multilanguage";
        private const string STR_DEFAULT_RESOURCE_KEY = "_xmlLanguage";
        private const string STR_FILE_NAME_SUFFIX = ".data.xml";

        private readonly FrameworkElement m_owner;
        private readonly string m_rootElementName;
        private readonly string m_rootPath;
        private readonly string m_folderName;
        private readonly string m_fileName;

        public MultiLanguageResource(FrameworkElement owner)
            : this(owner,
                   STR_DEFAULT_ROOT_ELEMENT,
                   STR_DEFAULT_RESOURCE_KEY,
                   Path.GetDirectoryName(new Uri(owner.GetType().Assembly.CodeBase).LocalPath),
                   STR_LANGUAGE_FOLDER_NAME,
                   owner.GetType().Assembly.GetName().Name + STR_FILE_NAME_SUFFIX)
        {
        }

        public MultiLanguageResource(FrameworkElement owner, string rootElementName, string xmlDataProviderResourceKey,
            string rootPath, string folderName, string fileName)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            m_owner = owner;
            m_rootElementName = rootElementName;
            XmlDataProviderResourceKey = xmlDataProviderResourceKey;
            m_rootPath = rootPath;
            m_folderName = folderName;
            m_fileName = fileName;
        }

        /// <summary>
        /// The key of the XmlDataProvider in the control's resources.
        /// </summary>
        public string XmlDataProviderResourceKey { get; set; }

        public bool IsResourceFileExist(string language)
        {
            return File.Exists(GetResourceFilePath(language));
        }

        /// <summary>
        /// Loads the language's file; when it is missing and bDefaultLanguageIfMissing is set, the
        /// default language's (ENG) file. Throws FileNotFoundException when no file is found.
        /// </summary>
        public void LoadResource(string language, bool bDefaultLanguageIfMissing)
        {
            string filePath = GetResourceFilePath(language);

            if (!File.Exists(filePath) && bDefaultLanguageIfMissing)
            {
                filePath = GetResourceFilePath(STR_DEFAULT_LANGUAGE);
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("Language resource file not found.", filePath);
            }

            XmlDocument document = new XmlDocument();
            document.Load(filePath);

            XmlDataProvider provider = new XmlDataProvider();
            provider.Document = document;
            provider.XPath = "/" + m_rootElementName;
            m_owner.Resources[XmlDataProviderResourceKey] = provider;
        }

        /// <summary>
        /// The text of the message node under the message type's group. Without a loaded resource
        /// or such a node, the node name itself.
        /// </summary>
        public void GetString(Enum messageType, string nodeName, out string pValue)
        {
            pValue = nodeName;

            XmlDataProvider provider = m_owner.TryFindResource(XmlDataProviderResourceKey) as XmlDataProvider;
            if (provider == null || provider.Document == null)
            {
                return;
            }

            XmlNode node = provider.Document.SelectSingleNode(
                string.Format("/{0}/{1}/{2}", m_rootElementName, messageType, nodeName));
            if (node != null)
            {
                pValue = node.InnerText;
            }
        }

        private string GetResourceFilePath(string language)
        {
            string filePath;
            this.RetrieveLanguageFilePath(Path.Combine(m_rootPath ?? string.Empty, m_folderName ?? string.Empty), language, m_fileName, out filePath);
            return filePath;
        }
    }
}
