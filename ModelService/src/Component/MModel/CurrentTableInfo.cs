/*
 * Converts ratios through three serialized tables by piecewise-linear interpolation: thrust to Iq,
 * Iq to crossing velocity, and a matrix of Id-versus-velocity curves keyed by current ratio.
 * CalculateIdRateM1 uses FindIndex to pick neighbouring matrix rows, GetVelocityCross for each
 * row's crossing velocity and InterpolateRid within each curve, then blends the two results. The
 * tables are private but marked DataMember, so the serializer still carries them. Every table is
 * read as sorted by ascending X or key.
 */
namespace ModelService.Component.MModel
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using SyneRia.Drawing;

    /// <summary>
    /// 電流演算で必要な値をまとめたクラス
    /// </summary>
    [DataContract( Namespace = "" )]
    public class CurrentTableInfo
    {
        public CurrentTableInfo( PointM[] rthrustRiqTable, PointM[] riqVelocityTable,
                                 KeyValuePair<decimal, PointM[]>[] ridMatrix, decimal imratedM1, decimal fmratedM1, decimal kRI )
        {
            RthrustRiqTable = rthrustRiqTable;
            RiqVelocityTable = riqVelocityTable;
            RidMatrix = ridMatrix;
            IMratedM1 = imratedM1;
            FMratedM1 = fmratedM1;
            KRI = kRI;
        }

        /// <summary>
        /// Riq テーブル (推力-Iq) 
        /// </summary>
        [DataMember( Order = 0 )]
        private PointM[] RthrustRiqTable { get; set; }

        /// <summary>
        /// Riq テーブル (Iq-速度 cross)
        /// </summary>
        [DataMember( Order = 1 )]
        private PointM[] RiqVelocityTable { get; set; }

        /// <summary>
        /// Rid テーブル (Id-速度 cross)格納マトリックス
        /// </summary>
        [DataMember( Order = 2 )]
        private KeyValuePair<decimal, PointM[]>[] RidMatrix { get; set; }

        /// <summary>
        /// カテゴリー１短絡電流 
        /// </summary>
        [DataMember( Order = 3 )]
        public decimal IMratedM1 { get; private set; }

        /// <summary>
        /// カテゴリー１短絡電流時推力
        /// </summary>
        [DataMember( Order = 4 )]
        public decimal FMratedM1 { get; private set; }

        /// <summary>
        /// 推力係数 
        /// </summary>
        [DataMember( Order = 5 )]
        public decimal KRI { get; private set; }

        /// <summary>
        /// 推力比から Iq 比を求める
        /// </summary>
        public decimal GetIqRateM1( decimal thrustRate )
        {
            return Interpolate( RthrustRiqTable, thrustRate );
        }

        /// <summary>
        /// 電流比から速度 cross を求める
        /// </summary>
        public decimal GetVelocityCross( decimal currentRate )
        {
            return Interpolate( RiqVelocityTable, currentRate );
        }

        /// <summary>
        /// 速度と電流比から Id 比を求める
        /// </summary>
        public decimal CalculateIdRateM1( decimal velocity, decimal velocityCross, decimal currentRate )
        {
            // At or below the crossing velocity the Id ratio is zero, and no table is read.
            if ( velocity <= velocityCross )
            {
                return 0;
            }

            // Selects the row whose key is the last one not above currentRate: for keys 0.5, 1.0
            // and 1.5 with rate 1.2 this is index 1, and any rate below 0.5 gives row 0.
            var lowerIndex = FindIndex( RidMatrix, kvp => kvp.Key > currentRate );
            var lower = RidMatrix[lowerIndex];
            var lowerCurrent = lower.Key;
            var lowerCross = GetVelocityCross( lowerCurrent );
            // The last row has no neighbour to blend toward, so it is used alone.
            if ( lowerIndex == RidMatrix.Length - 1 )
            {
                return InterpolateRid( lower.Value, velocity, lowerCross );
            }

            var upper = RidMatrix[lowerIndex + 1];
            var upperCurrent = upper.Key;
            var upperCross = GetVelocityCross( upperCurrent );
            // Here the lower curve is still zero, so the upper curve is scaled by the current
            // fraction and by the velocity's progress from velocityCross to lowerCross. This
            // branch runs only when velocityCross < velocity < lowerCross, so that divisor is
            // positive.
            if ( velocity < lowerCross )
            {
                var crossRid = InterpolateRid( upper.Value, velocity, upperCross );
                return crossRid * ( currentRate - lowerCurrent ) / ( upperCurrent - lowerCurrent ) * ( velocity - velocityCross ) / ( lowerCross - velocityCross );
            }

            // Linear blend on current: keys 1.0 and 1.5, rate 1.2, lowerRid 0.2 and upperRid 0.3
            // give 0.2 + 0.1 × 0.4 = 0.24.
            var lowerRid = InterpolateRid( lower.Value, velocity, lowerCross );
            var upperRid = InterpolateRid( upper.Value, velocity, upperCross );
            return lowerRid + ( upperRid - lowerRid ) * ( currentRate - lowerCurrent ) / ( upperCurrent - lowerCurrent );
        }

        /// <summary>
        /// テーブルを線形補間する（範囲外は端の値）
        /// </summary>
        private static decimal Interpolate( PointM[] points, decimal xValue )
        {
            // After these end checks, xValue lies strictly inside the table; an empty array throws
            // IndexOutOfRangeException here.
            if ( xValue <= points[0].X )
            {
                return points[0].Y;
            }
            if ( xValue >= points[points.Length - 1].X )
            {
                return points[points.Length - 1].Y;
            }

            // Exact matches return directly; otherwise the loop stops at the first X above xValue
            // with index at least 1. For points (0,0), (10,5), (20,20) and xValue 15 it stops at
            // index 2 and gives 5 + 15/10 × 5 = 12.5.
            var index = 0;
            foreach ( var point in points )
            {
                if ( point.X == xValue )
                {
                    return point.Y;
                }
                if ( point.X > xValue )
                {
                    break;
                }
                index++;
            }

            var start = points[index - 1];
            var end = points[index];
            return start.Y + ( end.Y - start.Y ) / ( end.X - start.X ) * ( xValue - start.X );
        }

        /// <summary>
        /// Rid テーブルを速度で補間する
        /// </summary>
        private static decimal InterpolateRid( PointM[] ridTable, decimal velocity, decimal velocityCross )
        {
            if ( velocity < velocityCross )
            {
                return 0;
            }

            var index = FindIndex( ridTable, point => point.X > velocity );
            // Beyond the last X, the curve is held at its final Y.
            if ( index == ridTable.Length - 1 )
            {
                return ridTable[index].Y;
            }

            var lowerVelocity = ridTable[index].X;
            var upperVelocity = ridTable[index + 1].X;
            var upperRid = ridTable[index + 1].Y;
            // A crossing inside the segment makes the curve rise from zero at velocityCross:
            // points (1000, 0) and (2000, 0.4) with crossing 1500 and velocity 1750 give 0.4 × 250
            // / 500 = 0.2.
            if ( lowerVelocity < velocityCross && velocityCross < upperVelocity )
            {
                return upperRid * ( velocity - velocityCross ) / ( upperVelocity - velocityCross );
            }

            var lowerRid = ridTable[index].Y;
            return lowerRid + ( upperRid - lowerRid ) * ( velocity - lowerVelocity ) / ( upperVelocity - lowerVelocity );
        }

        /// <summary>
        /// 条件を満たす最初の要素の直前のインデックスを返す（該当なしは最後のインデックス）
        /// </summary>
        private static int FindIndex<T>( IEnumerable<T> enumerable, Func<T, bool> predicate )
        {
            var index = 0;
            foreach ( var item in enumerable )
            {
                if ( predicate( item ) )
                {
                    // A match on the first item returns 0 rather than -1; an empty sequence falls
                    // through and returns -1.
                    return index == 0 ? index : index - 1;
                }
                index++;
            }
            return index - 1;
        }
    }
}
