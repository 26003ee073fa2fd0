/*
 * A design-time component that runs when it is sited in a designer. For each plain Label in the
 * designer's container it creates a LabelEx, copying the label's name, text and auto-size setting
 * and giving it a new GUID as ControlID. Each new label is created inside its own designer
 * transaction and committed separately.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System;

namespace WinFormUserIterface
{
    public class WinformTranslationComponent : Component
    {
        private IDesignerHost _DesignerHost;
        public override ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {
                base.Site = value;

                // Only a designer's container is an IDesignerHost, so siting at run time does
                // nothing beyond the base call.
                if (value != null && value.Container is IDesignerHost)
                {
                    _DesignerHost = value.Container as IDesignerHost;
                    foreach (var item in _DesignerHost.Container.Components)
                    {
                        // This is an exact type match, so subclasses of Label, including LabelEx
                        // itself, are passed over.
                        if (item.GetType() == typeof(System.Windows.Forms.Label))
                        {
                            using (DesignerTransaction t = _DesignerHost.CreateTransaction("Creating new Label"))
                            {
                                var labelObj = _DesignerHost.CreateComponent(typeof(LabelEx)) as LabelEx;
                                labelObj.Name = (item as System.Windows.Forms.Label).Name;
                                labelObj.Text = (item as System.Windows.Forms.Label).Text;
                                labelObj.AutoSize = (item as System.Windows.Forms.Label).AutoSize;
                                // A fresh GUID on every call, so each created label gets a
                                // distinct ID.
                                labelObj.ControlID = Guid.NewGuid().ToString();
                                _DesignerHost.Container.Add(labelObj);
                                t.Commit();
                            }
                        }
                    }

                }
            }
        }
    }
}
