using System;
using Autodesk.Revit.DB;

namespace RevitToDWG
{
    /// <summary>
    /// Column types of the semicolon-separated tables (header "Name:int|bool|string|double").
    /// </summary>
    public enum DataTypeEnum { dt_int, dt_bool, dt_str, dt_dbl }

    /// <summary>
    /// Parameter helpers for Revit elements.
    /// </summary>
    public static class LabUtils
    {
        /// <summary>
        /// Adds every built-in parameter that the element has and the set does not hold yet.
        /// </summary>
        public static void AddBuiltinParametersInst(Element el, ref ParameterSet set)
        {
            foreach (BuiltInParameter bip in Enum.GetValues(typeof(BuiltInParameter)))
            {
                Parameter par = el.get_Parameter(bip);
                if (par != null && !set.Contains(par))
                    set.Insert(par);
            }
        }
    }
}
