/*
 * Wraps a sequence of layout XML elements for data-contract serialization and exposes those
 * elements by enumeration.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BrareTraService.Docking {
  using System.Runtime.Serialization;

  [DataContract(Namespace = "")]
  public class DockControlSettingData : IEnumerable<XElement> {
    /// <summary>
    /// The serialized member is a private property, so it is reached only through enumeration.
    /// </summary>
    [DataMember(Order = 0)]
    private IEnumerable<XElement> LayoutList { get; set; }

    public DockControlSettingData() {
      this.LayoutList = new System.Collections.Generic.List<XElement>();
    }

    /// <summary>
    /// Keeps the caller's sequence itself, without copying it.
    /// </summary>
    public DockControlSettingData(IEnumerable<XElement> layoutList) {
      this.LayoutList = layoutList;
    }

    #region Schema定義に必要

    public IEnumerator<XElement> GetEnumerator() {
      return LayoutList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return this.LayoutList.GetEnumerator();
    }

    #endregion 
  }
}
