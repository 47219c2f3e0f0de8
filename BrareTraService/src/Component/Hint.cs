/*
 * Immutable data holders for a hint: a sequence of captioned paragraphs and the tooltip text that
 * goes with it.
 */
using System.Collections.Generic;

namespace BrareTraService.Component {
  // ------------------------------------------------
  /// <summary>ヒント</summary>
  public class Hint {

    /// <summary>
    /// The tooltip defaults to "Hint" when omitted. The content sequence is stored as given.
    /// </summary>
    public Hint(IEnumerable<Paragraph> content, string toolTip = "Hint") {
      this.Content = content;
      this.ToolTip = toolTip;
    }

    /// <summary>ヒントのコンテント</summary>
    public IEnumerable<Paragraph> Content { get; }

    /// <summary>ヒントのツールチップ</summary>
    public string ToolTip { get; }

  }

  /// <summary>段落</summary>
  public class Paragraph {

    public Paragraph(string caption, string description) {
      this.Caption = caption;
      this.Description = description;
    }

    public string Caption { get; }

    public string Description { get; }
  }
}
