/*
 * Supports saving and loading project files. ProjectSerializeItem is a serializable header that
 * records the version and culture settings at save time, and SizingModelSerializeItem wraps one
 * sub view model for the sizing data. BaseParameter gives each operation its own work directory
 * and a zip path inside it. ProjectFileManager chains a pre step, a main step and a post step
 * through Either. If the chain does not complete, it calls an optional failure hook, and it turns
 * plain exceptions into AlertException. ProjectFileManagerCommon holds shared names, error numbers
 * and lists of serialized type names, plus helpers that turn selected file and zip exceptions into
 * Wrong values.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using C1.C1Zip.ZLib;

using ModelService;

using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Globalization;
using SyneRia.IO;

namespace Views.Project
{
    /// <summary>
    /// The Order values fix the element order that DataContractSerializer writes. The empty
    /// Namespace keeps the XML element unqualified.
    /// </summary>
    [DataContract(Name = "Project", Namespace = "")]
    public class ProjectSerializeItem
    {

        /// <summary>
        /// Only compatiVer comes from the caller; every other member is copied from Versions and
        /// the culture data when the object is built. DataContractSerializer does not run
        /// constructors when it reads the object back, so loaded values come from the file.
        /// </summary>
        public ProjectSerializeItem(string compatiVer)
        {
            ApplicationVersion = Versions.ReleaseVersion;
            ProjectVersion = Versions.ProjectVersion.ToString();
            OSCulture = CultureData.OSCulture.Name;
            RegionCulture = CultureData.DefaultCulture.Name;
            LanguageCulture = CultureData.DefaultUICulture.Name;
            // Taken from the current thread's UI culture, which can differ from the default UI
            // culture stored in LanguageCulture.
            ApplicationCulture = CultureInfo.CurrentUICulture.Name;

            CompatibleVersion = compatiVer;
            HasSampleFunction = Versions.HasSampleFunction;
            IsOnlyForSpecificCustomer = Versions.IsOnlyForSpecificCustomer;
        }

        [DataMember(Order = 1)] public string ApplicationVersion { get; set; }

        [DataMember(Order = 2)] public string ProjectVersion { get; set; }

        [DataMember(Order = 3)] public string OSCulture { get; set; }

        [DataMember(Order = 4)] public string RegionCulture { get; set; }

        [DataMember(Order = 5)] public string LanguageCulture { get; set; }

        [DataMember(Order = 6)] public string ApplicationCulture { get; set; }

        /// <summary>
        /// The setters are private, so only the constructor or DataContractSerializer assigns these
        /// three members.
        /// </summary>
        [DataMember(Order = 7)] public string CompatibleVersion { get; private set; }

        [DataMember(Order = 8)] public bool HasSampleFunction { get; private set; }

        [DataMember(Order = 9)] public bool IsOnlyForSpecificCustomer { get; private set; }
    }

    /// <summary>
    /// The KnownType list names the concrete types that ViewModel may hold. DataContractSerializer
    /// rejects a runtime type that is not declared here.
    /// </summary>
    [DataContract(Name = "SizingModel", Namespace = "")]
    [KnownType(typeof(Mechanism.ViewModel.MechanismViewModel))]
    [KnownType(typeof(Transmission.ViewModel.TransmissionViewModel))]
    [KnownType(typeof(Motion.ViewModel.MotionPatternViewModel))]
    [KnownType(typeof(MotorSelection.ViewModel.MotorSelectionViewModel))]
    [KnownType(typeof(DriveSelection.ViewModel.DriveSelectionViewModel))]
    [KnownType(typeof(Result.ViewModel.ResultListViewModel))]
    [KnownType(typeof(Result.ViewModel.ResultDetailViewModel))]
    [KnownType(typeof(Result.ViewModel.GroupResultListViewModel))]
    [KnownType(typeof(Result.ViewModel.GroupResultDetailViewModel))]
    public class SizingModelSerializeItem
    {
        /// <summary>
        /// Declared as the base type, so the XML has to record which listed known type it actually
        /// is.
        /// </summary>
        [DataMember(Order = 1)] public Common.SubViewModelBase ViewModel { get; set; }
    }

    public class BaseParameter
    {
        /// <summary>
        /// The work directory name comes from DirectoryHelper.GetRandomDirectoryName under
        /// saveWorkDirectory, so separate operations get separate paths.
        /// </summary>
        public BaseParameter(string saveWorkDirectory, string projectWorkName, string targetFilePath)
        {
            WorkDirectoryPath = DirectoryHelper.GetRandomDirectoryName(saveWorkDirectory);
            // For example, with a random directory D and the name "ProjectWork", ZipFilePath
            // becomes D\ProjectWork.
            ZipFilePath = Path.Combine(WorkDirectoryPath, projectWorkName);
            TargetFilePath = targetFilePath;
        }

        public string WorkDirectoryPath { get; }

        public string ZipFilePath { get; }

        public string TargetFilePath { get; }
    }

    /// <summary>
    /// T carries the paths for one run. TReturn is the main step's result, while the object results
    /// of the pre and post steps are discarded.
    /// </summary>
    public class ProjectFileManager<T, TReturn>
        where T : BaseParameter
    {
        public ProjectFileManager(DelegateProcess<T, object> preProcess,
            DelegateProcess<T, TReturn> process,
            DelegateProcess<T, object> postProcess,
            System.Func<System.Exception, AlertNo> toAlertNo)
        {
            PreProcess = preProcess;
            Process = process;
            PostProcess = postProcess;
            GetAlertNoByException = toAlertNo;
        }

        public DelegateProcess<T, object> PreProcess { get; }

        public DelegateProcess<T, TReturn> Process { get; }

        public DelegateProcess<T, object> PostProcess { get; }

        /// <summary>
        /// Picks the AlertNo used when a plain exception has to be wrapped in AlertException.
        /// </summary>
        public System.Func<System.Exception, AlertNo> GetAlertNoByException { get; }

        /// <summary>
        /// 失敗時処理
        /// </summary>
        public System.Action<T> FailProcess { get; set; }

        /// <summary>
        /// The steps run in query order: PreProcess, Process, PostProcess, then the flag step. The
        /// value from Process is what is returned, and any wrongs are then passed through
        /// ExceptionToAlertException.
        /// </summary>
        public Either<WrongCollection, TReturn> Invoke(T parameter)
        {
            // The flag is set only inside the final step, so it stays false when any earlier step
            // yields wrongs or throws.
            var isSuccess = false;
            try
            {
                return
                    (from _ in PreProcess(parameter)
                     from objReturn in Process(parameter)
                     from __ in PostProcess(parameter)
                     from ___ in Either<WrongCollection>.Right<object>(() =>
                     {
                         isSuccess = true;
                         return ProjectFileManagerCommon.RightEmpty;
                     })
                     // ※Bind（Map）メソッドで戻り値がWrongも TReturn の2パターンだとキャストエラーが発生する。
                     // CSharpFunctionalExtensions.Result の Map、Bind と同様の理由と思われる
                     // すべてRight(void)とし、Right内で代入する
                     select objReturn)
                    // 例外型を MController側で扱えるようにする
                    .BindTrans(wrongs => ExceptionToAlertException(wrongs, GetAlertNoByException));
            }
            finally
            {
                // This runs both for a wrong result and for an exception, which still propagates
                // after the hook. A null FailProcess means there is nothing to do.
                if (!isSuccess)
                {
                    FailProcess?.Invoke(parameter);
                }
            }
        }

        /// <summary>
        /// Plain exceptions become AlertException carrying converter's alert number. Wrongs with no
        /// exception, or that already hold an AlertException, are kept as they are.
        /// </summary>
        private static WrongCollection ExceptionToAlertException(
            WrongCollection wrongs,
            System.Func<System.Exception, AlertNo> converter)
        {
            // When no wrong needs wrapping, the same collection is returned and no new one is
            // built.
            if (wrongs.Any(w => (w.Exception != null)
                                && (!typeof(ModelService.Exceptions.AlertException).IsAssignableFrom(
                                        w.Exception.GetType()
                                    ))))
            {
                return new WrongCollection(wrongs.Select(w =>
                {
                    var exception = w.Exception;
                    if ((exception != null)
                        && (!typeof(ModelService.Exceptions.AlertException).IsAssignableFrom(
                                exception.GetType()
                            )))
                    {
                        // The MessageId of the original wrong is carried over to the replacement.
                        return new Wrong(new ModelService.Exceptions.AlertException(
                                exception, converter(exception)
                            )
                            , w.MessageId
                        );
                    }
                    return w;
                }));
            }
            return wrongs;
        }
    }

    public static class ProjectFileManagerCommon
    {
        /// <summary>
        /// Combined with UserSettingPath to form SaveWorkDirectoryPath.
        /// </summary>
        public const string WorkDirectoryName = "savework";

        public const string ProjectWorkName = "ProjectWork";

        /// <summary>
        /// Stored without the dot; CreateDefualtProjectPath inserts it.
        /// </summary>
        public const string ProjectExt = "mz";

        public const string ProjectFileName = "Project.xml";

        public const string SizingModelFileExt = "xml";

        public enum FileLoadState
        {
            /// <summary>
            /// ロード中
            /// </summary>
            Loading = 0,

            /// <summary>
            /// ロード済
            /// </summary>
            Loaded = 1
        }

        /// <summary>
        /// The values are grouped: 0 to 2 are general, the 100s are load failures and the 200s are
        /// save failures. The ToWrong helpers store them as int codes.
        /// </summary>
        public enum WrongNumber
        {
            None = 0,
            FileAccess = 1,
            WorkDirectory = 2,

            LoadTempFileCreateFail = 100,
            LoadAxisGroupingFail = 101,

            LoadProjectFileNotFound = 110,
            LoadSizingModelFileNotFound = 111,

            LoadProjectFileLoadFail = 112,
            LoadSizingModelFileLoadFail = 113,

            SaveTempFileCreateFail = 200,
            SaveBackupFail = 201,
            SaveCommitTargetExist = 202,
            SaveCommitFail = 203,
        }

        /// <summary>
        /// Built once, when the class is initialized, from the user setting path plus "savework".
        /// </summary>
        public static readonly string SaveWorkDirectoryPath =
            Path.Combine(UserSettingInfo.UserSettingPath, WorkDirectoryName);

        /// <summary>
        /// The type names of the axis sizing view models. These are the known types of
        /// SizingModelSerializeItem without the two group result types.
        /// </summary>
        public static IList<string> SizingModelType { get; } =
            new[]
            {
                typeof(Mechanism.ViewModel.MechanismViewModel).Name,
                typeof(Transmission.ViewModel.TransmissionViewModel).Name,
                typeof(Motion.ViewModel.MotionPatternViewModel).Name,
                typeof(MotorSelection.ViewModel.MotorSelectionViewModel).Name,
                typeof(DriveSelection.ViewModel.DriveSelectionViewModel).Name,
                typeof(Result.ViewModel.ResultListViewModel).Name,
                typeof(Result.ViewModel.ResultDetailViewModel).Name
            };

        /// <summary>
        /// Built lazily on first read of AxisSerializeModel.
        /// </summary>
        private static IList<string> _axisSerializeModel;

        public static IList<string> AxisSerializeModel
        {
            get
            {
                if (_axisSerializeModel == null)
                {
                    // The MAxisSetting type name is combined with SizingModelType through Cons,
                    // and the result is fixed as an array.
                    _axisSerializeModel =
                        typeof(ModelService.Component.Project.MAxisSetting).Name
                            .Cons(SizingModelType)
                            .ToArray();
                }
                return _axisSerializeModel;
            }
        }

        /// <summary>
        /// The two group result view models, kept apart from the axis list.
        /// </summary>
        public static IList<string> GroupSizingModelType { get; } =
            new[]
            {
                typeof(Result.ViewModel.GroupResultListViewModel).Name, typeof(Result.ViewModel.GroupResultDetailViewModel).Name
            };

        private static IList<string> _groupSerializeModel;

        public static IList<string> GroupSerializeModel
        {
            get
            {
                if (_groupSerializeModel == null)
                {
                    // Built the same way as the axis list, but from MAxisGroupSetting and the
                    // group types.
                    _groupSerializeModel =
                        typeof(ModelService.Component.Project.MAxisGroupSetting).Name
                            .Cons(GroupSizingModelType)
                            .ToArray();
                }
                return _groupSerializeModel;
            }
        }

        /// <summary>
        /// For example, mechanismName "Belt" gives ConfigDir\Default_Belt.mz.
        /// </summary>
        public static string CreateDefualtProjectPath(
            string mechanismName)
        {
            return Path.Combine(ApplicationInfo.ConfigDir, $"Default_{mechanismName}.{ProjectExt}");
        }

        /// <summary>
        /// A shared placeholder value for Right results that carry no data.
        /// </summary>
        public static readonly object RightEmpty = new object();

        public static Either<Wrong, object> CreateWorkDirectory(BaseParameter param)
        {
            // A failure is tagged WorkDirectory instead of FileAccess. The Bind replaces whatever
            // CreateDirectory returned with RightEmpty, so callers get a uniform object result.
            var checkFileAccess =
                HandleFileAccessError(
                    () => DirectoryHelper.CreateDirectory(param.WorkDirectoryPath),
                    WrongNumber.WorkDirectory);
            return checkFileAccess.Bind<object>(_ => RightEmpty);
        }

        public static Either<Wrong, object> RemoveWorkDirectory(BaseParameter param)
        {
            // Errors are also tagged WorkDirectory, so a failed cleanup cannot be told apart from
            // a failed creation by number alone.
            return HandleFileAccessError(() => DirectoryHelper.DeleteDirectory(param.WorkDirectoryPath, true),
                WrongNumber.WorkDirectory);
        }

        /// <summary>
        /// Adapts an Action to the Func overload by returning RightEmpty after it runs.
        /// </summary>
        public static Either<Wrong, object> HandleFileAccessError(System.Action mainAction,
            WrongNumber wrongNum = WrongNumber.FileAccess)
        {
            return HandleFileAccessError(() =>
                                         {
                                             mainAction();
                                             return RightEmpty;
                                         }
                , wrongNum);
        }

        /// <summary>
        /// Only exceptions that derive from SystemException or ApplicationException and pass
        /// MustCatchException become a Left wrong with wrongNum. All others leave this method
        /// unchanged.
        /// </summary>
        public static Either<Wrong, TRight> HandleFileAccessError<TRight>(System.Func<TRight> mainAction,
            WrongNumber wrongNum = WrongNumber.FileAccess)
        {
            try
            {
                return Either<Wrong>.Right(mainAction());
            }
            catch (System.SystemException t) when (MustCatchException(t))
            {
                // The wrong keeps the original exception, together with wrongNum as an int.
                return Either<TRight>.Left<Wrong>(new Wrong(t, (int)wrongNum));
            }
            catch (System.ApplicationException t) when (MustCatchException(t))
            {
                return Either<TRight>.Left<Wrong>(new Wrong(t, (int)wrongNum));
            }
        }

        /// <summary>
        /// Lists the argument, format, overflow, disposal, security and file system exceptions
        /// treated as expected I/O failures, plus the zip stream exception.
        /// </summary>
        public static bool MustCatchException(System.Exception ex)
        {
            return ex is System.ArgumentNullException
                   || ex is System.ArgumentException
                   || ex is System.NotSupportedException
                   || ex is System.IO.FileNotFoundException
                   || ex is System.IO.IOException
                   || ex is System.Security.SecurityException
                   || ex is System.IO.DirectoryNotFoundException
                   || ex is System.UnauthorizedAccessException
                   || ex is System.IO.PathTooLongException
                   || ex is System.ObjectDisposedException
                   || ex is System.ArgumentOutOfRangeException
                   || ex is System.FormatException
                   || ex is System.OverflowException
                   // C1Zipの例外
                   || ex is ZStreamException;
        }

        /// <summary>
        /// Builds a wrong that carries no underlying exception, only an AlertException for alert
        /// and wrongNum as its code.
        /// </summary>
        public static Wrong ToWrong(this WrongNumber wrongNum,
            AlertNo alert)
        {
            return new Wrong(new ModelService.Exceptions.AlertException(alert),
                (int)wrongNum);
        }

        public static Wrong ToWrong(this WrongNumber wrongNum,
            AlertNo alert, string alertOption)
        {
            // Same as the overload above, but alertOption is also passed to the AlertException.
            return new Wrong(new ModelService.Exceptions.AlertException(alert, alertOption),
                (int)wrongNum);
        }

        public static Wrong ToWrong(this WrongNumber wrongNum,
            System.Exception ex,
            AlertNo alert)
        {
            // An existing AlertException is kept as it is, so its own alert number is not replaced
            // by alert.
            if (ex is ModelService.Exceptions.AlertException)
            {
                return new Wrong(ex, (int)wrongNum);
            }

            return new Wrong(new ModelService.Exceptions.AlertException(ex, alert),
                (int)wrongNum);
        }

        /// <summary>
        /// Same rules as the overload above, but the result is an AxisWrong carrying axisNo, so the
        /// failure can be linked to a single axis.
        /// </summary>
        public static Wrong ToWrong(this WrongNumber wrongNum,
            System.Exception ex,
            AlertNo alert,
            int axisNo)
        {
            if (ex is ModelService.Exceptions.AlertException)
            {
                return new AxisWrong(ex, (int)wrongNum, axisNo);
            }

            return new AxisWrong(new ModelService.Exceptions.AlertException(ex, alert), (int)wrongNum,
                axisNo);
        }
    }
}
