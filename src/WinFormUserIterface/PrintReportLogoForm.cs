/*
 * Lets the user choose a print logo in a WPF PrintLogoCtrl hosted inside this WinForms dialog, and
 * stores the choice. View and ViewModal load the logo file name, stretch mode and horizontal
 * alignment from the Logo subkey under HKEY_CURRENT_USER, show the form modally, then write the
 * values back. OnLoad reads the same values again, attaches the control and sizes it to logo.bmp
 * in the product's ReportFolder. OnClosed asks the control to save its logo to that same path, and
 * it runs before ShowDialog returns, so the image is saved before the registry write.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using CommerceSuite;
using UIACTIVEXLib;


namespace WinFormUserIterface
{
    public partial class PrintReportLogoForm : Form, IDialog
    {
        /// <summary>
        /// Assigned by InitializeComponent; its Child stays null until OnLoad attaches logoCtrl.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost ElementHost;

        /// <summary>
        /// The one control instance shared by View, ViewModal, OnLoad and OnClosed: values set
        /// before ShowDialog are what the dialog shows, and its state after ShowDialog is what gets
        /// stored.
        /// </summary>
        private PrintLogoCtrl logoCtrl = new PrintLogoCtrl();

        
        #region IDialog Members
        /// <summary>
        /// The getter always returns "Logo" and the setter ignores the value.
        /// </summary>
        public string Caption
        {
            get
            {
                return "Logo";
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// The arguments are not used; the form is always shown modally and 0 is returned. Unlike
        /// ViewModal, the values are written back only when a logo file name is set, so a run with
        /// no file leaves the stored values as they were.
        /// </summary>
        public int View(Object Object, Int32 ParentWindow, Int32 ViewInFrame)
        {
            AppRegistryKey logoKey = AppRegistry.OpenSubKey("HKEY_CURRENT_USER\\SOFTWARE\\ValneLio\\Commerce\\Logo");
            if (logoKey != null)
            {
                // A missing value makes the as-string cast give null, and Enum.Parse then throws;
                // the empty catch skips whatever follows, so a bad StretchOption also leaves
                // HAlignmentOption at the control's current value.
                try
                {
                    logoCtrl.OrgLogoFileName = logoKey.GetValue("OrgLogoFileName") as string;
                    logoCtrl.SelectedStrechOption = (System.Windows.Media.Stretch)Enum.Parse(typeof(System.Windows.Media.Stretch), logoKey.GetValue("StretchOption") as string);
                    logoCtrl.SelectedHAlignmentOption = (System.Windows.HorizontalAlignment)Enum.Parse(typeof(System.Windows.HorizontalAlignment), logoKey.GetValue("HAlignmentOption") as string);
                }
                catch (Exception)
                { }
            }
            // Blocks until the form closes; OnLoad and OnClosed both run inside this call.
            this.ShowDialog();
            // The key is created only after the dialog, so a first run with no stored settings
            // still has a key to write to.
            if (logoKey == null)
                logoKey = AppRegistry.CreateSubKey("HKEY_CURRENT_USER\\SOFTWARE\\ValneLio\\Commerce\\Logo");

            if (!string.IsNullOrEmpty(logoCtrl.OrgLogoFileName))
            {
                logoKey.SetValue("OrgLogoFileName", logoCtrl.OrgLogoFileName);
                // Enum names are stored with ToString so that Enum.Parse can read them back on the
                // next load.
                logoKey.SetValue("StretchOption", logoCtrl.SelectedStrechOption.ToString());
                logoKey.SetValue("HAlignmentOption", logoCtrl.SelectedHAlignmentOption.ToString());
            }

            return 0;
        }

        /// <summary>
        /// Loads and shows exactly as View does, but writes all three values unconditionally, so an
        /// empty file name is stored as well.
        /// </summary>
        public int ViewModal(Object Object)
        {
            AppRegistryKey logoKey = AppRegistry.OpenSubKey("HKEY_CURRENT_USER\\SOFTWARE\\ValneLio\\Commerce\\Logo");
            if (logoKey != null)
            {
                try
                {
                    logoCtrl.OrgLogoFileName = logoKey.GetValue("OrgLogoFileName") as string;
                    logoCtrl.SelectedStrechOption = (System.Windows.Media.Stretch)Enum.Parse(typeof(System.Windows.Media.Stretch), logoKey.GetValue("StretchOption") as string);
                    logoCtrl.SelectedHAlignmentOption = (System.Windows.HorizontalAlignment)Enum.Parse(typeof(System.Windows.HorizontalAlignment), logoKey.GetValue("HAlignmentOption") as string);
                }
                catch (Exception)
                { }
            }
            this.ShowDialog();
            if (logoKey == null)
                logoKey = AppRegistry.CreateSubKey("HKEY_CURRENT_USER\\SOFTWARE\\ValneLio\\Commerce\\Logo");

            logoKey.SetValue("OrgLogoFileName", logoCtrl.OrgLogoFileName);
            logoKey.SetValue("StretchOption", logoCtrl.SelectedStrechOption.ToString());
            logoKey.SetValue("HAlignmentOption", logoCtrl.SelectedHAlignmentOption.ToString());
            return 0;
        }
        #endregion
        public PrintReportLogoForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs inside ShowDialog, after View or ViewModal has preloaded the control. Each enum
        /// string is checked and parsed separately here, so one missing value does not skip the
        /// other.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {            
            // The control is attached first because its ImageGrid and border are sized below.
            this.ElementHost.Child = logoCtrl;
            AppRegistryKey logoKey = AppRegistry.OpenSubKey("HKEY_CURRENT_USER\\SOFTWARE\\ValneLio\\Commerce\\Logo");
            if (logoKey != null)
            {   
                logoCtrl.OrgLogoFileName = logoKey.GetValue("OrgLogoFileName") as string;
                string stretchOption = logoKey.GetValue("StretchOption") as string;
                string hAlignmentOption = logoKey.GetValue("HAlignmentOption") as string;
                if (!string.IsNullOrEmpty(stretchOption))
                {
                    try
                    {
                        logoCtrl.SelectedStrechOption = (System.Windows.Media.Stretch)Enum.Parse(typeof(System.Windows.Media.Stretch), stretchOption);
                    }
                    catch (Exception)
                    { }
                }

                if (!string.IsNullOrEmpty(hAlignmentOption))
                {
                    try
                    {
                        logoCtrl.SelectedHAlignmentOption = (System.Windows.HorizontalAlignment)Enum.Parse(typeof(System.Windows.HorizontalAlignment), hAlignmentOption);
                    }
                    catch (Exception)
                    { }
                }
            }

            // Any failure here, such as no product key, no ReportFolder value or no logo.bmp, is
            // swallowed, and the control keeps its default size.
            try
            {
                AppRegistryKey productKey = AppRegistry.OpenSubKey("Software\\ZaldavexSoftware\\{" + UserInterfaceTranslator.ProductGuid.ToString() + "}");
                if (productKey != null)
                {
                    //Read report folder path from Commerce REGISTRY
                    string reportFolderPath = productKey.GetValue("ReportFolder") as string;
                    // This is a plain string append, so ReportFolder must end with a separator:
                    // "C:\Reports\" gives "C:\Reports\logo.bmp". If the value is missing, null
                    // plus the text gives just "logo.bmp", a path relative to the current
                    // directory.
                    reportFolderPath += "logo.bmp";

                    using (FileStream imageStreamSource = new FileStream(reportFolderPath, FileMode.Open, FileAccess.Read))
                    {
                        BitmapImage src = new BitmapImage();
                        src.BeginInit();
                        src.StreamSource = imageStreamSource;
                        // OnLoad caching copies the pixels during EndInit, which is what allows
                        // the stream to be closed straight after; Freeze makes the bitmap
                        // read-only.
                        src.CacheOption = BitmapCacheOption.OnLoad;
                        src.EndInit();
                        src.Freeze();

                        //Close the image stream so it is possible to overweite.
                        imageStreamSource.Close();

                        // The grid takes the bitmap size in device-independent units, and the
                        // border adds 1 on each side: a 200x80 image gives a 202x82 border.
                        logoCtrl.ImageGrid.Width = src.Width;
                        logoCtrl.ImageGrid.Height = src.Height;
                        logoCtrl.border.Width = src.Width + 1 + 1;
                        logoCtrl.border.Height = src.Height + 1 + 1;
                        logoCtrl.UpdateLayout();
                    }
                }
            }
            catch(Exception)
            { }
            // The base call comes last, so Load handlers see the control already filled in and
            // sized.
            base.OnLoad(e);
        }

        /// <summary>
        /// Saves to the same ReportFolder plus logo.bmp path that OnLoad reads. There is no try
        /// block here, so an exception from the registry or from SaveLogo leaves this method before
        /// the base OnClosed runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            AppRegistryKey productKey = AppRegistry.OpenSubKey("Software\\ZaldavexSoftware\\{" + UserInterfaceTranslator.ProductGuid.ToString() + "}");
            if (productKey != null)
            {
                //Read report folder path from Commerce REGISTRY
                string reportFolderPath = productKey.GetValue("ReportFolder") as string;
                reportFolderPath += "logo.bmp";
                logoCtrl.SaveLogo(reportFolderPath);
            }
            
            base.OnClosed(e);
        }
    }
}
