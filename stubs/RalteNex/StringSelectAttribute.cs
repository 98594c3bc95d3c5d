// Stand-in for the maker's RalteNex utilities: base of editor attributes that offer a drop-down of strings.
using System;
using System.Collections.Generic;

namespace RalteNex {
  // Derives from System.Attribute: src only applies subclasses to fields and overrides FillItems,
  // so UnityEngine.PropertyAttribute is not needed here.
  [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
  public abstract class StringSelectAttribute : Attribute {
    /// <summary>Adds the choices the editor offers.</summary>
    public abstract void FillItems(List<string> items);
  }
}
