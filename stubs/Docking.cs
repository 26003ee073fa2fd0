// Stand-in for the docking library (WeifenLuo.WinFormsUI.Docking, 2.x API with a settable Skin) and its
// WeifenLuo.Colors.AppColors: no registry serves this version. Only the members the suite and
// WinFormUserIterface.DialogHost use. Docking turns a DockContent into a child control of the DockPanel
// (TopLevel = false, no border, DockStyle Left or Fill), so it shows under Mono WinForms too.
// The skin objects only hold the colours they are given.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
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
        Document,
        DockLeft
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
    /// Holds the shown contents as child controls: a left-docked one along its left edge (a quarter of its
    /// width), documents filling the rest, stacked with the last shown on top.
    /// </summary>
    public class DockPanel : Panel
    {
        private const double SidePortion = 0.25;
        private readonly List<DockContent> contents = new List<DockContent>();
        private Color dockBackColor = SystemColors.Control;

        public DockPanelSkin Skin { get; set; } = new DockPanelSkin();

        /// <summary>The colour of the area that no content covers.</summary>
        public Color DockBackColor
        {
            get { return dockBackColor; }
            set { dockBackColor = value; Invalidate(); }
        }

        public DockContent ActiveAutoHideContent { get; set; }

        internal void Attach(DockContent content)
        {
            if (content.Parent != this)
                Controls.Add(content);
            if (!contents.Contains(content))
                contents.Add(content);
            if (content.Dock == DockStyle.Fill)
                content.BringToFront();   // first in z-order: laid out last, over the rest, shown on top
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
            if (content.Dock == DockStyle.Left && ClientSize.Width > 0)
                content.Width = (int)(ClientSize.Width * SidePortion);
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
        private DockPanel dockPanel;

        /// <summary>Shows the content as a document of the panel.</summary>
        public void Show(DockPanel dockPanel)
        {
            Show(dockPanel, DockState.Document);
        }

        public void Show(DockPanel dockPanel, DockState dockState)
        {
            if (this.dockPanel != null && this.dockPanel != dockPanel)
                this.dockPanel.Detach(this);
            this.dockPanel = dockPanel;
            if (TopLevel)
            {
                if (Visible)
                    base.Hide();
                TopLevel = false;
            }
            FormBorderStyle = FormBorderStyle.None;
            Dock = dockState == DockState.DockLeft ? DockStyle.Left : DockStyle.Fill;
            dockPanel.Attach(this);
            base.Show();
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

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            dockPanel?.Detach(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && dockPanel != null)
            {
                DockPanel panel = dockPanel;
                dockPanel = null;
                panel.Detach(this);
            }
            base.Dispose(disposing);
        }
    }
}
