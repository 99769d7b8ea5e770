/*
 * Holds a three-state flag per named module, each starting Undefined, plus a shared name-to-field
 * map built once by the static constructor so flags can be read or set by field name through
 * reflection.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

namespace SolvoMex {
    public enum ModuleStatus
    {
        Undefined = -1,
        Disable = 0,
        Enable = 1,
    }

    [Serializable]
    public class ModulesStatus
    {
        public ModuleStatus KanColle = ModuleStatus.Undefined;
        public ModuleStatus DmmAigis = ModuleStatus.Undefined;
        public ModuleStatus ToukenRanbu = ModuleStatus.Undefined;
        public ModuleStatus FlowerKnightGirls = ModuleStatus.Undefined;
        public ModuleStatus GranblueFantasy = ModuleStatus.Undefined;
        public ModuleStatus ShiroproRe = ModuleStatus.Undefined;

        public static Dictionary<string, FieldInfo> FieldMap = null;

        static ModulesStatus()
        {
            FieldMap = new Dictionary<string, FieldInfo>();
            Type type = typeof(ModulesStatus);
            // GetFields() with no binding flags returns every public field, static ones too, so
            // FieldMap itself is also a key.
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo item in fields)
                FieldMap[item.Name] = item;
        }

        public ModulesStatus Clone()
        {
            return MemberwiseClone() as ModulesStatus;
        }
    }
}
