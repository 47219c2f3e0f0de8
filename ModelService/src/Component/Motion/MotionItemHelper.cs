/*
 * Maps motion item types to their categories and to the sets of sub-types that make them up, with
 * lookups in both directions. Two static dictionaries hold the definitions and the extension
 * methods only read them, so adding a new item type means extending those tables.
 */
using ModelService.Calculation.Motion;
using SyneRia.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.Motion
{
	public static class MotionItemHelper
	{
		/// <summary>
		/// <see cref="MotionItemType"/>毎に含まれる<see cref="MotionItemSubType"/>の組み合わせ定義です。
		/// </summary>
		/// <remarks>
		/// キーとなる<see cref="MotionItemType"/>は含まれるサブタイプの取りうる全ての配列を引数で持つ必要がある。
		/// </remarks>
		private static readonly IDictionary<MotionItemType, MotionItemSubType[]> MotionItemDefinition =
			new Dictionary<MotionItemType, MotionItemSubType[]>()
		{
			{ MotionItemType.AddMass, new MotionItemSubType[] { MotionItemSubType.Additional, MotionItemSubType.Mass } },
			{ MotionItemType.AddThrust, new MotionItemSubType[] { MotionItemSubType.Additional, MotionItemSubType.Thrust } }
		};


		/// <summary>
		/// <see cref="MotionItemType"/>毎に含まれる<see cref="MotionCategoryType"/>の定義です。
		/// </summary>
		private static readonly IDictionary<MotionItemType, MotionCategoryType> MotionCategoryDefinition =
			new Dictionary<MotionItemType, MotionCategoryType>()
		{
			{ MotionItemType.Type, MotionCategoryType.Base },
			{ MotionItemType.InputType, MotionCategoryType.Base },
			{ MotionItemType.Feed, MotionCategoryType.Base },
			{ MotionItemType.Speed, MotionCategoryType.Base },
			{ MotionItemType.FinalVelocity, MotionCategoryType.Base },
			{ MotionItemType.Acceleration, MotionCategoryType.Base },
			{ MotionItemType.Time, MotionCategoryType.Base },
			{ MotionItemType.Dwell, MotionCategoryType.Base },

			{ MotionItemType.AccDecInputType, MotionCategoryType.AccelDecel },
			{ MotionItemType.Accel, MotionCategoryType.AccelDecel },
			{ MotionItemType.Decel, MotionCategoryType.AccelDecel },
			{ MotionItemType.AccelTime, MotionCategoryType.AccelDecel },
			{ MotionItemType.DecelTime, MotionCategoryType.AccelDecel },

			{ MotionItemType.ProcessingChanged, MotionCategoryType.Extension },

			{ MotionItemType.AddMass, MotionCategoryType.Load },
			{ MotionItemType.AddThrust, MotionCategoryType.Load },
		};


		#region 取得メソッド

		/// <summary>
		/// <para>インデックスのリストを取得します。</para>
		/// </summary>
		/// <typeparam name="T">取得対象の列挙体です。</typeparam>
		/// <param name="predicate">該当するT型かどうかを説明する関数です。</param>
		/// <returns>該当する列挙体の配列です。</returns>
		public static IEnumerable<T> GetValues<T>(Func<T, bool> predicate)
		{
			// T must be an enum, otherwise Enum.GetValues throws; the filter runs lazily when the
			// result is enumerated.
			return Enum.GetValues(typeof(T)).Cast<T>().Where(type => predicate(type));
		}

		/// <summary>
		/// <para>モーションアイテムタイプにカテゴリタイプを取得します。</para>
		/// </summary>
		/// <param name="itemType">カテゴリタイプを取得するモーションアイテムタイプです。</param>
		/// <returns>指定したモーションアイテムタイプにカテゴリタイプです。</returns>
		public static MotionCategoryType GetCategoryType(this MotionItemType itemType)
		{
			// The indexer throws KeyNotFoundException for an item type not in the category table.
			return MotionCategoryDefinition[itemType];
		}

		/// <summary>
		/// <para>カテゴリタイプに属するモーションアイテムタイプを取得します。</para>
		/// </summary>
		/// <param name="categoryType">モーションアイテムタイプを取得するカテゴリタイプです。</param>
		/// <returns>カテゴリタイプに属するモーションアイテムタイプの配列です。</returns>
		public static IEnumerable<MotionItemType> GetBelongingItems(this MotionCategoryType categoryType)
		{
			// Reverse lookup by scanning the table; AccelDecel yields AccelDecInputType, Accel,
			// Decel, AccelTime and DecelTime.
			return MotionCategoryDefinition.Where(item => item.Value == categoryType).Select(item => item.Key);
		}

		/// <summary>
		/// <para>モーションアイテムタイプに含まれるサブタイプを取得します。</para>
		/// </summary>
		/// <param name="subTypes">モーションアイテムタイプを取得する寸法のサブタイプです。</param>
		/// <returns>モーションアイテムタイプの型です。</returns>
		public static MotionItemType ToMotionItemType(this IEnumerable<MotionItemSubType> subTypes)
		{
			// Returns the first item type all of whose sub-types are present; extra sub-types do
			// not prevent a match. {Additional, Mass} gives AddMass, while {Additional} alone
			// matches neither and gives None.
			foreach (var keyValue in MotionItemDefinition)
			{
				if (keyValue.Value.All(s => subTypes.Contains(s))) return keyValue.Key;
			}
			return MotionItemType.None;
		}

		#endregion

	}

}
