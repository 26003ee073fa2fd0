/*
 * Hosts COM property pages as tabs of a WinForms tab control and exposes itself as a COM option
 * sheet and dialog. AddPage only builds a tab with a fill-docked panel and records the page and
 * tab pair in Pages. Only in OnLoad does each page receive this sheet as its OptionSheet and get
 * created inside its panel's handle, so pages must be added before the sheet is shown. OK and
 * Apply both call OnApply on every page, ignoring failures, and close with DialogResult.OK; Cancel
 * closes with DialogResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace WinFormUserIterface
{
    [Guid("46FE6D00-C368-4F0F-8149-506DD9F45FBE")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(UIACTIVEXLib.IOptionSheet))]
    public partial class PropertiesSheet : Form, UIACTIVEXLib.OptionSheet, UIACTIVEXLib.IDialog
    {
        /// <summary>
        /// Keyed by the page object. Adding the same page twice replaces its entry with the newer
        /// tab, while the earlier tab stays in the tab control.
        /// </summary>
        private Dictionary<UIACTIVEXLib.ICOMPropertyPage, TabPage> Pages;       
        public PropertiesSheet()
        {
            Pages = new Dictionary<UIACTIVEXLib.ICOMPropertyPage, TabPage>();
            InitializeComponent();
            // The same grey is used by TabPage_Paint, through BackColor, and for the selected tab
            // in tabControl_DrawItem.
            this.BackColor = System.Drawing.Color.FromArgb(231, 231, 231);
        }

        #region IDialog Members
        /// <summary>
        /// Reads and writes the form's title bar text.
        /// </summary>
        public string Caption
        {
            get
            {
                return this.Text;
            }
            set
            {
                this.Text = value;
            }
        }
        #endregion
        #region Form Overrides

        protected override void OnLoad(EventArgs e)
        {
            foreach (KeyValuePair<UIACTIVEXLib.ICOMPropertyPage, TabPage> pair in Pages)
            {
                 TabPage page = pair.Value;
                 // Controls[0] is the panel that AddPage puts on each tab, the only control added
                 // there.
                 Panel panel = page.Controls[0] as Panel;
                 pair.Key.OptionSheet = this;
                 // Reading Handle forces the panel's window to exist before the page is created;
                 // the handle is narrowed to int for the COM call.
                 pair.Key.Create(panel.Handle.ToInt32(), 0, 0);
            }
            base.OnLoad(e);
        }
        #endregion
        #region Property Sheet Interface

        public void AddPage(UIACTIVEXLib.ICOMPropertyPage TheNewPage)
        {
            // The tab is registered in Pages before the page's caption is read.
            TabPage page = new TabPage();
            Pages[TheNewPage] = page;
            
            page.Text = TheNewPage.Caption;
            page.TabIndex = 0;
            page.UseVisualStyleBackColor = true;
            this.tabControl.Controls.Add(page);

            Panel panel = new Panel();
            panel.Dock = DockStyle.Fill;
            panel.Location = new Point(0, 0);
            page.Controls.Add(panel);
            // Each tab fills its clip area with the form's BackColor rather than the visual-style
            // background.
            page.Paint += new PaintEventHandler(TabPage_Paint);
        }

        void TabPage_Paint(object sender, PaintEventArgs e)
        {
            SolidBrush brush = new SolidBrush(BackColor);    
            e.Graphics.FillRectangle(brush, e.ClipRectangle);
            brush.Dispose();
        }

        public UIACTIVEXLib.ICOMPropertyPage GetCurrentPage()
        {
            return null;
        }

        public void RemovePage(UIACTIVEXLib.ICOMPropertyPage TheNewPage)
        {
        }

        public void SetActivePage(UIACTIVEXLib.ICOMPropertyPage TheNewPage)
        {
        }
        #endregion

        #region IDialog Members
        /// <summary>
        /// Both IDialog entry points ignore their arguments, show the sheet modally and return 0,
        /// whichever button closed it.
        /// </summary>
        public int View(object Object, int ParentWindow, int ViewInFrame)
        {
            this.ShowDialog();
            return 0;
        }

        public int ViewModal(object Object)
        {
            this.ShowDialog();
            return 0;
        }

        #endregion

        /// <summary>
        /// Owner-draws each tab header. The selected tab gets a bold font and black text on the
        /// form grey; the others use the event's font and colours. Text is centred and moved down 3
        /// pixels: bounds at Y=2 with height 20 become Y=5 with height 17.
        /// </summary>
        private void tabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                Font _tabFont;
                Brush _backBrush;
                Brush _foreBrush;
                if (e.Index == this.tabControl.SelectedIndex)
                {
                    _tabFont = new Font(e.Font, FontStyle.Bold);
                    _backBrush = new SolidBrush(Color.FromArgb(231, 231, 231));
                    _foreBrush = Brushes.Black;
                }
                else
                {
                    _tabFont = e.Font;
                    _backBrush = new SolidBrush(e.BackColor);
                    _foreBrush = new SolidBrush(e.ForeColor);
                }

                string _tabName = this.tabControl.TabPages[e.Index].Text;
                StringFormat _stringFlags = new StringFormat();
                _stringFlags.Alignment = StringAlignment.Center;

                e.Graphics.FillRectangle(_backBrush, e.Bounds);
                Rectangle _tabBounds = e.Bounds;
                _tabBounds = new Rectangle(_tabBounds.X, _tabBounds.Y + 3, _tabBounds.Width, _tabBounds.Height - 3);
                e.Graphics.DrawString(_tabName, _tabFont, _foreBrush, _tabBounds, _stringFlags);
                _stringFlags.Dispose();

                // Disposes only the objects created in this call: for the selected tab, the bold
                // font and the back brush, since Brushes.Black is shared; otherwise both brushes,
                // since e.Font belongs to the event.
                if (e.Index == this.tabControl.SelectedIndex)
                {
                    _tabFont.Dispose();
                    _backBrush.Dispose();
                }
                else
                {
                    _backBrush.Dispose();
                    _foreBrush.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any drawing error is shown in a message box rather than leaving the paint
                // handler.
                MessageBox.Show(ex.Message, "Error Occured", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// OnApply runs on each page in dictionary order; an exception from one page is ignored and
        /// the remaining pages are still applied.
        /// </summary>
        private void OKBtn_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<UIACTIVEXLib.ICOMPropertyPage, TabPage> pair in Pages)
            {
                try
                {
                    pair.Key.OnApply();
                }
                catch (Exception)
                {
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();            
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Behaves exactly like OK: applies every page, then closes with DialogResult.OK.
        /// </summary>
        private void ApplyBtn_Click(object sender, EventArgs e)
        {
            foreach (KeyValuePair<UIACTIVEXLib.ICOMPropertyPage, TabPage> pair in Pages)
            {
                try
                {
                    pair.Key.OnApply();  
                }
                catch (Exception)
                {
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
