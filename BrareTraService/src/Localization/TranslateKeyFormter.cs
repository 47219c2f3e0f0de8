/*
 * Builds and resolves composite translation keys whose parts are joined by backquotes.
 * ConvertArgumentFormat joins a format key with its option strings. TranslateArgumentFormat splits
 * such a key, translates the parts through the supplied translator, and assembles the result
 * either with string.Format or by concatenation. An option starting with '@' is translated as one
 * key, an option starting with a backslash has each '@word' inside it translated, and any other
 * option passes through unchanged.
 */
using BrareTraService.MSystem;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace BrareTraService.Localization {
  /// <summary>TelledorUtil用翻訳キーのフォーマットを提供する</summary>
  /// <remarks>
  /// 翻訳キーはオプション`のキーオプション・・をサポートする。
  /// キーオプションは翻訳キーのオプションである
  /// 
  /// E.G.1
  /// Caption_IllegalParam`{0}：{1}`MSG_InertiaRatioNg`MSG_IsOutside----
  /// 
  /// ilegalParam：{0}
  /// {0}をMSG_InertiaRatioNgに置き換えた場合の文字列はMSG_InertiaRatioNg：MSG_IsOutside----
  /// 
  /// E.G.1
  /// Caption_IllegalParam`\@MSG_InertiaRatioNg({1})
  /// 
  /// ilegalParam：{0}
  /// \：これは特別語法の記号であり、この記号が含まれている翻訳キーを特別語法として翻訳する。
  /// @MSG_InertiaRatioNg({1})：この部分は、翻訳キー\@MSG_InertiaRatioNg({1})の中のキーを@MSG_InertiaRatioNgに翻訳してから、表示する
  /// 
  /// B. Exp1に翻訳された場合の文字列はMSG_InertiaRatioNg：MSG_IsOutside----
  /// </remarks>
  public static class TranslateKeyFormter {
    /// <summary>翻訳オプションとオプション文字列を区別するためスタート</summary>
    private static readonly Regex regexForMultiOption = new Regex(@"@\w+");

    /// <summary>翻訳オプションとオプション文字列を区別するため区切り文字</summary>
    private const char SplitToken = '`';

    /// <summary>翻訳オプションとオプション文字列を区別するためスタート文字</summary>
    private const char TransOptionSign = '@';

    /// <summary>
    /// Shared static state that carries the caller's translator into the regex callback. It is set
    /// only for the duration of one backslash replacement and reset to null in finally.
    /// </summary>
    private static Func<string, string> optionTranslator;

    /// <summary>オプション文字列に翻訳オプションの印を付ける</summary>
    /// <param name="option">翻訳オプション</param>
    /// <returns>翻訳オプション</returns>
    /// <remarks>例 メッセージ用３つの場合 -> Caption_Notify1/@MSG_Complete/@MSG_Abort/@MSG_Error</remarks>
    public static string ToTransOption(this string option) {
      return TransOptionSign + option;
    }

    /// <summary>オプション翻訳</summary>
    /// <param name="option">オプション文字列</param>
    /// <param name="useShortCaption">略称化を使うか</param>
    /// <param name="translator">翻訳method</param>
    /// <returns>翻訳したオプション文字列</returns>
    /// <remarks>
    /// 翻訳model引数が無かったら、オプションに翻訳オプションの印がついてない場合にオプション文字列をそのまま返す
    /// </remarks>
    private static string TranslateOption(string option, bool useShortCaption, Func<string, bool, string> translator) {
      // An option containing no '@' is returned unchanged, even when it starts with a backslash.
      if (option.Contains(TransOptionSign)) {
        if (option.StartsWith(TransOptionSign.ToString(), StringComparison.OrdinalIgnoreCase)) {
          //先頭にトランスオプションの特別記号あり
          var optionStr = option.Substring(1);
          // Example: "@MSG_Complete" becomes translator("MSG_Complete", useShortCaption), or
          // "MSG_Complete" if there is no translator or it returns null.
          return translator?.Invoke(optionStr, useShortCaption) ?? optionStr;
        }
        if (option.StartsWith(@"\", StringComparison.OrdinalIgnoreCase))
        {
          try {
            if (translator != null) {
              // With no translator the field stays null, so matched words just lose their '@'.
              optionTranslator = s => translator(s, useShortCaption);
            }
            // The backslash is dropped. Example: "\@MSG_A({1})" becomes the translation of "MSG_A"
            // followed by "({1})".
            return regexForMultiOption.Replace(option.Substring(1), TranslateOptionInner);
          } finally {
            optionTranslator = null;
          }
        }
      }

      //options加字なし
      return option;
    }

    private static string TranslateOptionInner(Match match) {
      // Strips the leading '@' matched by the pattern.
      var matched = match.Value.Substring(1);
      return optionTranslator?.Invoke(matched) ?? matched;
    }
      
    /// <summary>翻訳for文字列にオプション翻訳for文字列を繋げます</summary>
    /// <param name="format">翻訳for文字列</param>
    /// <param name="options">オプション翻訳for文字列</param>
    /// <returns>合併の翻訳for文字列</returns>
    public static string ConvertArgumentFormat(this string format, params string[] options) {
      // Example: "Caption_X" with options "a" and "b" gives "Caption_X`a`b". With no options the
      // format is returned as is.
      string retval = format;
      foreach (var option in options) {
        retval += SplitToken;
        retval += option;
      }

      return retval;
    }

    /// <summary>合併の翻訳for文字列に分けて、翻訳元がフォーマットの略称で入ります</summary>
    public static string TranslateArgumentFormat(string transKey, bool useShortCaption, Func<string, bool, string> translator) {
      var splits = transKey.Split(SplitToken);

      // A key without a backquote is translated whole at the end of the method.
      if (1 < splits.Count()) {
        string format = string.Empty;
        string[] options = new string[] { };

        // "MSG..."　+ "{0}" + "option1"
        if (splits[0].Contains("{")) {
          // A first part containing '{' is used untranslated as the format. string.Format throws
          // FormatException if it refers to more placeholders than there are options.
          format = splits[0];
          options = splits.Skip(1).Select(k => TranslateOption(k, useShortCaption, translator)).ToArray();

          return string.Format(format, options);
        }
        // "MSG_InertiaRatioNg/WarningStatus" + option1 + option2
        // IsOutsideAssignedRange ----
        if (splits[0] == "@MSG_InertiaRatioNg" || splits[0] == "@MSG_InertiaRatioWarning") {
          // For these two keys the translated format takes one option per pass, each pass filling
          // {0}, so an option can bring its own {0} for the next one. Example: "Ng {0}", then
          // "outside {0}", then "----" gives "Ng outside ----".
          format = TranslateOption(splits[0], useShortCaption, translator);
          options = splits.Skip(1).Select(k => TranslateOption(k, useShortCaption, translator)).ToArray();
          foreach (var option in options) {
            format = string.Format(format, option);
          }
          return format;
        }

        // else
        // "choose a item" + option1 + option2 + .. + option n
        format = TranslateOption(splits[0], useShortCaption, translator);
        if (format.Contains("{")) {
          options = splits.Skip(1).Select(k => TranslateOption(k, useShortCaption, translator)).ToArray();
          return string.Format(format, options);
        }

        var retstr = string.Empty;
        // With no placeholder, every translated part, the first one included, is concatenated with
        // no separator.
        foreach (var s in splits.Select(k => TranslateOption(k, useShortCaption, translator))) {
          retstr += s;
        }
        return retstr;
      }

      return translator?.Invoke(transKey, useShortCaption) ?? transKey;
    }
  }
}
