/*
 * A WPF user control for picking a logo image, previewing it with a chosen stretch and horizontal
 * alignment, and saving the rendered preview as an image file. The control is its own DataContext,
 * and it raises PropertyChanged for the two selected options so that bound controls refresh. The
 * browse button sets OrgLogoFileName, which loads the picture into the preview. SaveLogo then
 * renders ImageGrid through GetImage and SaveAsBmp, reopens the file with System.Drawing and
 * writes it back without its top pixel row and left pixel column.
 */
namespace WinFormUserIterface
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public partial class PrintLogoCtrl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        private System.Windows.Media.Stretch _SelectedStrechOption;
        private string _OrgLogoFileName;
        /// <summary>
        /// Fixed choice lists, exposed read-only for binding. _SelectedStrechOption starts at the
        /// enum default, Stretch.None, and alignment starts at Center.
        /// </summary>
        private List<System.Windows.Media.Stretch> _StrechOptions = new List<System.Windows.Media.Stretch>() { System.Windows.Media.Stretch.None, System.Windows.Media.Stretch.Fill, System.Windows.Media.Stretch.Uniform, System.Windows.Media.Stretch.UniformToFill };
        private List<System.Windows.HorizontalAlignment> _HAlignmentOptions = new List<System.Windows.HorizontalAlignment>() { System.Windows.HorizontalAlignment.Center, System.Windows.HorizontalAlignment.Left, System.Windows.HorizontalAlignment.Right, System.Windows.HorizontalAlignment.Stretch };

        private System.Windows.HorizontalAlignment _SelectedHAlignmentOption = System.Windows.HorizontalAlignment.Center;

        public PrintLogoCtrl()
        {
            this.InitializeComponent();
            // Pointing DataContext at the control itself lets bindings resolve against the
            // properties declared below.
            this.DataContext = this;
        }

        public static RenderTargetBitmap GetImage(Grid view)
        {
            var size = new System.Windows.Size(view.ActualWidth, view.ActualHeight);
            if (size.IsEmpty)
                return null;

            // Renders at 96 DPI into premultiplied BGRA. The Int32 casts truncate fractional
            // sizes, so a grid 120.7 wide gives a bitmap 120 pixels wide.
            var result = new RenderTargetBitmap((Int32)view.RenderSize.Width, (Int32)view.RenderSize.Height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            result.Render(view);

            return result;
        }

        /// <summary>
        /// Writes a single-frame BMP into the stream. The caller creates and closes the stream.
        /// </summary>
        public static void SaveAsBmp(RenderTargetBitmap src, Stream outputStream)
        {
            var encoder = new System.Windows.Media.Imaging.BmpBitmapEncoder();
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(src));
            encoder.Save(outputStream);
        }

        public List<System.Windows.HorizontalAlignment> HAlignmentOptions
        {
            get { return this._HAlignmentOptions; }
        }

        public string StretchLabel
        {
            get { return "Stretch.."; }
        }
        public string AlignmentLabel
        {
            get { return "Alignment.."; }
        }

        public string PathLabel
        {
            get { return "Path.."; }
        }

        public System.Windows.HorizontalAlignment SelectedHAlignmentOption
        {
            get { return this._SelectedHAlignmentOption; }
            set
            {
                this._SelectedHAlignmentOption = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedHAlignmentOption"));
            }
        }

        public List<System.Windows.Media.Stretch> StrechOptions
        {
            get { return this._StrechOptions; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public System.Windows.Media.Stretch SelectedStrechOption
        {
            get { return this._SelectedStrechOption; }
            set
            {
                this._SelectedStrechOption = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedStrechOption"));
            }
        }

        public string OrgLogoFileName
        {
            get { return this._OrgLogoFileName; }
            // The field is updated before loading. If FileInfo or Uri rejects the path, or the
            // image fails to load, the error is swallowed and the previous preview and file name
            // text stay on screen.
            set
            {
                this._OrgLogoFileName = value;
                try
                {
                    var file = new FileInfo(_OrgLogoFileName);
                    this.logoImage.Source = new BitmapImage(new System.Uri(_OrgLogoFileName));
                    ImageFileText.Text = file.Name;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Overwrites logoPath in two passes: first the rendered grid as BMP, then a cropped copy
        /// made with System.Drawing.
        /// </summary>
        public void SaveLogo(string logoPath)
        {
            try
            {
                // Errors from deleting a missing or locked file are ignored. File.Create below
                // overwrites the file anyway.
                File.Delete(logoPath);
            }
            catch (Exception)
            {
            }

            FileStream stream = File.Create(logoPath);
            SaveAsBmp(GetImage(this.ImageGrid), stream);
            stream.Close();

            // Example: a 200x100 render gives rect (1,1,199,99), which copies source pixels x
            // 1..199 and y 1..99 into a new 199x99 bitmap.
            var bmp = System.Drawing.Image.FromFile(logoPath) as System.Drawing.Bitmap;
            var rect = new System.Drawing.Rectangle(1, 1, bmp.Width - 1, bmp.Height - 1);
            var newBmp = new System.Drawing.Bitmap(rect.Width, rect.Height);

            using (var gr = System.Drawing.Graphics.FromImage(newBmp))
            {
                gr.DrawImage(bmp, new System.Drawing.Rectangle(0, 0, rect.Width, rect.Height), rect, System.Drawing.GraphicsUnit.Pixel);
            }

            // Image.FromFile keeps the file locked, so the source must be disposed before saving
            // over the same path. A failed save is ignored and leaves the uncropped BMP in place.
            bmp.Dispose();
            try
            {
                newBmp.Save(logoPath);
            }
            catch (Exception)
            {
            }
            newBmp.Dispose();
        }

        private void BrowseFileBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "";
            var infos = ImageCodecInfo.GetImageEncoders();
            string sep = String.Empty;
            // Builds one filter entry per installed GDI+ encoder, each in the form "Name
            // (patterns)|patterns", joined by "|", and then appends an All Files entry.
            foreach (var c in infos)
            {
                // Drops the first eight characters of the codec name and renames "Codec" to
                // "Files", so "Built-in PNG Codec" becomes "PNG Files".
                var codecName = c.CodecName.Substring(8).Replace("Codec", "Files").Trim();
                dialog.Filter = String.Format("{0}{1}{2} ({3})|{3}", dialog.Filter, sep, codecName, c.FilenameExtension);
                sep = "|";
            }

            dialog.Filter = String.Format("{0}{1}{2} ({3})|{3}", dialog.Filter, sep, "All Files", "*.*");
            dialog.DefaultExt = ".png";
            // ShowDialog returns a nullable bool. Only true (OK) applies the chosen path; cancel
            // or null leaves the control unchanged.
            switch (dialog.ShowDialog())
            {
                case true:
                    this.OrgLogoFileName = dialog.FileName;
                    break;
                default:
                    break;
            }
        }
    }
}
