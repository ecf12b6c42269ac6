/*
 * Turns any enum value into display text, using the text of its Description attribute when the
 * member has one and the value's own name otherwise.
 */
using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace RENBERIO.Poved
{
    /// <summary>
    /// Расширения для перечислений.
    /// </summary>
    internal static class EnumExtention
    {      
        /// <summary>
        /// Получить примечание для элемента перечисления.
        /// </summary>
        public static string GetDescription(this Enum GenericEnum)
        {
            // GetMember searches by the name from ToString, so a combined flags value or an
            // undefined number finds no member and skips straight to the name fallback.
            MemberInfo[] memberInfo = GenericEnum.GetType().GetMember(GenericEnum.ToString());
            if (memberInfo.Length > 0)
            {
                object[] attributes = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Any())
                {
                    return ((DescriptionAttribute)attributes.ElementAt(0)).Description;
                }
            }
            return GenericEnum.ToString();
        }
    }
}
