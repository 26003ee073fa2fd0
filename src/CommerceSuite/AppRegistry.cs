/*
 * Stores per-application settings in an XML file, arranged like registry keys. The file's name
 * comes from ApplicationName and it sits in a folder under the user's local application data. The
 * static AppRegistry loads the file once and caches it until ApplicationName changes. It turns
 * backslash-separated key paths into nested elements, and it hands out AppRegistryKey wrappers
 * that read and write typed values on those elements. Every change saves the whole document
 * straight back to its file. COMAppRegistry and the two interfaces expose the same operations to
 * COM callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;

namespace CommerceSuite
{
    public class AppRegistry
    {
        /// <summary>
        /// Selects both the folder and the file, so it should be set before any key is opened or
        /// created.
        /// </summary>
        private static string _ApplicationName;
        /// <summary>
        /// Cached settings document shared by every key. It is null until first use and again after
        /// Refresh.
        /// </summary>
        private static System.Xml.XmlDocument _Doc;

        public static string ApplicationName
        {
            get
            {
                return _ApplicationName;
            }
            set
            {
                // Drops the cache only on a real change, so the next access loads the other
                // application's file.
                if (_ApplicationName != value) { _ApplicationName = value; Refresh(); }
            }
        }

        /// <summary>
        /// Returns the per-user folder, creating it if needed. It first moves any files left in the
        /// older machine-wide folder into it.
        /// </summary>
        public static string AppConfigFolder
        {
            get
            {
                string OldAppConfigFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                OldAppConfigFolder += @"\arionsoftware\" + CommerceSuite.AppRegistry.ApplicationName;

                string AppConfigFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                AppConfigFolder += @"\arionsoftware\" + CommerceSuite.AppRegistry.ApplicationName;

                //migrate: if we have an old app config, copy all back to the new one, and remove the old.

                if (!System.IO.Directory.Exists(AppConfigFolder)) System.IO.Directory.CreateDirectory(AppConfigFolder);

                try
                {
                    if (System.IO.Directory.Exists(OldAppConfigFolder))
                    {
                        // Files are copied one by one with overwrite, so files already in the new
                        // folder are replaced by the old copies; nested folders come along because
                        // Replace keeps the relative part of each path and each file's folder is made first.
                        foreach (string f in System.IO.Directory.GetFiles(OldAppConfigFolder, "*.*", System.IO.SearchOption.AllDirectories))
                        {
                            // Replace maps, say, Old\sub\a.xml to New\sub\a.xml, so each file's
                            // subfolder is created before the copy.
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(f.Replace(OldAppConfigFolder, AppConfigFolder)));
                            System.IO.File.Copy(f, f.Replace(OldAppConfigFolder, AppConfigFolder), true);
                        }

                        // The old folder is deleted only after every copy succeeded. Any exception
                        // during migration is ignored and the new path is still returned.
                        System.IO.Directory.Delete(OldAppConfigFolder, true);
                    }
                }
                catch (Exception)
                { }

                return AppConfigFolder;
            }
        }

        /// <summary>
        /// Already-returned AppRegistryKey objects keep pointing at elements of the old document.
        /// </summary>
        public static void Refresh()
        {
            _Doc = null;
        }

        /// <summary>
        /// Builds the same path as AppConfigFolder without reading that property, so no migration
        /// from the machine-wide folder runs here.
        /// </summary>
        private static System.Xml.XmlElement DocElement
        {
            get
            {
                if (_Doc == null)
                {
                    string AppConfigFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                    AppConfigFolder += @"\arionsoftware\" + CommerceSuite.AppRegistry.ApplicationName;

                    if (!System.IO.Directory.Exists(AppConfigFolder)) System.IO.Directory.CreateDirectory(AppConfigFolder);

                    string AppConfigFilePath = AppConfigFolder + string.Format(@"\{0}.config.xml", CommerceSuite.AppRegistry.ApplicationName);

                    if (!System.IO.File.Exists(AppConfigFilePath))
                    {
                        _Doc = new System.Xml.XmlDocument();
                        _Doc.LoadXml("<Main/>");
                        _Doc.Save(AppConfigFilePath);

                        //for some unknown reason the document has been affected after saving to a file... reload it and be sure things are ok
                        _Doc = new System.Xml.XmlDocument();
                        _Doc.Load(AppConfigFilePath);
                    }
                    else
                    {
                        _Doc = new System.Xml.XmlDocument();
                        _Doc.Load(AppConfigFilePath);
                    }
                }

                return _Doc.DocumentElement;
            }
        }

        /// <summary>
        /// Walks the path one segment at a time, adding any element that is missing, so "Shop\Tax"
        /// yields Main/Shop/Tax. Empty or whitespace segments are skipped, so an empty path returns
        /// the root key.
        /// </summary>
        public static AppRegistryKey CreateSubKey(string subkey)
        {
            System.Xml.XmlElement element = DocElement;

            foreach (string part in subkey.Split('\\'))
            {
                if (!string.IsNullOrWhiteSpace(part))
                {
                    string NodeName = "";

                    try
                    {
                        // VerifyName throws on a name that is not valid XML, for example "My Key".
                        // EncodeName then escapes it to "My_x0020_Key", the same name that later
                        // lookups compute.
                        NodeName = System.Xml.XmlConvert.VerifyName(part);
                    }
                    catch (Exception)
                    {
                        NodeName = System.Xml.XmlConvert.EncodeName(part);
                    }


                    System.Xml.XmlElement child = GetElement(element, NodeName);
                    if (child == null) child = element.AppendChild(element.OwnerDocument.CreateElement(NodeName)) as System.Xml.XmlElement;

                    element = child;
                }
            }

            // Saves even when no element was added.
            element.OwnerDocument.Save(new Uri(element.OwnerDocument.BaseURI).LocalPath);
            return new AppRegistryKey(element);
        }

        /// <summary>
        /// Matches names case-insensitively and returns the first match, so "Shop" and "shop" reach
        /// the same element.
        /// </summary>
        internal static System.Xml.XmlElement GetElement(System.Xml.XmlElement element, string name)
        {
            foreach (XmlNode n in element.ChildNodes) if (n.Name.ToLower() == name.ToLower()) return n as XmlElement;
            return null;
        }

        /// <summary>
        /// Opens an existing key and creates it only when it is missing and write is true. Without
        /// write, a missing key gives null.
        /// </summary>
        public static AppRegistryKey OpenSubKey(string subkey, bool write)
        {
            AppRegistryKey k = OpenSubKey(subkey);
            if (k == null && write) k = CreateSubKey(subkey);
            return k;
        }

        /// <summary>
        /// Uses the same segment rules as CreateSubKey but never changes the document. Null means
        /// some segment was missing.
        /// </summary>
        public static AppRegistryKey OpenSubKey(string subkey)
        {
            System.Xml.XmlElement element = DocElement;

            foreach (string part in subkey.Split('\\'))
            {
                if (!string.IsNullOrWhiteSpace(part))
                {
                    string NodeName = "";

                    try
                    {
                        NodeName = System.Xml.XmlConvert.VerifyName(part);
                    }
                    catch (Exception)
                    {
                        NodeName = System.Xml.XmlConvert.EncodeName(part);
                    }

                    System.Xml.XmlElement child = GetElement(element, NodeName);
                    if (child == null) return null;
                    element = child;
                }
            }

            return new AppRegistryKey(element);
        }
    }

    [Guid("E7813A09-BF05-4727-BD9A-FF420AF06CF5")]
    [ComVisible(true)]
    public class COMAppRegistry : ICOMAppRegistry
    {
        /// <summary>
        /// Each call forwards to the shared static AppRegistry, so every COMAppRegistry instance
        /// sees the same document.
        /// </summary>
        public IAppRegistryKey CreateSubKey(string subkey)
        {
            return AppRegistry.CreateSubKey(subkey);
        }

        public IAppRegistryKey OpenSubKey(string subkey)
        {
            return AppRegistry.OpenSubKey(subkey);
        }

        public IAppRegistryKey OpenSubKey(string subkey, bool write)
        {
            return AppRegistry.OpenSubKey(subkey, write);
        }

        /// <summary>
        /// Goes through the property, so a changed name also clears the cached document.
        /// </summary>
        public void SetApplicationName(string appName)
        {
            AppRegistry.ApplicationName = appName;
        }
    }

    [Guid("7BD7B305-C4FC-46C5-8D2D-1C7BAF5A7F35")]
    [ComVisible(true)]
    public class AppRegistryKey : IAppRegistryKey
    {
        /// <summary>
        /// Lists the child keys and leaves out value elements, which are those named with "V_" that
        /// carry a Type attribute. A "Settings" child is listed. "V_Count" with Type "System.Int32"
        /// is not.
        /// </summary>
        public List<AppRegistryKey> SubKeys
        {
            get
            {
                List<AppRegistryKey> result = new List<AppRegistryKey>();
                foreach (object n in DocElement.ChildNodes)
                {
                    if (n is XmlElement)
                    {
                        if (((n as XmlElement).Name.IndexOf("V_") != 0) || (string.IsNullOrWhiteSpace((n as XmlElement).GetAttribute("Type"))))
                        { result.Add(new AppRegistryKey(n as XmlElement)); }
                    }
                }
                return result;
            }
        }

        internal AppRegistryKey(System.Xml.XmlElement docElement)
        {
            this.DocElement = docElement;
        }

        /// <summary>
        /// An element in the shared document, which is saved through its OwnerDocument.
        /// </summary>
        private System.Xml.XmlElement DocElement;

        /// <summary>
        /// Stores the value as its ToString text plus its type's full name. For example,
        /// SetValue("Count", 5) writes V_Count with Value "5" and Type "System.Int32". Value must
        /// not be null, since both attributes are read from it.
        /// </summary>
        public void SetValue(string name, object value)
        {
            name = System.Xml.XmlConvert.EncodeName("V_" + name);
            System.Xml.XmlElement child = AppRegistry.GetElement(DocElement, name);
            if (child == null) child = DocElement.AppendChild(DocElement.OwnerDocument.CreateElement(name)) as System.Xml.XmlElement;
            child.SetAttribute("Value", value.ToString());
            child.SetAttribute("Type", value.GetType().FullName);

            child.OwnerDocument.Save(new Uri(child.OwnerDocument.BaseURI).LocalPath);
        }

        /// <summary>
        /// Rebuilds the value from the Type attribute. Only string, int, long and bool are
        /// recognized, and any other type returns null, as does a missing value. For example, Type
        /// "System.Int32" with Value "abc" fails TryParse and returns 0. A bool that fails to parse
        /// returns false.
        /// </summary>
        public object GetValue(string name)
        {
            name = System.Xml.XmlConvert.EncodeName("V_" + name);
            XmlElement child = AppRegistry.GetElement(DocElement, name);
            if (child == null) return null;
            string value = child.GetAttribute("Value");
            string type = child.GetAttribute("Type");

            if (type == typeof(string).FullName)
            {
                return value;
            }
            else if (type == typeof(int).FullName)
            {
                int r = 0;
                int.TryParse(value, out r);
                return r;
            }
            else if (type == typeof(long).FullName)
            {
                long r = 0;
                long.TryParse(value, out r);
                return r;
            }
            else if (type == typeof(bool).FullName)
            {
                bool r = false;
                bool.TryParse(value, out r);
                return r;
            }

            return null;
        }
    }

    /// <summary>
    /// COM contract for the static registry, which itself cannot be reached through COM.
    /// </summary>
    [Guid("0AABEFBF-1B68-423C-BF49-9BE5718C07F0")]
    [ComVisible(true)]
    public interface ICOMAppRegistry
    {
        IAppRegistryKey CreateSubKey(string subkey);

        IAppRegistryKey OpenSubKey(string subkey, bool write);

        IAppRegistryKey OpenSubKey(string subkey);

        void SetApplicationName(string appName);
    }

    /// <summary>
    /// COM contract for a key. SubKeys is not part of it, so COM callers can only read and write
    /// values.
    /// </summary>
    [Guid("13B8CB32-953E-4049-B5D9-11C806F71254")]
    [ComVisible(true)]
    public interface IAppRegistryKey
    {
        void SetValue(string name, object value);
        object GetValue(string name);
    }
}
