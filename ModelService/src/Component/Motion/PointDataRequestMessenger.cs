/*
 * Requests point data over the MVVM Light default Messenger and routes the reply back to the
 * requester. Each PointDataRequestMessenger creates a GUID token and registers for ImportedResult
 * messages under that token. Its Request overloads send a PointDataRequestMessage that carries the
 * token, the requested unit types, the user setting and an optional section time. A responder that
 * sends its ImportedResult with the same token reaches only this messenger, which passes it to the
 * callback given to the constructor.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using SyneRia.Core;
using ModelService.Component.Motion.Import;

namespace ModelService.Component.Motion
{

    public class PointDataRequestMessage
    {
        /// <summary>
        /// The unit types are copied into this list, so later changes to the caller's array are not
        /// seen; a null array makes AddRange throw.
        /// </summary>
        private List<LoadUnitType> _unitTypes = new List<LoadUnitType>();

        public PointDataRequestMessage(Guid token, LoadUnitType[] unitTypes, IImportUserSetting userSetting)
        {
            ReceiverToken = token;
            _unitTypes.AddRange(unitTypes);
            UserSetting = userSetting;
            // The shorter constructor leaves SectionTime empty, which lets a receiver tell "no
            // section time" apart from any actual value.
            SectionTime = Option<StandardValue>.None;
        }
        public PointDataRequestMessage(Guid token, LoadUnitType[] unitTypes, IImportUserSetting userSetting, StandardValue sectionTime)
        {
            ReceiverToken = token;
            _unitTypes.AddRange(unitTypes);
            UserSetting = userSetting;
            SectionTime = new Option<StandardValue>(sectionTime);
        }

        public Guid ReceiverToken { get; }

        public Option<StandardValue> SectionTime { get; }

        /// <summary> 要求されたPointData単位種別 </summary>
        public IEnumerable<LoadUnitType> UnitTypes => _unitTypes;

        /// <summary>
        /// インポートに必要なユーザ入力の情報を定義したデータ
        /// </summary>
        public IImportUserSetting UserSetting { get; }
    }

    public class PointDataRequestMessenger
    {
        /// <summary>
        /// 登録先に送信する
        /// </summary>
        /// <param name="unitTypes">要求単位種別</param>
        /// <param name="userSetting">ユーザ設定</param>
        public void Request(LoadUnitType[] unitTypes, IImportUserSetting userSetting)
        {
            Messenger.Default.Send(new PointDataRequestMessage(_token, unitTypes, userSetting));
        }

        /// <summary>
        /// 登録先に送信する
        /// </summary>
        /// <param name="unitTypes">要求単位種別</param>
        /// <param name="userSetting">ユーザ設定</param>
        /// <param name="sectionTime">配置開始からの任意演算時間</param>
        public void Request(LoadUnitType[] unitTypes, IImportUserSetting userSetting, StandardValue sectionTime)
        {
            Messenger.Default.Send(new PointDataRequestMessage(_token, unitTypes, userSetting, sectionTime));
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the token already exists when
        /// Register uses it below.
        /// </summary>
        private Guid _token = Guid.NewGuid();
        private Action<ImportedResult> pointDataImported;
        public PointDataRequestMessenger(Action<ImportedResult> importedAction)
        {
            // Only ImportedResult messages sent with this instance's token are delivered here.
            Messenger.Default.Register<ImportedResult>(this, _token, OnImportedPointData);
            pointDataImported = importedAction;
        }

        private void OnImportedPointData(ImportedResult pointData)
        {
            pointDataImported(pointData);
        }
    }
}
