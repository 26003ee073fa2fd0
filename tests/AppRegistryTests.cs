/*
 * Checks the app registry: which value types survive a Refresh, how keys are found and created,
 * and that AppConfigFolder takes over the all-users data folder.
 */
using System;
using System.IO;
using CommerceSuite;
using Xunit;

namespace Tests
{
    public class AppRegistryTests
    {
        public AppRegistryTests()
        {
            // xUnit creates a new instance for each test, so every test works under its own
            // application name and sees none of the others' keys or folders.
            AppRegistry.ApplicationName = "RegistryTest" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void CreatedKeyKeepsValuesOfEachTypeInTheDocument()
        {
            var key = AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Settings");
            key.SetValue("Text", "abc");
            key.SetValue("Number", 42);
            key.SetValue("Big", 5000000000L);
            key.SetValue("Flag", true);
            key.SetValue("Rate", 1.5);
            AppRegistry.Refresh();
            // The path here, and the value name TEXT below, differ only in case from what was
            // written, so lookups are expected to ignore case.
            var reopened = AppRegistry.OpenSubKey(@"hkey_current_user\software\zaldavexsoftware\commerce\settings");
            Assert.Equal("abc", reopened.GetValue("TEXT"));
            Assert.Equal(42, reopened.GetValue("Number"));
            Assert.Equal(5000000000L, reopened.GetValue("Big"));
            Assert.Equal(true, reopened.GetValue("Flag"));
            Assert.Null(reopened.GetValue("Rate")); // only string, int, long and bool come back
            Assert.Null(reopened.GetValue("Missing"));
        }

        [Fact]
        public void MissingKeyIsNullUntilOpenedForWritingAndSubKeysLeaveValuesOut()
        {
            var product = @"Software\ZaldavexSoftware\{" + Guid.NewGuid() + "}";
            // Opening without write access gives null for a missing key. Opening for writing
            // creates the key together with any missing keys on its path.
            Assert.Null(AppRegistry.OpenSubKey(product));
            AppRegistry.OpenSubKey(product + @"\Modules\Orders", true).SetValue("Name", "orders");
            AppRegistry.OpenSubKey(product, true).SetValue("ReportFolder", "reports");
            AppRegistry.Refresh();
            var key = AppRegistry.OpenSubKey(product);
            Assert.Equal("reports", key.GetValue("ReportFolder"));
            // SubKeys lists only keys, so the ReportFolder value is not counted and Modules is the
            // single child.
            var modules = Assert.Single(key.SubKeys);
            Assert.Equal("orders", Assert.Single(modules.SubKeys).GetValue("Name"));
        }

        [Fact]
        public void ConfigFolderTakesOverTheAllUsersFolderWithItsSubfolders()
        {
            var allUsers = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "arionsoftware", AppRegistry.ApplicationName);
            Directory.CreateDirectory(Path.Combine(allUsers, "reports"));
            File.WriteAllText(Path.Combine(allUsers, "RegisterOnDB.xml"), "<DBCreation/>");
            File.WriteAllText(Path.Combine(allUsers, "reports", "sales.rpt"), "report");

            // Reading the property is what moves the files. Afterwards the reports subfolder sits
            // in the new folder and the old folder is gone.
            var folder = AppRegistry.AppConfigFolder;

            Assert.Equal("report", File.ReadAllText(Path.Combine(folder, "reports", "sales.rpt")));
            Assert.Equal("<DBCreation/>", File.ReadAllText(Path.Combine(folder, "RegisterOnDB.xml")));
            Assert.False(Directory.Exists(allUsers));
        }
    }
}
