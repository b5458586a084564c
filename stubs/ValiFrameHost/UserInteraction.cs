// Stand-in for the host application's user interaction service: WinForms message boxes and windows.
using System;
using System.Windows.Forms;

namespace TelbeRen.ValiFrame.Base.UserInteraction
{
    public enum OptionsE
    {
        Ok,
        YesNoCancel
    }

    public enum IconE
    {
        Question,
        Warning,
        Error
    }

    public enum DefaultOptionE
    {
        Button1
    }

    public enum ResultE
    {
        Ok,
        Cancel,
        Yes,
        No
    }
}

namespace TelbeRen.ValiFrame.Base.Services
{
    using TelbeRen.ValiFrame.Base.UserInteraction;

    public static class UserInteraction
    {
        /// <summary>
        /// When set, answers every message instead of a message box (message, caption, options, icon).
        /// </summary>
        public static Func<string, string, OptionsE, IconE, ResultE> Answer;

        /// <summary>
        /// When set, receives every connection setup (and its title) instead of a window.
        /// </summary>
        public static Action<VFConnectionSetup, string> ConnectionViewer;

        public static ResultE ShowMessage(string message, string caption, OptionsE options, IconE icon,
            DefaultOptionE defaultOption = DefaultOptionE.Button1)
        {
            if (Answer != null) return Answer(message, caption, options, icon);

            MessageBoxIcon boxIcon = icon == IconE.Error ? MessageBoxIcon.Error
                : icon == IconE.Warning ? MessageBoxIcon.Warning : MessageBoxIcon.Question;
            MessageBoxButtons buttons = options == OptionsE.Ok ? MessageBoxButtons.OK : MessageBoxButtons.YesNoCancel;
            switch (MessageBox.Show(message, caption, buttons, boxIcon, MessageBoxDefaultButton.Button1))
            {
                case DialogResult.Yes: return ResultE.Yes;
                case DialogResult.No: return ResultE.No;
                case DialogResult.OK: return ResultE.Ok;
                default: return ResultE.Cancel;
            }
        }

        public static void ShowConnection(VFConnectionSetup setup, IWin32Window owner, string title, string description, bool modal)
        {
            if (ConnectionViewer != null)
            {
                ConnectionViewer(setup, title);
                return;
            }

            var form = new Form { Text = title, Width = 480, Height = 320 };
            var list = new ListBox { Dock = DockStyle.Fill };
            list.Items.Add(setup.Name);
            foreach (string connection in setup.Connections) list.Items.Add(connection);
            form.Controls.Add(list);
            if (modal) form.ShowDialog(owner);
            else form.Show(owner);
        }
    }
}
