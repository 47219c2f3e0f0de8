/*
 * Defines a data-contract-serializable ARGB color value with value equality over its four bytes,
 * plus two fixed colors for error display.
 */
using System;
using System.Runtime.Serialization;

namespace BrareTraService.Component {
  public static class CustomColorDefinition {

    /// <summary>
    /// Each read builds a new value, with arguments in the constructor's A, R, G, B order.
    /// </summary>
    public static CustomColor ErrorFontColor => new CustomColor(0xff, 0xff, 0, 0);

    public static CustomColor ErrorFillColor => new CustomColor(0xff, 0xff, 0x7c, 0x80);

  }

  /// <summary>
  /// An empty namespace keeps serialized element names unqualified. Order fixes the element
  /// sequence as A, R, G, B.
  /// </summary>
  [DataContract(Namespace = "")]
  public struct CustomColor {

    public CustomColor(byte a, byte r, byte g, byte b)
      : this() {
      this.A = a;
      this.R = r;
      this.G = g;
      this.B = b;
    }

    [DataMember(Order = 1)]
    public byte A { get; set; }

    [DataMember(Order =2)]
    public byte R { get; set; }

    [DataMember(Order = 3)]
    public byte G { get; set; }

    [DataMember(Order = 4)]
    public byte B { get; set; }

    public static bool operator ==(CustomColor color1, CustomColor color2) {
      return color1.Equals(color2);
    }

    public static bool operator !=(CustomColor color1, CustomColor color2) {
      return !color1.Equals(color2);
    }

    /// <summary>
    /// Returns false for null and for any object that is not a CustomColor.
    /// </summary>
    public override bool Equals(object obj) {
      if (!(obj is CustomColor)) {
        return false;
      }

      return this.Equals((CustomColor)obj);
    }

    public bool Equals(CustomColor other) {
      return this.A == other.A && this.R == other.R && this.G == other.G && this.B == other.B;
    }

    /// <summary>
    /// XOR is order-independent, so colors with swapped channel values, such as R=1,G=2 versus
    /// R=2,G=1, share a hash. Equals still tells them apart.
    /// </summary>
    public override int GetHashCode() {
      return this.A.GetHashCode() ^ this.R.GetHashCode() ^ this.G.GetHashCode() ^ this.B.GetHashCode();
    }
  }

}
