/*
 * Supplies callers with localized UI text, a base string table, number formatting and region and
 * currency helpers. A culture's translation XML is loaded by LoadData on the first GetTitle or
 * SetTitle for that culture. It is cached in UILocaleCustomizationDocs and indexed by lowercased
 * StringID in ControlsData, and SetTitle writes edits back to the local per-language file. A
 * separate base string table is read lazily into OrgStringTable, and GetControlData falls back to
 * it when the selected culture has no entry. Translate mode is gated by a registry flag read once
 * per process, and Edit opens the localization dialog only while that mode is on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Linq;
using ORDERSERVERLib;
using PRESISTENTCOMLib;
using UNITMEASURELib;
using System.IO;
using System.Threading;

namespace WinFormUserIterface
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so callers reach members only through
    /// IUserInterfaceTranslator, which is also named as the event source interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1B35A92F-E217-4C8E-A215-A015A2EC8D09")]
    [ComSourceInterfaces(typeof(IUserInterfaceTranslator))]
    public class UserInterfaceTranslator : IUserInterfaceTranslator        
    {
        #region Constants

        /// <summary>
        /// Names the subfolder under local application data where Cultures caches the language
        /// list; LoadData fills it from the app registry if it is still null.
        /// </summary>
        public static string ApplicationName { get; set; }
        #endregion //Constants

        #region Variables
        /// <summary>
        /// One RegionInfo per distinct English region name, kept in the order the first specific
        /// culture names it; the index-based getters use these positions, so valid indexes run from
        /// 0 to RegionsCount - 1.
        /// </summary>
        private static List<RegionInfo> Countries = new List<RegionInfo>();

        /// <summary>
        /// Placed inside braces to form the registry key that Translate reads; it must be set
        /// before the first Translate read, because that result is cached.
        /// </summary>
        public static Guid ProductGuid { get; set; }
        /// <summary>
        /// Null until the first Translate read; after that it holds whether the registry enables
        /// translate mode, and it never changes for the rest of the process.
        /// </summary>
        private static bool? IsTranslateOn;

        /// <summary>
        /// The requested mode; it only takes effect when the registry flag is on.
        /// </summary>
        public static bool _Translate;
        public static bool Translate
        {
            get
            {
                // The lookup runs only once: the flag is set to false before the try, so a missing
                // key or any exception leaves translate mode off for this process.
                if (IsTranslateOn == null)
                {
                    IsTranslateOn = false;
                    try
                    {
                        var productKey = CommerceSuite.AppRegistry.OpenSubKey(@"Software\ZaldavexSoftware\{" + ProductGuid.ToString() + "}");
                        // Only the exact string "True" enables it; a numeric value reads as null
                        // through the as cast, and "true" in lower case does not match.
                        if (productKey != null && productKey.GetValue("TranslateOn") as string == "True")
                        {
                            IsTranslateOn = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                if (!IsTranslateOn.Value) return false;

                // Example: registry on and _Translate false gives false; registry off gives false
                // whatever was set.
                return _Translate;
            }
            set
            {
                _Translate = value;
                // The setter raises the event on every set, even when the value is unchanged or
                // the registry gate is off, so only reading Translate gives the gated result.
                if (TranslateModeTongle != null)
                {
                    TranslateModeTongle();
                }
            }
        }

        public delegate void TongleEventHandler();
        public static event TongleEventHandler TranslateModeTongle;

        /// <summary>
        /// Translation documents per culture, filled by LoadData; a culture's key being present
        /// here is what marks it as loaded.
        /// </summary>
        static Dictionary<CultureInfo, XDocument> UILocaleCustomizationDocs = new Dictionary<CultureInfo, XDocument>();

        /// <summary>
        /// Culture, then lowercased StringID, then the live XElement inside the cached document, so
        /// setting attributes on an element edits the document that SetTitle saves.
        /// </summary>
        private static Dictionary<CultureInfo, Dictionary<string, XElement>> ControlsData = new Dictionary<CultureInfo, Dictionary<string, XElement>>();
        /// <summary>
        /// Backing field for OrgStringTable; keys are lowercased StringIDs and values are
        /// StringValue as read from the file.
        /// </summary>
        private static Dictionary<string, string> _OrgStringTable;

        /// <summary>
        /// Many specific cultures share a region, so regions are deduplicated by English name and
        /// the first one seen is kept.
        /// </summary>
        static UserInterfaceTranslator()
        {
            var regionNames = new List<string>();
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                var region = new RegionInfo(culture.Name);
                if (!regionNames.Contains(region.EnglishName))
                {
                    regionNames.Add(region.EnglishName);
                    Countries.Add(region);
                }
            }
        }

        /// <summary>
        /// Parsing uses the current culture; null or unparseable input returns 0, because TryParse
        /// sets the out value to 0 when it fails.
        /// </summary>
        public double StringToDouble(string num)
        {
            double value = 0;
            double.TryParse(num, out value);
            return value;
        }

        /// <summary>
        /// Builds an optional-digit format: dec 3 gives "{0:0.###}", so 2.5 prints as "2.5" and 2.0
        /// as "2". A dec of -1 uses the current culture's currency decimal digits.
        /// </summary>
        public string FormatNumber(double num, int dec)
        {
            string decimals = "";
            if (dec == -1)
            {
                dec = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits;
            }
            while (dec > 0)
            {
                decimals += "#";
                dec--;
            }
            return string.Format("{0:0." + decimals + "}", num);
        }

        /// <summary>
        /// Uses fixed zeros: dec 2 gives "{0:0.00}", so 3.1 prints as "3.10" and 3.456 rounds to
        /// "3.46", with the separator taken from the current culture.
        /// </summary>
        public string FormatDouble(double num, int dec)
        {
            string decimals = "";
            for (; dec > 0; dec--)
            {
                decimals += "0";
            }
            if (decimals.Length > -1)
            {
                return string.Format("{0:0." + decimals + "}", num);
            }
            return string.Format("{0:0}", num);
        }

        #region IUserInterfaceTranslator Members

        /// <summary>
        /// The base table document and its file path, both set by the OrgStringTable getter; the
        /// add methods reach that getter through TryGetValue before they append to the document and
        /// save it.
        /// </summary>
        private static XDocument OrgStringTableDoc;
        private static string StringTableDocFileName;

        /// <summary>
        /// The selected culture's translation is tried first, and when it is absent the base string
        /// table is used, which gives "" for unknown IDs. Any exception, such as one from loading
        /// the culture's file, returns "". A translation that is found is trimmed.
        /// </summary>
        public string GetControlData(string controlID)
        {            
            string title = null;
            try
            {
                title = UserInterfaceTranslator.GetTitle(ControlsLocalizationForm.SelectedCulture, controlID);
                if (title == null)
                {
                    return GetStringTableEntryValue(controlID);
                }
            }
            catch (Exception)
            {
                return "";
            }
            return title.Trim();
        }

        /// <summary>
        /// Passes straight to SetTitle for the culture chosen in the localization form, which saves
        /// that culture's file immediately.
        /// </summary>
        public void SetControlTitle(string controlID, string title)
        {
            UserInterfaceTranslator.SetTitle(ControlsLocalizationForm.SelectedCulture, controlID, title);

        }

        /// <summary>
        /// Shows the dialog modally only in translate mode; the return value is null whether or not
        /// the dialog ran.
        /// </summary>
        public string Edit(string controlID, string text)
        {           
            if (Translate)
            {
                
                
                ControlsLocalizationForm frm = new ControlsLocalizationForm();
                frm.ControlID = controlID;
                // OrgTitle on the form displays the untranslated text the caller passed in.
                frm.OrgTitle.Text = text;
                frm.ShowDialog();
            }
            return null;            
        }

        /// <summary>
        /// IDs are lowercased to match how the table is keyed; an unknown ID returns "", and so
        /// does any exception, such as one caused by a null stringID.
        /// </summary>
        public string GetStringTableEntryValue(string stringID)
        {
            try{
                stringID = stringID.ToLower();
                string value;                
                OrgStringTable.TryGetValue( stringID, out value);
                if (value == null)  return "";
                return value.Trim();
               
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Adds an entry only when the ID is unknown or maps to null, and never overwrites an
        /// existing value. A new entry goes into memory and is appended with StringValue and
        /// Original_StringValue both set to the value, then the whole file is saved. Exceptions are
        /// swallowed.
        /// </summary>
        public void SetStringTableEntryValue(string stringID,string value)
        {
            try
            {
                stringID = stringID.ToLower();
                string _value;
                OrgStringTable.TryGetValue(stringID, out _value);
                if (_value == null)
                {
                    OrgStringTable[stringID] = value;
                    var e = new XElement("StringTableEntry");
                    e.SetAttributeValue("StringID", stringID);
                    e.SetAttributeValue("StringValue", value);
                    e.SetAttributeValue("Original_StringValue", value);
                    OrgStringTableDoc.Root.Add(e);
                    OrgStringTableDoc.Save(StringTableDocFileName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Has the same add-if-absent behavior, on the same table and file, as the two-argument
        /// overload. A null stringID skips lowercasing and then fails in the lookup; the catch
        /// absorbs that, so nothing is stored.
        /// </summary>
        public void SetStringTableEntryValue(CultureInfo cultureInfo, string stringID, string value)
        {
            try{
                if(stringID!=null)
                stringID = stringID.ToLower();
                string _value;
                OrgStringTable.TryGetValue(stringID, out _value);
                if (_value == null)
                {
                    OrgStringTable[stringID] = value;
                    var e = new XElement("StringTableEntry");
                    e.SetAttributeValue("StringID", stringID);
                    e.SetAttributeValue("StringValue", value);
                    e.SetAttributeValue("Original_StringValue", value);
                    OrgStringTableDoc.Root.Add(e);
                    OrgStringTableDoc.Save(StringTableDocFileName);
                }
            }
            catch (Exception)
            {
            }
        }
        


        /// <summary>
        /// Loads the culture on first use, then answers from ControlsData by lowercased ID. It
        /// returns null for an unknown ID, which GetControlData treats as the cue to use the base
        /// table. No element here lacks StringValue, because LoadData adds an empty one.
        /// </summary>
        public static string GetTitle(CultureInfo cultureInfo, string controlID)
        {
            controlID = controlID.ToLower();

            XDocument doc = null;
            UILocaleCustomizationDocs.TryGetValue(cultureInfo, out doc);

            // LoadData repeats this cache check itself; checking here only avoids the call.
            if (doc == null)
            {                    
                doc = LoadData(cultureInfo);                    
            }

            if (!ControlsData[cultureInfo].ContainsKey(controlID))
            {
                 return null;
            }

            return ControlsData[cultureInfo][controlID].Attribute("StringValue").Value;

        }

        /// <summary>
        /// Loaded lazily on first use. If the file is missing or invalid the table starts empty, and
        /// the first entry added writes the file.
        /// </summary>
        private Dictionary<string, string> OrgStringTable
        {
            get
            {
                // Each entry in the file needs a StringID attribute; an entry without one makes
                // this getter throw, and the public callers catch that.
                if (_OrgStringTable == null)
                {
                    _OrgStringTable = new Dictionary<string, string>();

                    // A fixed subfolder of local application data, created if missing so that
                    // later saves have a folder to write to.
                    var sysFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    sysFolder += @"\arionsoftware\commerce";
                    if (!Directory.Exists(sysFolder)) Directory.CreateDirectory(sysFolder);

                    string url = sysFolder + "\\" + @"CommerceStringTable.xml";
                    StringTableDocFileName = url;
                    try
                    {
                        OrgStringTableDoc = XDocument.Load(url);
                    }
                    catch (Exception)
                    {
                        // Bad XML is replaced in memory as well, so the next save overwrites the
                        // unreadable file with the new contents.
                        OrgStringTableDoc = XDocument.Parse("<Main></Main>");
                    }

                    var duplicates = new List<XElement>();

                    // IDs are compared in lower case, so "Save" and "save" collide; the first
                    // occurrence wins and later ones are queued for removal.
                    foreach (var e in OrgStringTableDoc.Root.Elements("StringTableEntry"))
                    {
                        if (_OrgStringTable.ContainsKey(e.Attribute("StringID").Value.ToLower()))                        
                        {
                            duplicates.Add(e); //Duplicated
                            continue;
                        }
                       
                        _OrgStringTable[e.Attribute("StringID").Value.ToLower()] = e.Attribute("StringValue").Value;
                    }

                    // Removal waits until after the loop because removing elements while
                    // Elements() is being enumerated would disrupt the iteration; the cleaned file
                    // is saved once.
                    if (duplicates.Count > 0)
                    {
                        foreach (var e in duplicates)
                        {
                            e.Remove();
                        }
                        OrgStringTableDoc.Save(url);
                    }
                }
                return _OrgStringTable;
            }
        }

        /// <summary>
        /// Three-letter ISO language name of the current thread culture, for example "eng" for any
        /// English culture.
        /// </summary>
        public string CurrentLanguage
        {
            get { return CultureInfo.CurrentCulture.ThreeLetterISOLanguageName; }
        }
        /// <summary>
        /// Cached language list; once it is non-null it is never refreshed.
        /// </summary>
        private static XDocument LanguagesDoc;
        public List<CultureInfo> Cultures
        {
            get
            {
                // The remote list is tried first and, if it loads, is saved to a per-application
                // folder; if the download fails, that saved copy is loaded instead. When neither
                // is available the document stays null, so every read tries the download again and
                // returns an empty list.
                if (LanguagesDoc == null)
                {


                    try
                    {
                        LanguagesDoc = XDocument.Load(@"http://translations.example/language-stringtables/Commerce/languages.xml");
                    }
                    catch (Exception e)
                    {
                    }
                    var sysFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    sysFolder = sysFolder + @"\arionsoftware\" + ApplicationName;
                    if (!Directory.Exists(sysFolder))
                        Directory.CreateDirectory(sysFolder);

                    string url = sysFolder + @"\" + "languages.xml";

                    if (LanguagesDoc != null)
                    {
                        LanguagesDoc.Save(url);
                    }
                    else if(File.Exists(url))
                    {
                        LanguagesDoc = XDocument.Load(url);
                    }
                }

                if (LanguagesDoc != null)
                {
                    // Each child element's text is read as a three-letter ISO language code; codes
                    // that match no culture are dropped, so the result can be shorter than the
                    // list.
                    var ISONames = LanguagesDoc.Root.Elements().Select(languageElement => languageElement.Value).ToList();

                    var languages = new List<CultureInfo>();
                    var neutralCultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);

                    foreach (var languageISOName in ISONames)
                    {
                        // Only neutral cultures are searched, so a code maps to its language-only
                        // culture, and if several neutral cultures share a code the first one
                        // returned is used.
                        var culture = neutralCultures.Where(cult => cult.ThreeLetterISOLanguageName == languageISOName).FirstOrDefault();
                        if (culture != null) languages.Add(culture);
                    }

                    return languages;
                }
                else
                {
                    return new List<CultureInfo>();
                }

            }
        }

        /// <summary>
        /// Acts only when the first sales department has no currency yet. It finds the region by
        /// three-letter ISO code. It takes the currency decimal digits from the first culture whose
        /// region has the same GeoId, or 2 if none does, and adds a money unit named after that
        /// region's currency. Cultures that cannot form a RegionInfo, such as neutral ones, throw
        /// inside the loop and are skipped.
        /// </summary>
        public void SetRegionCurrencyAsDefault(string threeIsoLetter)
        {
            // Element 0 is taken, so an empty sales department collection throws here.
            var SalesDepartment = CollectionExtender.ToList<ORDERSERVERLib.SalesDepartment>((new ORDERSERVERLib.SalesDepartmentFactory() as IPersistentSet).GetPsetItemCol())[0];
            if (CollectionExtender.ToList<IUnit>(SalesDepartment.GetCurrency()).Count == 0)
            {
                // If no region matches, defaultRegion is null and the later
                // CurrencyEnglishName read throws; inside the loop the same null is swallowed by
                // the catch.
                var defaultRegion = Countries.Where(region => (region.ThreeLetterISORegionName == threeIsoLetter)).FirstOrDefault();
                int decPoints = 2;
                var CulturesList = CultureInfo.GetCultures(CultureTypes.AllCultures);
                foreach (var Culture in CulturesList)
                {
                    try
                    {
                        if (new RegionInfo(Culture.Name).GeoId == defaultRegion.GeoId)
                        {
                            decPoints = Culture.NumberFormat.CurrencyDecimalDigits;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }

                var maUnit = new UNITMEASURELib.Unit() as IUnit;
                maUnit.DefaultUnitType = UNIT_TYPE.UT_MONEY;
                maUnit.ReferTo = 2;
                maUnit.Name = defaultRegion.CurrencyEnglishName;
                maUnit.DecPoints = decPoints;
                maUnit.DefaultUnitType = UNIT_TYPE.UT_DEFAULT;
                ((ISharePersistObj)maUnit).Update();
                // The unit is persisted through Update before it is attached to the department.
                SalesDepartment.AddCurrency(maUnit);
            }
        }
        /// <summary>
        /// Same steps as SetRegionCurrencyAsDefault, but the region is matched by GeoId; an unknown
        /// GeoId leaves defaultRegion null, so reading its currency name throws.
        /// </summary>
        public void SetCountryCurrencyAsDefault(int countryCode)
        {
            var SalesDepartment = CollectionExtender.ToList<ORDERSERVERLib.SalesDepartment>((new SalesDepartmentFactory() as IPersistentSet).GetPsetItemCol())[0];
            if (CollectionExtender.ToList<IUnit>(SalesDepartment.GetCurrency()).Count == 0)
            {
                var defaultRegion = Countries.Where(region => (region.GeoId == countryCode)).FirstOrDefault();
                int decPoints = 2;
                var CulturesList = CultureInfo.GetCultures(CultureTypes.AllCultures);
                foreach (var Culture in CulturesList)
                {
                    try
                    {
                        if (new RegionInfo(Culture.Name).GeoId == defaultRegion.GeoId)
                        {
                            decPoints = Culture.NumberFormat.CurrencyDecimalDigits;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }

                var maUnit = new UNITMEASURELib.Unit() as IUnit;
                maUnit.DefaultUnitType = UNIT_TYPE.UT_MONEY;
                maUnit.ReferTo = 2;
                maUnit.Name = defaultRegion.CurrencyEnglishName;
                maUnit.DecPoints = decPoints;
                maUnit.DefaultUnitType = UNIT_TYPE.UT_DEFAULT;
                ((ISharePersistObj)maUnit).Update();
                SalesDepartment.AddCurrency(maUnit);
            }
        }
        /// <summary>
        /// Exclusive upper bound for the index arguments of GetRegionName, GetGeoId and
        /// GetThreeLetterISORegionName.
        /// </summary>
        public int RegionsCount
        {
            get { return Countries.Count; }
        }

        /// <summary>
        /// Exposes the gated Translate value, which is false whenever the registry flag is off.
        /// </summary>
        public bool TranslateOn
        {
            get { return Translate; }
        }

        #endregion

        /// <summary>
        /// Set only after a pass that completes, so a failure leaves it false and the next call
        /// tries again.
        /// </summary>
        private static bool CurrencyInitialized;
        /// <summary>
        /// If the first sales department has no currency, it is given a money unit built from the
        /// current region's currency name and the current culture's currency digits; all exceptions
        /// are swallowed.
        /// </summary>
        private void InitCurrency()
        {
            try
            {
                if (CurrencyInitialized) return;
                var SalesDepartment = CollectionExtender.ToList<ORDERSERVERLib.SalesDepartment>((new ORDERSERVERLib.SalesDepartmentFactory() as IPersistentSet).GetPsetItemCol())[0];
                if (CollectionExtender.ToList<IUnit>(SalesDepartment.GetCurrency()).Count == 0)
                {
                    var maUnit = new UNITMEASURELib.Unit() as IUnit;
                    maUnit.DefaultUnitType = UNIT_TYPE.UT_MONEY;
                    maUnit.ReferTo = 2;
                    maUnit.Name = RegionInfo.CurrentRegion.CurrencyEnglishName;
                    maUnit.DecPoints = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalDigits;
                    ((ISharePersistObj)maUnit).Update();
                    SalesDepartment.AddCurrency(maUnit);
                }

                CurrencyInitialized = true;

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Gets a culture's translation document: the local copy if it exists, along with a fresh
        /// server copy for merging; otherwise a download saved locally, or an empty root if that
        /// fails. It then strips leading dots from values, indexes every element by lowercased
        /// StringID, merges server defaults, caches the document, and saves it if entries were
        /// added. Each culture key is loaded once per process.
        /// </summary>
        private static XDocument LoadData(CultureInfo cultureInfo)
        {
            XDocument doc = null;
            UILocaleCustomizationDocs.TryGetValue(cultureInfo, out doc);

            if (doc == null)
            {
                // Filled here so that Cultures can later build its cache folder from it.
                if (ApplicationName == null) ApplicationName = CommerceSuite.AppRegistry.ApplicationName;

                XDocument updatedDoc = null;                               
                
                var commerceFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                commerceFolder += @"\arionsoftware\commerce";
                if (!Directory.Exists(commerceFolder)) Directory.CreateDirectory(commerceFolder);
                // The file name uses the three-letter language code, so cultures that share a
                // language share one file; en-US and en-GB both use the "eng" file.
                string localFileName = commerceFolder + "\\" + string.Format("CommerceStringTable.{0}.xml", cultureInfo.ThreeLetterISOLanguageName);

                if (!File.Exists(localFileName))
                {
                    //get this file to local directory of ApplicationData.
                    try
                    {                        
                        var ProductName = "Commerce";
                        
                            string url = string.Format(@"https://translations.example/language-stringtables/{0}/CommerceStringTable.{1}.xml", ProductName, cultureInfo.ThreeLetterISOLanguageName);

                            doc = XDocument.Load(url);
                            doc.Save(localFileName);
                        

                        
                    }
                    catch (Exception e)
                    {
                        // A failed download leaves an empty local file, so later runs take the
                        // else branch and only merge server updates into it.
                        doc = XDocument.Parse("<Main></Main>");
                        doc.Save(localFileName);
                    }
                }
                else
                {
                    // A corrupt local file throws here without being caught, so GetTitle throws;
                    // GetControlData turns that into "".
                    doc = XDocument.Load(localFileName);
                    {
                        try
                        {
                            var ProductName = "Commerce";

                            string url = string.Format(@"https://translations.example/language-stringtables/{0}/CommerceStringTable.{1}.xml", ProductName, cultureInfo.ThreeLetterISOLanguageName);

                            // The server copy is used only for merging below; if the download
                            // fails, the merge is simply skipped.
                            updatedDoc = XDocument.Load(url);
                        }
                        catch (Exception e ){ }


                    }
                }


                //If the translation has dots at the begining remove it.
                foreach (var item in doc.Root.Elements())
                {
                    if (item.Attribute("StringValue") != null)
                    {
                        var stringValue = item.Attribute("StringValue").Value;
                        var startsWithADot = false;
                        // Every leading dot is removed: "..Save" becomes "Save", and "..." becomes
                        // empty.
                        while (stringValue.Length > 0 && stringValue[0] == '.')
                        {
                            stringValue = stringValue.Substring(1);
                            startsWithADot = true;
                        }
                        if (startsWithADot)
                        {
                            item.SetAttributeValue("StringValue", stringValue);
                        }
                    }
                }

                // Replaces any earlier index for this culture. An element without StringID throws
                // here; when an ID appears twice, the later element takes the index slot, though
                // both stay in the document.
                ControlsData[cultureInfo] = new Dictionary<string, XElement>();
                foreach (XElement e in doc.Root.Elements())
                {
                    if (e.Attribute("StringValue") == null)
                    {
                        // Ensures GetTitle can read StringValue without a null check.
                        e.SetAttributeValue("StringValue", "");
                    }

                    ControlsData[cultureInfo][e.Attribute("StringID").Value.ToLower()] = e;

                }

                //for org updates
                bool changed = false;
                if (updatedDoc != null)
                {

                    // Server values replace local ones only when both sides are marked
                    // ZaldavexDefault "True"; SetTitle marks edited entries "False", so translator
                    // edits survive updates. Entries missing locally are added.
                    foreach (XElement e in updatedDoc.Root.Elements())
                    {
                        string stringId = e.Attribute("StringID").Value.ToLower();
                        if (e.Attribute("ZaldavexDefault") != null)
                        {
                            if (e.Attribute("ZaldavexDefault").Value == true.ToString())
                            {
                                if (ControlsData[cultureInfo].ContainsKey(stringId))
                                {
                                    var existing = ControlsData[cultureInfo][stringId];
                                    if (existing.Attribute("ZaldavexDefault") != null)
                                    {
                                        if (existing.Attribute("ZaldavexDefault").Value == true.ToString()
                                         && e.Attribute("StringValue") != null)
                                        {
                                            // A replaced value does not set changed, so it reaches
                                            // disk only with a later save of this document, such
                                            // as SetTitle's.
                                            existing.SetAttributeValue("StringValue", e.Attribute("StringValue").Value);
                                        }
                                    }
                                }
                                else
                                {
                                    // Parsed from text to get a detached copy that is not tied to
                                    // updatedDoc.
                                    var eNew = XElement.Parse(e.ToString());
                                    doc.Root.Add(eNew);
                                    ControlsData[cultureInfo][stringId] = eNew;
                                    changed = true;
                                }
                            }
                        }
                    }


                }
                // Cached whether or not anything changed, which marks the culture as loaded.
                UILocaleCustomizationDocs[cultureInfo] = doc;

                // Saved back to the commerce folder, where the file above was read.
                if (changed)
                {
                    var sysFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    sysFolder = sysFolder + @"\arionsoftware\commerce";
                    if (!Directory.Exists(sysFolder)) Directory.CreateDirectory(sysFolder);
                    string url = sysFolder + "\\" + string.Format("CommerceStringTable.{0}.xml", cultureInfo.ThreeLetterISOLanguageName);
                    doc.Save(url);
                }
            }


            return doc;
        }

        /// <summary>
        /// Updates the entry for the lowercased ID, or creates one; a new element is added to both
        /// the document and the index, so GetTitle sees it at once. The whole culture file is saved
        /// on every call.
        /// </summary>
        public static void SetTitle(CultureInfo cultureInfo, string controlID, string title)
        {
            controlID = controlID.ToLower();
            XDocument doc = null;

            UILocaleCustomizationDocs.TryGetValue(cultureInfo, out doc);
            if (doc == null)
            {
                doc = LoadData(cultureInfo);
            }


            XElement XMLData = null;
            if (!ControlsData[cultureInfo].TryGetValue(controlID, out XMLData))
            {
                XMLData = XElement.Parse("<StringTableEntry/>");
                XMLData.SetAttributeValue("StringID", controlID);
                doc.Root.Add(XMLData);
                ControlsData[cultureInfo][controlID] = XMLData;
            }

            XMLData.SetAttributeValue("StringValue", title);
            XMLData.SetAttributeValue("ZaldavexDefault", false.ToString());
            var sysFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            sysFolder += @"\arionsoftware\commerce";
            if (!Directory.Exists(sysFolder)) Directory.CreateDirectory(sysFolder);

            string url = sysFolder + "\\" + string.Format("CommerceStringTable.{0}.xml", cultureInfo.ThreeLetterISOLanguageName);
            doc.Save(url); 
        }

        /// <summary>
        /// Changes only the calling thread's formatting culture, not its UI culture; an LCID that
        /// does not exist throws.
        /// </summary>
        public void SetProcessLanguage(int lcid)
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo(lcid);
        }

        /// <summary>
        /// Positional lookup into Countries; an index outside the range throws.
        /// </summary>
        public string GetRegionName(int index)
        {
            return Countries[index].EnglishName;
        }

        /// <summary>
        /// The match is case-sensitive against the upper-case ISO code, so "DE" gives "Germany"
        /// while "de" gives "".
        /// </summary>
        public string GetRegionNameFromTwoLetter(string twoLetterISO)
        {
            var regionName = Countries.Where(region => (region.TwoLetterISORegionName == twoLetterISO)).
                    Select(region => region.EnglishName).FirstOrDefault();
                    if (regionName!=null)  return regionName;
                    return "";
        }

        public int GetSystemRegionGeoId()
        {
            return RegionInfo.CurrentRegion.GeoId;
        }
        public string GetSystemRegionThreeIsoLetter()
        {
            return RegionInfo.CurrentRegion.ThreeLetterISORegionName;
        }
        /// <summary>
        /// The fixed table is checked first and uses codes where Greece is "EL" rather than ISO
        /// "GR". Any other name falls back to an exact, case-sensitive English-name match in
        /// Countries and returns its two-letter code. For example, "The Netherlands" comes from the
        /// table and "Netherlands" from Countries, and both give "NL".
        /// </summary>
        public string GetCountryID(string countryName)
        {
            var countries = new Dictionary<string, string>();
            countries.Add("Austria", "AT");
            countries.Add("Belgium", "BE");
            countries.Add("Bulgaria", "BG");
            countries.Add("Cyprus", "CY");
            countries.Add("Czech Republic", "CZ");
            countries.Add("Germany", "DE");
            countries.Add("Denmark", "DK");
            countries.Add("Estonia", "EE");
            countries.Add("Greece", "EL");
            countries.Add("Spain", "ES");
            countries.Add("Finland", "FI");
            countries.Add("France", "FR");
            countries.Add("United Kingdom", "GB");
            countries.Add("Hungary", "HU");
            countries.Add("Ireland", "IE");
            countries.Add("Italy", "IT");
            countries.Add("Lithuania", "LT");
            countries.Add("Luxembourg", "LU");
            countries.Add("Malta", "MT");
            countries.Add("The Netherlands", "NL");
            countries.Add("Poland", "PL");
            countries.Add("Portugal", "PT"); 
            countries.Add("Romania", "RO"); 
            countries.Add("Sweden", "SE");
            countries.Add("Slovenia", "SI"); 
            countries.Add("Slovakia", "SK");

            if (countries.ContainsKey(countryName))
                return countries[countryName]; //return iso code from dictionary

            else
            {
                foreach (var country in Countries)
                    if (country.EnglishName == countryName)
                        return country.TwoLetterISORegionName;
            }

            return ""; //then last but not least, unknown return an empty string.
        }
        public int GetGeoId(int index)
        {
            return Countries[index].GeoId;
        }
        /// <summary>
        /// Linear scan by exact English name through the positional getters; returns "" when no
        /// region matches.
        /// </summary>
        public string GetThreeLetterISORegionNameFromCountry(string countryName)
        { 
            for(int i = 0; i != RegionsCount; i++)
            {
                string countryNameIn = this.GetRegionName(i);
                if(countryName == countryNameIn)
                {
                    return this.GetThreeLetterISORegionName(i);
                }
            }

            return "";
        }
        public string GetThreeLetterISORegionName(int index)
        {
            return Countries[index].ThreeLetterISORegionName;
        }

        #endregion
    }
}
