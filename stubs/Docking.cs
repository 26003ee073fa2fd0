// Stand-in for the docking library (WeifenLuo.WinFormsUI.Docking, 2.x API with a settable Skin) and its
// WeifenLuo.Colors.AppColors: no registry serves this version. Only the members the suite and
// WinFormUserIterface.DialogHost use. Docking turns a DockContent into a child control of the DockPanel
// (TopLevel = false, no border, DockStyle Left/Right/Top/Bottom/Fill), so it shows under Mono WinForms too.
// The skin objects only hold the colours they are given.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace WeifenLuo.Colors
{
    /// <summary>The application's palette; every colour starts as the matching system colour.</summary>
    public static class AppColors
    {
        public static Color ActiveCaption { get; set; } = SystemColors.ActiveCaption;
        public static Color ActiveCaptionText { get; set; } = SystemColors.ActiveCaptionText;
        public static Color Control { get; set; } = SystemColors.Control;
        public static Color ControlDarkDark { get; set; } = SystemColors.ControlDarkDark;
        public static Color ControlLight { get; set; } = SystemColors.ControlLight;
        public static Color ControlLightLight { get; set; } = SystemColors.ControlLightLight;
        public static Color ControlText { get; set; } = SystemColors.ControlText;
        public static Color GradientActiveCaption { get; set; } = SystemColors.GradientActiveCaption;
        public static Color GradientInactiveCaption { get; set; } = SystemColors.GradientInactiveCaption;
    }
}

namespace WeifenLuo.WinFormsUI.Docking
{
    public enum DockState
    {
        Unknown,
        Float,
        DockTopAutoHide,
        DockLeftAutoHide,
        DockBottomAutoHide,
        DockRightAutoHide,
        Document,
        DockTop,
        DockLeft,
        DockBottom,
        DockRight,
        Hidden
    }

    /// <summary>Where a content may be shown.</summary>
    [Flags]
    public enum DockAreas
    {
        Float = 1,
        DockLeft = 2,
        DockRight = 4,
        DockTop = 8,
        DockBottom = 16,
        Document = 32
    }

    public class DockPanelGradient
    {
        public Color StartColor { get; set; } = SystemColors.Control;
        public Color EndColor { get; set; } = SystemColors.Control;
        public LinearGradientMode LinearGradientMode { get; set; } = LinearGradientMode.Horizontal;
    }

    public class TabGradient : DockPanelGradient
    {
        public Color TextColor { get; set; } = SystemColors.ControlText;
    }

    public class AutoHideStripSkin
    {
        public DockPanelGradient DockStripGradient { get; set; } = new DockPanelGradient();
        public TabGradient TabGradient { get; set; } = new TabGradient();
    }

    public class DockPaneStripGradient
    {
        public DockPanelGradient DockStripGradient { get; set; } = new DockPanelGradient();
        public TabGradient ActiveTabGradient { get; set; } = new TabGradient();
        public TabGradient InactiveTabGradient { get; set; } = new TabGradient();
    }

    public class DockPaneStripToolWindowGradient : DockPaneStripGradient
    {
        public TabGradient ActiveCaptionGradient { get; set; } = new TabGradient();
        public TabGradient InactiveCaptionGradient { get; set; } = new TabGradient();
    }

    public class DockPaneStripSkin
    {
        public DockPaneStripGradient DocumentGradient { get; set; } = new DockPaneStripGradient();
        public DockPaneStripToolWindowGradient ToolWindowGradient { get; set; } = new DockPaneStripToolWindowGradient();
    }

    public class DockPanelSkin
    {
        public AutoHideStripSkin AutoHideStripSkin { get; set; } = new AutoHideStripSkin();
        public DockPaneStripSkin DockPaneStripSkin { get; set; } = new DockPaneStripSkin();
    }

    /// <summary>
    /// Holds the shown contents as child controls: side-docked ones along its edges (a quarter of its
    /// width or height each), documents filling the rest, stacked with the last shown on top.
    /// </summary>
    public class DockPanel : Panel
    {
        private const double SidePortion = 0.25;
        private readonly List<DockContent> contents = new List<DockContent>();
        private DockPanelSkin skin = new DockPanelSkin();
        private Color dockBackColor = SystemColors.Control;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DockPanelSkin Skin
        {
            get { return skin; }
            set { skin = value ?? new DockPanelSkin(); Invalidate(); }
        }

        /// <summary>The colour of the area that no content covers.</summary>
        public Color DockBackColor
        {
            get { return dockBackColor; }
            set { dockBackColor = value; Invalidate(); }
        }

        /// <summary>Kept for the designer; auto-hide contents are shown docked here.</summary>
        [Browsable(false)]
        public DockContent ActiveAutoHideContent { get; set; }

        /// <summary>Every content shown in this panel and not closed, in the order shown.</summary>
        [Browsable(false)]
        public IReadOnlyList<DockContent> Contents => contents.ToList();

        /// <summary>The contents shown as documents, in the order shown.</summary>
        [Browsable(false)]
        public IEnumerable<DockContent> Documents => contents.Where(c => c.DockState == DockState.Document).ToList();

        internal void Attach(DockContent content)
        {
            if (content.Parent != this)
                Controls.Add(content);
            if (!contents.Contains(content))
                contents.Add(content);
            if (content.Dock == DockStyle.Fill)
            {
                content.BringToFront();   // first in z-order: laid out last, over the rest, shown on top
            }
            else
            {
                // Side contents are laid out before the documents, so they fill what is left; a new one goes
                // inside those docked earlier (which keep their edges).
                int own = Controls.GetChildIndex(content);
                int innermost = -1;
                foreach (Control control in Controls)
                    if (control != content && control is DockContent && control.Dock != DockStyle.Fill && control.Dock != DockStyle.None)
                    {
                        int index = Controls.GetChildIndex(control);
                        if (innermost < 0 || index < innermost)
                            innermost = index;
                    }
                if (innermost >= 0)
                    Controls.SetChildIndex(content, own < innermost ? innermost - 1 : innermost);
            }
            SizeSide(content);
        }

