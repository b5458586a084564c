// Stand-in for the host application's SDK: named, bindable parameters with access rights.
using System;

namespace TelbeRen.ValiFrame.Base
{
    public enum VFAccessRights
    {
        Editable,
        ReadOnly
    }

    /// <summary>
    /// The access rights of one parameter; bound controls follow a change.
    /// </summary>
    public class VFParameterAccessRights
    {
        public VFAccessRights Value { get; private set; } = VFAccessRights.Editable;

        public event EventHandler Changed;

        public void SetValues(VFAccessRights rights)
        {
            Value = rights;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A named value; ValueChanged is raised on every change.
    /// </summary>
    public class VFParameter<T>
    {
        private T m_Value;

        public VFParameter(string name, T defaultValue)
        {
            Name = name;
            m_Value = defaultValue;
        }

        public string Name { get; }
        public VFParameterAccessRights AccessRights { get; } = new VFParameterAccessRights();

        public event EventHandler ValueChanged;

        public T Value
        {
            get { return m_Value; }
            set
            {
                if (Equals(m_Value, value)) return;
                m_Value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetValueAndDefault(T value)
        {
            Value = value;
        }
    }

    public class VFString : VFParameter<string>
    {
        public VFString(string name, string defaultValue) : base(name, defaultValue) { }
    }

    public class VFBool : VFParameter<bool>
    {
        public VFBool(string name, bool defaultValue) : base(name, defaultValue) { }
    }

    /// <summary>
    /// An enum parameter; a bound combo box lists only the visible values (all of them until set).
    /// </summary>
    public class VFEnum<T> : VFParameter<T> where T : struct
    {
        public VFEnum(string name, T defaultValue) : base(name, defaultValue)
        {
            VisibleEnumValues = (T[])Enum.GetValues(typeof(T));
        }

        public T[] VisibleEnumValues { get; private set; }

        public void SetVisibleEnumValues(T[] values)
        {
            VisibleEnumValues = values;
        }
    }
}
