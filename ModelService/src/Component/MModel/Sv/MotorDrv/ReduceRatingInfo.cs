/*
 * Holds a set of derating points keyed by temperature, with the point set as its only serialized
 * data-contract member.
 */
using SyneRia.Core;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ModelService.Component.MModel.Sv.MotorDrv;

namespace ModelService.Component.MModel.Sv.MotorDrv
{
    ///<summary>
    /// 减额变比信息 类
    ///</summary>
    [DataContract(Namespace = "")]
    public class ReduceRatingInfo {
        
        /// <summary>
        /// The sequence is stored as given, without any check, so a null or empty argument produces
        /// an info with no usable points.
        /// </summary>
        public ReduceRatingInfo(IEnumerable<StandardValuePoint> reduceRatingPoint) {
            this.ReduceRatingPoint = reduceRatingPoint;
        }
        /// <summary>
        /// 减额变化比率数值 集合
        /// key:温度值
        /// value:变比系数
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<StandardValuePoint> ReduceRatingPoint { get; private set; }
    }  
}
