using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalveVia
{
    /// <summary>A tab of the left-hand menu: one popup of the start menu.</summary>
    public class ContentTab
    {
        public string Name { get; set; }
        public Color Color { get; set; }
        public UIACTIVEXLib.IPopUpMenu PopUpMenu { get; set; }

        public ContentTab(string name, Color color, UIACTIVEXLib.IPopUpMenu popUpMenu)
        {
            Name = name;
            Color = color;
            PopUpMenu = popUpMenu;
        }
    }

    /// <summary>The left-hand menu (WPF): tabs for the start menu's popups.</summary>
    public class ContentMenu : UserControl
    {
        public Color ContentColor { get; set; }
        public List<ContentTab> Tabs { get; set; }
    }
}