        internal void Detach(DockContent content)
        {
            contents.Remove(content);
            if (content.Parent == this && !content.IsDisposed)
                Controls.Remove(content);
        }

        private void SizeSide(DockContent content)
        {
            Size size = ClientSize;
            switch (content.Dock)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    if (size.Width > 0)
                        content.Width = (int)(size.Width * SidePortion);
                    break;
                case DockStyle.Top:
                case DockStyle.Bottom:
                    if (size.Height > 0)
                        content.Height = (int)(size.Height * SidePortion);
                    break;
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            foreach (DockContent content in contents)
                SizeSide(content);
            base.OnResize(eventargs);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (Brush brush = new SolidBrush(DockBackColor))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }

    /// <summary>A form that can be shown docked in a DockPanel.</summary>
    public class DockContent : Form
    {
        private DockState dockState = DockState.Unknown;
        private string tabText;

        public DockContent()
        {
        }

        [Browsable(false)]
        public DockPanel DockPanel { get; private set; }

        /// <summary>Setting it shows the content in that state in its DockPanel.</summary>
        [Browsable(false)]
        public DockState DockState
        {
            get { return dockState; }
            set
            {
                if (DockPanel == null)
                    dockState = value;
                else
                    Show(DockPanel, value);
            }
        }

        /// <summary>The caption of its tab; the form's Text unless set.</summary>
        public string TabText
        {
            get { return string.IsNullOrEmpty(tabText) ? Text : tabText; }
            set { tabText = value; }
        }

        /// <summary>When true, closing only hides the content (state Hidden); it stays in the panel.</summary>
        [DefaultValue(false)]
        public bool HideOnClose { get; set; }

        [DefaultValue(DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document)]
        public DockAreas DockAreas { get; set; } =
            DockAreas.Float | DockAreas.DockLeft | DockAreas.DockRight | DockAreas.DockTop | DockAreas.DockBottom | DockAreas.Document;

        /// <summary>Shows the content as a document of the panel.</summary>
        public void Show(DockPanel dockPanel)
        {
            Show(dockPanel, DockState.Document);
        }

        public void Show(DockPanel dockPanel, DockState dockState)
        {
            if (dockPanel == null)
                throw new ArgumentNullException(nameof(dockPanel));
            if (dockState == DockState.Unknown)
                throw new ArgumentException("Invalid dock state.", nameof(dockState));
            DockAreas? area = AreaOf(dockState);
            if (area.HasValue && (DockAreas & area.Value) == 0)
                throw new InvalidOperationException("The content may not be shown in state " + dockState + ".");

            if (DockPanel != null && DockPanel != dockPanel)
                DockPanel.Detach(this);
            DockPanel = dockPanel;
            this.dockState = dockState;

            if (dockState == DockState.Float)
            {
                // A floating content is an ordinary window owned by the panel's form.
                DockPanel.Detach(this);
                Dock = DockStyle.None;
                if (!TopLevel)
                    TopLevel = true;
                FormBorderStyle = FormBorderStyle.SizableToolWindow;
                Form owner = dockPanel.FindForm();
                if (owner != null && owner != this)
                    Owner = owner;
                base.Show();
                return;
            }

            if (TopLevel)
            {
                if (Visible)
                    base.Hide();
                TopLevel = false;
            }
            FormBorderStyle = FormBorderStyle.None;
            Dock = DockStyleOf(dockState);
            dockPanel.Attach(this);
            if (dockState == DockState.Hidden)
                base.Hide();
            else
                base.Show();
        }

        private static DockStyle DockStyleOf(DockState state)
        {
            switch (state)
            {
                case DockState.DockLeft:
                case DockState.DockLeftAutoHide:
                    return DockStyle.Left;
                case DockState.DockRight:
                case DockState.DockRightAutoHide:
                    return DockStyle.Right;
                case DockState.DockTop:
                case DockState.DockTopAutoHide:
                    return DockStyle.Top;
                case DockState.DockBottom:
                case DockState.DockBottomAutoHide:
                    return DockStyle.Bottom;
                default:
                    return DockStyle.Fill;
            }
        }

        private static DockAreas? AreaOf(DockState state)
        {
            switch (state)
            {
                case DockState.Float: return DockAreas.Float;
                case DockState.Document: return DockAreas.Document;
                case DockState.DockLeft:
                case DockState.DockLeftAutoHide: return DockAreas.DockLeft;
                case DockState.DockRight:
                case DockState.DockRightAutoHide: return DockAreas.DockRight;
                case DockState.DockTop:
                case DockState.DockTopAutoHide: return DockAreas.DockTop;
                case DockState.DockBottom:
                case DockState.DockBottomAutoHide: return DockAreas.DockBottom;
                default: return null;
            }
        }

        /// <summary>
        /// A docked content never gets a zero width or height (at least 1 pixel): Mono's WinForms recurses
        /// without end when a child form grows back from zero size.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (!TopLevel)
            {
                width = Math.Max(1, width);
                height = Math.Max(1, height);
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && HideOnClose && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                dockState = DockState.Hidden;
                base.Hide();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            DockPanel?.Detach(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && DockPanel != null)
            {
                DockPanel panel = DockPanel;
                DockPanel = null;
                panel.Detach(this);
            }
            base.Dispose(disposing);
        }
    }
}
