/*
 * Extracts the text between a pair of enclosing characters when they wrap the whole string, and
 * returns None otherwise.
 */
using SyneRia.Core;
using System.Text.RegularExpressions;

namespace SyneRia.Extensions
{
    public static class RegexExtensions
    {
        /// <summary>
        /// 引数の<paramref name="input"/>文字列から,囲み文字の<paramref name="brackets"/>に囲まれている文字列を取り出す
        /// 取得文字の特定には,Capture機能を使用する
        /// </summary>
        public static Option<string> GetMatchValue(this string input, string brackets)
        {
            // For example, brackets "[]" with input "[abc]" give Some("abc"), while "x[abc]" gives
            // None; the greedy group keeps inner brackets, so "[a][b]" gives "a][b".
            var pattern = $@"^\{brackets[0]}(?<name>.*)\{brackets[1]}$";

            var regex = new Regex(pattern);
            Match mc = regex.Match(input);

            return mc.Success.AsOption(() => mc.Groups["name"].Value);
        }
    }
}
