/*
 * Base for sizing models: subclasses supply the compatible version and the modification check. It
 * provides lookup of sub view models by type and assigns the messenger to all of them.
 */
using ModelService;
using ModelService.Component;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SyneRia.Extensions;
using SyneRia.CustomAttribute;
using Views.Common;
using System.Runtime.Serialization;

namespace Views.Project
{
	/// <summary>
	/// サイジング実施ビューモデルの抽象クラス
	/// </summary>
	[DataContract]
	public abstract class SizingModelAbs
	{
		/// <summary>互換性バージョンを取得する</summary>
		/// <remarks>値は０オリジン（ＵＩ表現では１オリジン）</remarks>
		public abstract AppVersion CompatibleVersion { get; }

		/// <summary>操作情報が変更されているかを判定する</summary>
		/// <param name="original"></param>
		/// <returns></returns>
        public abstract bool IsModify(SizingModelAbs original);

		/// <summary>サブビューモデルをすべて取得する</summary>
		public IEnumerable<SubViewModelBase> ViewModelList => this.GetChildPropertyValues<SubViewModelBase>();

		/// <summary>指定されたビューモデルを抽出する</summary>
		/// <typeparam name="T">抽出対象ビューモデル型</typeparam>
		/// <param name="modelData">編集対象</param>
		/// <returns></returns>
		protected static T GetViewModel<T>(IEnumerable<SubViewModelBase> modelData) where T : SubViewModelBase, new()
		{
			var type = typeof(T);

			// Matches the exact runtime type, not subclasses. SingleOrDefault throws if two
			// entries share that type.
			var viewModel = modelData.SingleOrDefault(a => a.GetType().Equals(type)) as T;

			if (viewModel == null)
			{
				// A missing view model is replaced by a default-constructed one, so callers never
				// receive null.
				viewModel = new T();
			}

			return viewModel;
		}

		/// <summary>メッセージインスタンスを設定する。</summary>
		/// <param name="msg">インスタンス</param>
		protected void SetMessengerInstance(IMessenger msg)
		{
			// Collects every SubViewModelBase property value so each one gets the same messenger.
			var views = this.GetPropertyValues<SubViewModelBase>();

			foreach (var item in views)
			{
				item.MsgInstance = msg;
			}
		}
	}
}
