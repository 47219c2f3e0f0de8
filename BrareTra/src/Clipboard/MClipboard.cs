using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Threading;
using SyneRia.Core;
using SyneRia.Extensions;

namespace BrareTra.Clipboard
{
	/// <summary>
	/// 本プログラム間のみ有効なデータをクリップボードに保存するためのクラスです。
	/// </summary>
	/// <example>
	/// using BrareTra.Clipboard;
	/// 
	/// <code title="シナリオ" lang="C#">
	/// // 保存したクリップボードから復元して陽性率欄に貼り付けます。
	/// if (MClipboard.ContainsData(格納キー))
	/// {
	///     var data = MClipboard.GetData&lt;陽性率GetParameter&gt;(格納キー);
	///     data.IfValue(c => PositiveRateParam = c);
	///     data.IfNone(() => PositiveRateParam = new 陽性率GetParameter());
	/// }
	/// </code>
	/// </example>
	public sealed class MClipboard
	{
		private MClipboard()
		{
		}

		/// <summary>
		/// クリップボードにコピーします。
		/// </summary>
		/// <param name="key">このアプリケーション間で使用するキーです。</param>
		/// <param name="data">コピーするデータです。このオブジェクトはシリアライズ可能である必要があります。</param>
		public static void SetData<T>(string key, T data)
		{
			// Data goes in as an XML string, so T must be XML-serializable and the reading side
			// must ask for the same T.
			var s = data.SerializeToXML();
			System.Windows.Clipboard.SetData(GetClipboardID(key), s);
		}

		/// <summary>
		/// クリップボードから文字列を取得します。
		/// </summary>
		/// <param name="key">一意に識別するキーです。</param>
		public static string GetStringData(string key)
		{
			return GetDataSafe(key) as string;
		}

		/// <summary>
		/// クリップボードからコピーしたデータを取得します。
		/// </summary>
		/// <param name="key">一意に識別するキーです。</param>
		public static Option<T> GetData<T>(string key)
		{
			// If the format is absent, GetDataSafe can return a non-string object, so s becomes
			// null here.
			var s = GetDataSafe(key) as string;

			try
			{
				return new Option<T>(s.DeserializeFromXML<T>());
			}
			catch (SerializationException)
			{
				return Option<T>.None;
			}
		}

		/// <summary>
		/// Tries up to 10 times, 10 ms apart, on this single COM error code; any other COMException
		/// is thrown. If every try fails, the placeholder object is returned, which as-string casts
		/// turn into null.
		/// </summary>
		private static object GetDataSafe(string key)
		{
			var item = new object();
			for (int i = 0; i < 10; ++i)
			{
				try
				{
					item = System.Windows.Clipboard.GetData(GetClipboardID(key));
					break;
				}
				catch (COMException e)
				{
					if (e.ErrorCode == unchecked((int)0x800401D0))
					{
						// 指定したデータは取得できません。
						Thread.Sleep(10);
						continue;
					}
					else
					{
						throw;
					}
				}
			}

			return item;
		}

		/// <summary>
		/// クリップボードが格納データを保持しているか調べます。
		/// </summary>
		/// <param name="key">格納キーです。</param>
		public static bool ContainsData(string key)
		{
			return System.Windows.Clipboard.ContainsData(GetClipboardID(key));
		}

		/// <summary>
		/// クリップボードに格納データを識別するためのキーを取得します。
		/// </summary>
		/// <param name="key">利用開発者が一意に判別するためのキーです。</param>
		/// <returns>クリップボードに格納データを識別するためのキーです。</returns>
		private static string GetClipboardID(string key)
		{
			// 製品ごとに異なるIDを設定できるようにも良いが、
			// 同一のGUIDでも、キーが違えば基本的には影響ないはず
			var clipboardCompareId = "3849B552-5743-49DB-AD15-95C2111AB961";
			// The fixed prefix keeps these formats apart from other clipboard formats; different
			// keys get different IDs.
			return clipboardCompareId + key;
		}
	}
}
