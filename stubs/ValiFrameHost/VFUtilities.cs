// Stand-in for the host application's SDK: SCPI helpers.
using System;
using System.Linq;

namespace TelbeRen.ValiFrame.Base
{
    public static class VFUtilities
    {
        /// <summary>
        /// Matches a SCPI reply to an enum member by its full name or by its short form (its
        /// upper-case letters, e.g. NON for NONe), ignoring case.
        /// </summary>
        public static T ParseScpiStringToEnum<T>(string text) where T : struct
        {
            string reply = text.Trim().Trim('"');
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                string name = value.ToString();
                string shortForm = new string(name.Where(char.IsUpper).ToArray());
                if (string.Equals(reply, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(reply, shortForm, StringComparison.OrdinalIgnoreCase))
                    return value;
            }
            throw new ArgumentException($"'{text}' is no value of {typeof(T).Name}.");
        }
    }
}
