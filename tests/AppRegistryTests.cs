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
            AppRegistry.ApplicationName = "RegistryTest" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void CreatedKeyKeepsValuesOfEachTypeInTheDocument()
        {
            var key = AppRegistry.CreateSubKey(@"HKEY_CURRENT_USER\SOFTWARE\ZaldavexSoftware\Commerce\Settings");
            key.SetValue("Text", "abc");
            key.SetValue("Number", 42);
            AppRegistry.Refresh();
            var reopened = AppRegistry.OpenSubKey(@"hkey_current_user\software\zaldavexsoftware\commerce\settings");
            Assert.Equal("abc", reopened.GetValue("Text"));
            Assert.Equal(42, reopened.GetValue("Number"));
        }
    }
}
