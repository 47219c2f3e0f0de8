/*
 * Base for data-contract types that keeps unknown serialized members in ExtensionData. After
 * deserialization it lets subclasses handle those members and then convert older data.
 */
using SyneRia.Extensions;
using System;
using System.Runtime.Serialization;

namespace BrareTraService.MSystem {
  [Serializable]
  [DataContract]
  public class SerializableCompatibleObject : IExtensibleDataObject {

    #region IExtensibleDataObject implement

    public ExtensionDataObject ExtensionData { get; set; }

    public bool HasExtentionData {
      get {
        // Null extension data counts as having none.
        return ExtensionData == null
          ? false
          : ExtensionData.HasExtensionData();
      }
    }

    #endregion

    protected virtual void HandlingExtensionData() {}

    protected virtual void ConvertOldProject() {}

    #region On Deserialized

    /// <summary>
    /// Extension handling runs only when extension data is present, and it runs before
    /// ConvertOldProject, which runs after every deserialization.
    /// </summary>
    [OnDeserialized]
    void OnDeserialized(StreamingContext context) {
      if (this.HasExtentionData) {
        this.HandlingExtensionData();
      }

      this.ConvertOldProject();
    }

    #endregion On Deserialized
  }
}
