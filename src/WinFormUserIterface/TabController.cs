/*
 * Docks dialogs as tabs in a shared DockPanel and listens to the keyboard globally for two
 * shortcuts. The first instance call to CreateTabForDlg subscribes KeyDown once, guarded by
 * HookOn. Ctrl+Alt+U toggles access-right setup mode, but only for the administrator account, and
 * Ctrl+Alt+T toggles UI translation. DockPanel and TabControllerHelper are static fields that
 * callers assign; the instance method shows nothing while TabControllerHelper is null.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CRAXDRT;
using UIACTIVEXLib;
using ORDERSERVERLib;
using SECURITYSYSTEMLib;
using CommerceSuite;
using PRESISTENTCOMLib;
using PRINTENGINELib;
using System.Security.Cryptography;
using WeifenLuo.WinFormsUI.Docking;
using System.Management;

namespace WinFormUserIterface
{
    [Guid("87061340-3AA3-439C-8988-E01F47EE195D")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(ITabController))]
    public class TabController : ITabController
    {
        /// <summary>
        /// Set on the first subscription so that later calls do not attach the KeyDown handler
        /// again.
        /// </summary>
        private static bool HookOn = false;
        private static SecuritySystemController SecuritySystemController;
        private static Ownskit.Utils.KeyboardListener KeyboardListener;
        public static DockPanel DockPanel;
        public static ITabController TabControllerHelper;


        /// <summary>
        /// Runs once per app domain, so every instance shares one listener.
        /// </summary>
        static TabController()
        {
            KeyboardListener = new Ownskit.Utils.KeyboardListener();
        }

        /// <summary>
        /// Leaves the mode unchanged when no user is logged on or when the lowercased name is not
        /// "administrator"; "Administrator" passes. The flag is flipped with a bitwise complement,
        /// and any error is swallowed.
        /// </summary>
        private static void ToggleAccessRightSetup()
        {
            try
            {
                if (SecuritySystemController == null)
                {
                    SecuritySystemController = new SecuritySystemController();
                }

                UserAccount userAccount = SecuritySystemController.GetLogonAcount();
                if (userAccount == null)
                {
                    return;
                }
                string userName = userAccount.Name;
                userName = userName.ToLower();
                if (userName != "administrator")
                    return;

                SecuritySystemController.InSetAccessRightMode = ~SecuritySystemController.InSetAccessRightMode;
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Applies the same two toggles as KeyboardListener_KeyDown, chosen by key character code.
        /// </summary>
        private static void HookManager_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == 21)
            {
                ToggleAccessRightSetup();
            }

            if (e.KeyChar == 20)
            {
                UserInterfaceTranslator.Translate = !UserInterfaceTranslator.Translate;
            }
        }
        #region ITabController Members
        public void CreateTabForDlg(object dialog)
        {
            if (!HookOn)
            {
                HookOn = true;
                KeyboardListener.KeyDown += new Ownskit.Utils.RawKeyEventHandler(KeyboardListener_KeyDown);
            }

            if (TabControllerHelper != null)
            {
                // A Form is embedded without a frame in the host's panel; any other object is only
                // kept in Tag.
                DialogHost dialogHost = new DialogHost();

                if (dialog is Form)
                {
                    (dialog as Form).TopLevel = false;
                    (dialog as Form).Visible = true;
                    (dialog as Form).Dock = DockStyle.Fill;
                    dialogHost.DialogHostPanel.Controls.Add((dialog as Form));
                }
                else
                {
                    dialogHost.Tag = dialog;
                }
                dialogHost.Show(DockPanel);
            }
        }

        private void KeyboardListener_KeyDown(object sender, Ownskit.Utils.RawKeyEventArgs args)
        {
            // Both Ctrl and Alt must be down, as tracked by the listener; the letter then picks
            // the toggle.
            if (KeyboardListener.IsDownKey_Alt && KeyboardListener.IsDownKey_Ctrl)
			{
				if (args.Key == System.Windows.Input.Key.U)
				{
					ToggleAccessRightSetup();
				}

				if (args.Key == System.Windows.Input.Key.T)
				{
					UserInterfaceTranslator.Translate = !UserInterfaceTranslator.Translate;
				}
			}
        }

        /// <summary>
        /// Static variant for any Control. It neither checks TabControllerHelper nor installs the
        /// keyboard handler. Forms lose their top-level status and title-bar buttons, the host is
        /// shown before the control is added, and exceptions are swallowed.
        /// </summary>
        public static void CreateTabForDlg(Control control)
        {
            try
            {
				DialogHost dialogHost = new DialogHost();

                if (control is Form)
                {
                    (control as Form).TopLevel = false;
                    control.Visible = true;
                    (control as Form).MinimizeBox = false;
                    (control as Form).MaximizeBox = false;
                    (control as Form).ControlBox = false;
                }
                
                control.Dock = DockStyle.Fill;
                dialogHost.Show(DockPanel);
                
                dialogHost.DialogHostPanel.Controls.Add(control);
            }
            catch(Exception)
            {
            }
        }
        #endregion
    }
}
