// Stand-in for the host application's UI binding: two-way binding of WinForms controls to parameters.
using System;
using System.Windows.Forms;
using TelbeRen.ValiFrame.Base;

namespace TelbeRen.ValiFrame.UserInterface
{
    public static class VFBindingFactory
    {
        public static void Bind<T>(ComboBox comboBox, VFEnum<T> parameter) where T : struct
        {
            comboBox.Items.Clear();
            foreach (T value in parameter.VisibleEnumValues) comboBox.Items.Add(value);
            comboBox.SelectedItem = parameter.Value;
            comboBox.SelectedIndexChanged += (s, e) => { if (comboBox.SelectedItem != null) parameter.Value = (T)comboBox.SelectedItem; };
            parameter.ValueChanged += (s, e) => comboBox.SelectedItem = parameter.Value;
            BindAccessRights(comboBox, parameter.AccessRights);
        }

        public static void Bind(TextBox textBox, VFString parameter)
        {
            textBox.Text = parameter.Value;
            textBox.TextChanged += (s, e) => parameter.Value = textBox.Text;
            parameter.ValueChanged += (s, e) => { if (textBox.Text != parameter.Value) textBox.Text = parameter.Value; };
            BindAccessRights(textBox, parameter.AccessRights);
        }

        public static void Bind(CheckBox checkBox, VFBool parameter)
        {
            checkBox.Checked = parameter.Value;
            checkBox.CheckedChanged += (s, e) => parameter.Value = checkBox.Checked;
            parameter.ValueChanged += (s, e) => checkBox.Checked = parameter.Value;
            BindAccessRights(checkBox, parameter.AccessRights);
        }

        private static void BindAccessRights(Control control, VFParameterAccessRights rights)
        {
            control.Enabled = rights.Value == VFAccessRights.Editable;
            rights.Changed += (s, e) => control.Enabled = rights.Value == VFAccessRights.Editable;
        }
    }
}
