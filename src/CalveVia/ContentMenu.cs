/*
 * A WPF control that turns the popups of the start menu into tabs. Setting Tabs rebuilds the tab
 * items, each tagged with its ContentTab, and selects the first one. The selection handler builds
 * a tab's command list only the first time the tab is chosen, by walking the popup's component
 * tree into buttons and headers. A button runs its command through TrackMenu, and any error is
 * shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UIACTIVEXLib;
using WinFormUserIterface;

namespace CalveVia
{
    /// <summary>A tab of the left-hand menu: one popup of the start menu.</summary>
    public class ContentTab
    {
        public string Name { get; set; }
        /// <summary>
        /// The colour of the tab header's background.
        /// </summary>
        public Color Color { get; set; }
        public UIACTIVEXLib.IPopUpMenu PopUpMenu { get; set; }

        public ContentTab(string name, Color color, UIACTIVEXLib.IPopUpMenu popUpMenu)
        {
            Name = name;
            Color = color;
            PopUpMenu = popUpMenu;
        }
    }

    /// <summary>
    /// The left-hand menu (WPF): a tab for each popup of the start menu; the chosen tab lists the
    /// commands of its popup (those of its sub-popups under their names), and a click runs one.
    /// </summary>
    public class ContentMenu : UserControl
    {
        private TabControl TabControl = new TabControl();
        private Color _ContentColor;
        private List<ContentTab> _Tabs = new List<ContentTab>();

        public ContentMenu()
        {
            // The tab control fills the whole user control.
            Content = TabControl;
            TabControl.SelectionChanged += TabControl_SelectionChanged;
        }

        public Color ContentColor
        {
            get { return _ContentColor; }
            set
            {
                _ContentColor = value;
                // A tab's list takes ContentColor when it is built, so only lists built after this
                // change use the new colour.
                Background = new SolidColorBrush(value);
            }
        }

        public List<ContentTab> Tabs
        {
            get { return _Tabs; }
            set
            {
                // A null value gives an empty list. Each tab item keeps its ContentTab in Tag for
                // the selection handler.
                _Tabs = value ?? new List<ContentTab>();
                TabControl.Items.Clear();
                foreach (ContentTab tab in _Tabs)
                {
                    TabControl.Items.Add(new TabItem() { Header = tab.Name.Trim(), Background = new SolidColorBrush(tab.Color), Tag = tab });
                }
                if (TabControl.Items.Count > 0)
                {
                    // Clearing the items leaves no selection, so selecting index 0 raises
                    // SelectionChanged and builds the first tab's list at once.
                    TabControl.SelectedIndex = 0;
                }
            }
        }

        /// <summary>The command list of a tab is made when the tab is first chosen.</summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabItem tabItem = TabControl.SelectedItem as TabItem;
            // SelectionChanged is a routed event that can reach this handler from nested controls,
            // so only the tab control's own events count; a tab that already has content keeps it.
            if (e.OriginalSource != TabControl || tabItem == null || tabItem.Content != null)
            {
                return;
            }
            StackPanel commands = new StackPanel();
            // A popup that is not an IComponent gives null, and the tab then gets an empty list.
            AddCommands(commands, (tabItem.Tag as ContentTab).PopUpMenu as COMPOSITEINTRFLib.IComponent);
            tabItem.Content = new ScrollViewer()
            {
                Content = commands,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Background = new SolidColorBrush(ContentColor)
            };
        }

        private void AddCommands(Panel commands, COMPOSITEINTRFLib.IComponent menu)
        {
            if (menu == null)
            {
                return;
            }
            // Items that are neither a MenuCommandView nor an IPopUpMenu are skipped;
            // MenuCommandView is tested first.
            foreach (COMPOSITEINTRFLib.IComponent menuItem in menu.GetCollection().ToList<COMPOSITEINTRFLib.IComponent>())
            {
                if (menuItem is MenuCommandView)
                {
                    Button commandButton = new Button()
                    {
                        Content = menuItem.Name.Trim(),
                        Tag = menuItem,
                        HorizontalContentAlignment = HorizontalAlignment.Left,
                        Background = Brushes.Transparent,
                        BorderThickness = new Thickness(0),
                        Padding = new Thickness(8, 4, 8, 4)
                    };
                    commandButton.Click += CommandButton_Click;
                    commands.Children.Add(commandButton);
                }
                else if (menuItem is IPopUpMenu)
                {
                    commands.Children.Add(new TextBlock() { Text = menuItem.Name.Trim(), FontWeight = FontWeights.Bold, Margin = new Thickness(4, 8, 4, 2) });
                    // Sub-popups are flattened into the same panel, each under a bold header, at
                    // any depth.
                    AddCommands(commands, menuItem);
                }
            }
        }

        /// <summary>Runs the command through the menu click handler, as the main menu does.</summary>
        private void CommandButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag holds the MenuCommandView that AddCommands set on the button.
                new UIACTIVEXLib.TrackMenu().ClickMenuCommand((sender as Button).Tag as MenuCommandView);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
