namespace CommerceSuite
{
    partial class CommerceForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MenuStrip MainMenu;
        private WeifenLuo.WinFormsUI.Docking.DockPanel DockPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox LanguageSel;
        private System.Windows.Forms.Label CallerIDLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin1 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient1 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.DockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.CallerIDLabel = new System.Windows.Forms.Label();
            this.LanguageSel = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainMenu
            // 
            this.MainMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.MainMenu.Location = new System.Drawing.Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(202, 24);
            this.MainMenu.TabIndex = 0;
            this.MainMenu.Text = "menuStrip1";
            // 
            // DockPanel
            // 
            this.DockPanel.ActiveAutoHideContent = null;
            this.DockPanel.BackColor = System.Drawing.SystemColors.Control;
            this.DockPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DockPanel.DockBackColor = System.Drawing.SystemColors.Control;
            this.DockPanel.Location = new System.Drawing.Point(0, 0);
            this.DockPanel.Name = "DockPanel";
            this.DockPanel.Size = new System.Drawing.Size(1008, 729);
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient1).EndColor = System.Drawing.SystemColors.Control;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient1).StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient2).EndColor = System.Drawing.SystemColors.ControlLightLight;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient2).StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient3).EndColor = System.Drawing.SystemColors.ControlLight;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient3).StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient4).EndColor = System.Drawing.SystemColors.ActiveCaption;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient4).LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient4).StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient5).EndColor = System.Drawing.SystemColors.Control;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient5).StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            ((WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient)dockPaneStripToolWindowGradient1).ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            ((WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient)dockPaneStripToolWindowGradient1).DockStripGradient = dockPanelGradient3;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient6).EndColor = System.Drawing.SystemColors.GradientInactiveCaption;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient6).LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient6).StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient7).EndColor = System.Drawing.Color.Transparent;
            ((WeifenLuo.WinFormsUI.Docking.DockPanelGradient)tabGradient7).StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            ((WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient)dockPaneStripToolWindowGradient1).InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.DockPanel.Skin = dockPanelSkin1;
            this.DockPanel.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.CallerIDLabel);
            this.panel1.Controls.Add(this.LanguageSel);
            this.panel1.Controls.Add(this.MainMenu);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1008, 25);
            this.panel1.TabIndex = 9;
            // 
            // CallerIDLabel
            // 
            this.CallerIDLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.CallerIDLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CallerIDLabel.Location = new System.Drawing.Point(718, 3);
            this.CallerIDLabel.Name = "CallerIDLabel";
            this.CallerIDLabel.Size = new System.Drawing.Size(223, 21);
            this.CallerIDLabel.TabIndex = 2;
            this.CallerIDLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.CallerIDLabel.Click += new System.EventHandler(this.CallerIDLabel_Click);
            // 
            // LanguageSel
            // 
            this.LanguageSel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.LanguageSel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LanguageSel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.LanguageSel.FormattingEnabled = true;
            this.LanguageSel.Location = new System.Drawing.Point(949, 3);
            this.LanguageSel.Name = "LanguageSel";
            this.LanguageSel.Size = new System.Drawing.Size(59, 21);
            this.LanguageSel.TabIndex = 1;
            this.LanguageSel.SelectedValueChanged += new System.EventHandler(this.LanguageSel_SelectedValueChanged);
            // 
            // CommerceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Blue;
            this.ClientSize = new System.Drawing.Size(1008, 729);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.DockPanel);
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.MainMenu;
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "CommerceForm";
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
