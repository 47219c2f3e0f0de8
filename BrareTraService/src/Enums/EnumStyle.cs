/*
 * Wraps an enum value with display names, and builds one wrapper for each value of an enum type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareTraService.Enums {

  public class EnumStyle {

    public EnumStyle(Enum @enum) {
      this.Enum = @enum;
      // Both names are currently the value's ToString, for example "Red" for a Red member.
      this.Name = @enum.ToString();
      this.LongName = @enum.ToString();
    }

    #region Property

    /// <summary>Enum</summary>
    public Enum Enum { get; private set; }

    /// <summary>名称　※長さ 標準</summary>
    public string Name { get; private set; }

    /// <summary>名称　※長さ 標準より大きめ推奨</summary>
    public string LongName { get; private set; }

    #endregion

    #region static method 

    public static IEnumerable<EnumStyle> CreateEnumList(Type enumType) {
      var enumValues = Enum.GetValues(enumType);
      // Enum.GetValues throws ArgumentException for a non-enum type. The result is materialized
      // into an array, so wrappers are built once.
      return enumValues.Cast<Enum>().Select(e => new EnumStyle(e)).ToArray();
    }

    #endregion

    /// <summary>
    /// Lets controls that show ToString display Name.
    /// </summary>
    public override string ToString() {
      return this.Name;
    }
  }
}
