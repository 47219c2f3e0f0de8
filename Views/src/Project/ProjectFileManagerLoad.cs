/*
 * Loads a saved project file. The file is copied into a work directory, opened as a zip archive
 * and checked in a fixed order: version, private models, unknown models and changed calculation
 * methods. The project is then rebuilt from the archive entries. The pre, main and post steps run
 * through a shared ProjectFileManager, and failures travel as Either Left values (Wrong, wrapped
 * in WrongCollection) rather than as thrown exceptions. Several checks show messages to the user,
 * and the user's choice in those messages can change what is loaded.
 */
using C1.C1Zip;
using GalaSoft.MvvmLight.Messaging;
using ModelService;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.SecretFunction;
using SyneRia.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Views.Common;
using Views.Project.Converter;
using Views.Result.ViewModel;

namespace Views.Project
{
    /// <summary>プロジェクトファイルの読み込みを担当します。</summary>
    public static class ProjectFileManagerLoad
    {
        /// <summary>
        /// Single shared loader that wires the three load phases and maps exceptions to alert
        /// numbers through PrjFileLoadHelper.GetAlertNoByException; Execute only supplies a fresh
        /// parameter per call.
        /// </summary>
        private static readonly ProjectFileManager<LoadParameter, ProjectManager>
            ProjectFileLoader = new ProjectFileManager<LoadParameter, ProjectManager>
                ( (lp) => PreProcess(lp)
                , (lp) => Process(lp)
                , (lp) => PostProcess(lp)
                , PrjFileLoadHelper.GetAlertNoByException);

        private class LoadParameter : BaseParameter
        {
            /// <summary>
            /// Fixes the work directory root and the "ProjectWork" name, so every load uses the
            /// same work location under SaveWorkDirectoryPath.
            /// </summary>
            public LoadParameter(string targetFilePath) : base(ProjectFileManagerCommon.SaveWorkDirectoryPath, "ProjectWork", targetFilePath)
            {
            }
        }

        /// <summary>開始します。</summary>
        public static Either<WrongCollection, ProjectManager> Execute(string targetFilePath)
        {
            // A new LoadParameter per call carries the target path through every phase, including
            // ZipFilePath and TargetFilePath.
            return ProjectFileLoader.Invoke(new LoadParameter(targetFilePath));
        }

        private static Either<WrongCollection, object> PreProcess(LoadParameter paramLoad)
        {
            // The work directory is created first, and the project file is then copied to
            // ZipFilePath inside it, so the archive opened later is a copy and not the user's
            // file; a copy failure is reported as LoadTempFileCreateFail.
            Either<Wrong, object> r = ProjectFileManagerCommon.CreateWorkDirectory(paramLoad)
                .Or(() =>
                ProjectFileManagerCommon.HandleFileAccessError(() => File.Copy(paramLoad.TargetFilePath, paramLoad.ZipFilePath), ProjectFileManagerCommon.WrongNumber.LoadTempFileCreateFail));

            // Phases return WrongCollection, so the single Wrong is wrapped to match the loader's
            // signature.
            return r.BindTrans((w) => new WrongCollection(w));
        }

        private static Either<WrongCollection, ProjectManager> Process(LoadParameter paramLoad)
        {
            // The archive is disposed when this method returns, so every step that reads entries,
            // including the lazy key lists, must finish inside this block.
            using (var zipFile = new C1ZipFile())
            {
                // An open failure becomes a Wrong with FileAccess instead of an exception, so it
                // enters the query below as its first value.
                Either<Wrong, object> handleFileAccess = ProjectFileManagerCommon.HandleFileAccessError(() => zipFile.Open(paramLoad.ZipFilePath), ProjectFileManagerCommon.WrongNumber.FileAccess);

                // Each check receives the open archive, and later steps use earlier results: ps
                // (ProjectSetting), cd (private codes accepted by the user) and ct (series names
                // from VerifyCalculationMethodChanged) are all passed to CreateProject.
                Either<Wrong, ProjectManager> setting = from _1 in handleFileAccess
                                                        from ps in VerifyVersion(zipFile)
                                                        from cd in VerifyPrivateModel(zipFile)
                                                        from _2 in VerifyUnknownModel(zipFile)
                                                        from ct in VerifyCalculationMethodChanged(zipFile)
                                                        from pm in CreateProject(zipFile, ps, paramLoad, cd, ct)
                                                        select pm;

                return setting.BindTrans((w) => new WrongCollection(w));
            }
        }

        private static Either<WrongCollection, object> PostProcess(LoadParameter paramLoad)
        {
            // Removes the work directory that PreProcess created, together with the copied
            // archive.
            Either<Wrong, object> r = ProjectFileManagerCommon.RemoveWorkDirectory(paramLoad);

            return r.BindTrans((w) => new WrongCollection(w));
        }

        private static Either<Wrong, ProjectSetting> VerifyVersion(C1ZipFile zipFile)
        {
            // Project.xml holds the version information; an exception while reading it becomes
            // LoadProjectFileLoadFail.
            Either<Wrong, ProjectSerializeItem> projSerializeItem = LoadFile(() => PrjFileLoadHelper.Desirialize<ProjectSerializeItem>(zipFile.Entries["Project.xml"])
                                                                            , ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail);

            // The checks run through the Either query, so each one gets only values that are
            // Right; c1, the result of IsValid, is passed to CanLoadProjectVersion.
            // ProjectSetting.xml is read only after all five checks have produced values.
            return from pj in projSerializeItem
                   from c1 in ProjectVersion.IsValid(pj.ProjectVersion)
                   from c2 in ProjectVersion.CanLoadProjectVersion(c1, pj.ApplicationVersion)
                   from c3 in ProjectVersion.IsCompatible(pj.CompatibleVersion, pj.ApplicationVersion)
                   from c4 in ProjectVersion.CanLoadSampleFunction(pj.HasSampleFunction, pj.ApplicationVersion)
                   from c5 in ProjectVersion.CanLoadSpecificCustomer(pj.IsOnlyForSpecificCustomer, pj.ApplicationVersion)
                   from ps in LoadFile(() => PrjFileLoadHelper.Desirialize<ProjectSetting>(zipFile.Entries[Path.ChangeExtension("ProjectSetting", "xml")])
                                      , ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail)
                   select ps;
        }

        /// <summary>
        /// Returns the private-model codes the user agreed to load, or an empty sequence when there
        /// are none.
        /// </summary>
        private static Either<Wrong, IEnumerable<Code>> VerifyPrivateModel(C1ZipFile zipFile)
        {
            try
            {
                IEnumerable<MotorizeAxisKeyAbs> keyList = GetMotorizeKeyList(zipFile);

                IEnumerable<Code> privateCodes = MotorizeKeyHelper.GetPrivateLocaleModelCode(keyList);

                // Starts as an empty Right, so a project without private codes passes with nothing
                // added.
                Either<Wrong, IEnumerable<Code>> result = Either<Wrong>.Right<IEnumerable<Code>>(Enumerable.Empty<Code>());

                if (privateCodes.Any())
                {
                    // The callbacks overwrite result, so the return value depends on the user's
                    // answer: the first callback keeps privateCodes, the second returns a Left
                    // with an empty Wrong.
                    PrjFileLoadHelper.ShowMessageForLoading(AlertNo.UnknownSeries, string.Empty, (_) => result = Either<Wrong>.Right<IEnumerable<Code>>(privateCodes), (_) => result = Either<IEnumerable<Code>>.Left<Wrong>(new Wrong()));
                }

                return result;
            }
            catch (Exception ex)
            {
                // An AlertException wrapped as the inner exception keeps its own alert number; any
                // other exception maps to FileLoadUnknownError, the same mapping that CreateWrong
                // uses.
                if (ex.InnerException is ModelService.Exceptions.AlertException)
                {
                    return Either<IEnumerable<Code>>.Left<Wrong>(() => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, ex, ((ModelService.Exceptions.AlertException)ex.InnerException).AlertNo));
                }

                return Either<IEnumerable<Code>>.Left<Wrong>(() => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, ex, AlertNo.FileLoadUnknownError));
            }
        }

        /// <summary>
        /// Only warns the user; when no exception occurs the result is RightEmpty whatever was
        /// found.
        /// </summary>
        private static Either<Wrong, object> VerifyUnknownModel(C1ZipFile zipFile)
        {
            try
            {
                IEnumerable<MotorizeAxisKeyAbs> keyList = GetMotorizeKeyList(zipFile);
                IEnumerable<MotorizeGroupKeyAbs> groupKeyList = GetGroupMotorizeKeyList(zipFile);

                string unknownModelName = GetUnknownModelName(keyList, groupKeyList);
                bool hasUnknownGear = HasUnknownGear(keyList);

                // The unknown-model message is shown only when no key has an unknown partner
                // gearbox; in that case the gearbox message below is shown instead.
                if (!string.IsNullOrEmpty(unknownModelName) && !hasUnknownGear)
                {
                    PrjFileLoadHelper.ShowMessageForLoading(AlertNo.ProjectLoadUnknownProduct, "`" + unknownModelName, (_) => { });
                }

                if (hasUnknownGear)
                {
                    PrjFileLoadHelper.ShowMessageForLoading(AlertNo.UnknownPartnerCompanyReducer, (_) => { });
                }

                return Either<Wrong>.Right<object>(ProjectFileManagerCommon.RightEmpty);
            }
            catch (Exception ex)
            {
                return CreateWrong<object>(ex);
            }
        }

        private static string GetUnknownModelName(IEnumerable<MotorizeAxisKeyAbs> keyList
                                                , IEnumerable<MotorizeGroupKeyAbs> groupKeyList)
        {
            // Axis keys are checked before group keys, so a group name is returned only when the
            // axis condition finds no match.
            if (keyList.Any(key => key.HasUnknownModel && !key.HasUnknownPartnerGearBox))
            {
                // The name is taken from the first axis key with an unknown model, without the
                // gearbox condition used in the Any test.
                return keyList.First(key => key.HasUnknownModel).UnknownModelName;
            }
            else if (groupKeyList.Any(key => key.HasUnknownModel))
            {
                return groupKeyList.First(key => key.HasUnknownModel).UnknownModelName;
            }

            return string.Empty;
        }

        private static bool HasUnknownGear(IEnumerable<MotorizeAxisKeyAbs> keyList)
        {
            return keyList.Any(key => key.HasUnknownPartnerGearBox);
        }

        private static Either<Wrong, IEnumerable<string>> VerifyCalculationMethodChanged(C1ZipFile zipFile)
        {
            try
            {
                // Project.xml is read again here only to get ApplicationVersion for the threshold
                // comparisons below.
                AppVersion version = new AppVersion(PrjFileLoadHelper.Desirialize<ProjectSerializeItem>(zipFile.Entries["Project.xml"]).ApplicationVersion);
                IEnumerable<MotorizeAxisKeyAbs> keyList = GetMotorizeKeyList(zipFile);

                // The three version tests are independent, so an older project can trigger more
                // than one message in sequence.
                if (version < new AppVersion("1.040S"))
                {
                    PrjFileLoadHelper.ShowMessageForLoading(AlertNo.InertiaRatioChangeCalcMethod, string.Empty, (_) => { });
                }

                IEnumerable<string> result = Enumerable.Empty<string>();

                // result stays empty unless this message is shown and its callback runs, which
                // sets the FRXC series name as the only element.
                if (version < new AppVersion("1.035M"))
                {
                    if (keyList.Any((motorizeAxisKey) => motorizeAxisKey.RegenerativeName.Contains(PeripheralHelper.SeriesNameFRXC)))
                    {
                        PrjFileLoadHelper.ShowMessageForLoading(AlertNo.FRXCChangeCalcMethod, string.Empty, (_) => result = new string[] { PeripheralHelper.SeriesNameFRXC });
                    }
                }

                // Applies only when a key pairs the MM-GKR or EM-A motor series with the FR-E700EX
                // drive series.
                if (version < new AppVersion("1.045X"))
                {
                    if (keyList.Any((motorizeAxisKey) => ((motorizeAxisKey.MotorSeriesName == "MM-GKR") ||
                                                          (motorizeAxisKey.MotorSeriesName == "EM-A")) &&
                                                           motorizeAxisKey.DriveSeriesName == "FR-E700EX"))
                    {
                        PrjFileLoadHelper.ShowMessageForLoading(AlertNo.E700EXChangeINVEfficiency, string.Empty, (_) => { });
                    }
                }

                // The returned names reach Parse as cancellationTarget and are passed to every
                // MAxis.
                return Either<Wrong>.Right<IEnumerable<string>>(result);
            }
            catch (Exception ex)
            {
                return CreateWrong<IEnumerable<string>>(ex);
            }
        }

        /// <summary>
        /// Builds the Left lazily from a factory, using the alert number from an inner
        /// AlertException when there is one, and FileLoadUnknownError otherwise.
        /// </summary>
        private static Either<Wrong, T> CreateWrong<T>(Exception ex)
        {
            if (ex.InnerException is ModelService.Exceptions.AlertException)
            {
                return Either<T>.Left<Wrong>(() => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, ex, ((ModelService.Exceptions.AlertException)ex.InnerException).AlertNo));
            }

            return Either<T>.Left<Wrong>(() => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, ex, AlertNo.FileLoadUnknownError));
        }

        private static IEnumerable<MotorizeAxisKeyAbs> GetMotorizeKeyList(C1ZipFile zipFile)
        {
            // Matches entries by file name without directory or extension, so each
            // ResultListViewModel entry in any folder counts. The query is deferred: each
            // enumeration deserializes the entries again, and errors appear inside the caller's
            // try block.
            return zipFile.Entries.Where((entry) => Path.GetFileNameWithoutExtension(entry.FileName) == "ResultListViewModel")
                    .Select((entry) => PrjFileLoadHelper.Desirialize<SizingModelSerializeItem>(entry).ViewModel)
                    .Cast<ResultListViewModel>()
                    .SelectMany((rvm) => rvm.ResultList.Candidates)
                    .Cast<MotorizeAxisKeyAbs>();
        }

        /// <summary>
        /// Same as GetMotorizeKeyList but for GroupResultListViewModel entries and group keys.
        /// </summary>
        private static IEnumerable<MotorizeGroupKeyAbs> GetGroupMotorizeKeyList(C1ZipFile zipFile)
        {
            return zipFile.Entries.Where((entry) => Path.GetFileNameWithoutExtension(entry.FileName) == "GroupResultListViewModel")
                    .Select((entry) => PrjFileLoadHelper.Desirialize<SizingModelSerializeItem>(entry).ViewModel)
                    .Cast<GroupResultListViewModel>()
                    .SelectMany((rvm) => rvm.ResultList.Candidates)
                    .Cast<MotorizeGroupKeyAbs>();
        }

        /// <summary>ファイルを読み込みます。エラーの場合、Wrongを返却します。</summary>
        public static Either<Wrong, T> LoadFile<T>(Func<T> loader, ProjectFileManagerCommon.WrongNumber wrongNum)
        {
            // Any exception from loader becomes a Left. An inner AlertException keeps its alert
            // number, and every other exception gets FileLoadUnknownError, both under the given
            // wrongNum.
            return Either.TryAllCatch(() => loader.Invoke())
                .BindTrans((ex) =>
                {
                    if (ex.InnerException is ModelService.Exceptions.AlertException)
                    {
                        return ProjectFileManagerCommon.ToWrong(wrongNum, ex, ((ModelService.Exceptions.AlertException)ex.InnerException).AlertNo);
                    }
                    return ProjectFileManagerCommon.ToWrong(wrongNum, ex, AlertNo.FileLoadUnknownError);
                });
        }

        private static Either<Wrong, ProjectManager> CreateProject(C1ZipFile zipFile, ProjectSetting prjSetting, LoadParameter paramLoad, IEnumerable<Code> temporarySecretCodes, IEnumerable<string> cancellationTarget)
        {
            // One messenger is shared by the ProjectManager and every group and axis setting that
            // Parse creates, so they all communicate on the same channel.
            IMessenger prjMsg = new Messenger();
            return LoadFile(() => new ProjectManager(Parse(zipFile, prjSetting, prjMsg, temporarySecretCodes, cancellationTarget)
                                       , paramLoad.TargetFilePath
                                       , prjSetting
                                       , prjMsg)
                          , ProjectFileManagerCommon.WrongNumber.LoadSizingModelFileLoadFail);
        }

        /// <summary>
        /// Rebuilds the group tree by walking the archive entries in stored order, so the result
        /// depends on that order.
        /// </summary>
        private static IEnumerable<MAxisGroup> Parse(C1ZipFile zipFile, ProjectSetting prjSetting, IMessenger prjMsg, IEnumerable<Code> temporarySecretCodes, IEnumerable<string> cancellationTarget)
        {
            // Holds only top-level (parent) groups; child groups are added to the last of them.
            IList<MAxisGroup> result = new List<MAxisGroup>();

            // The current setting and view-model list of the group being assembled; currGroup is
            // the group built most recently, parent or child.
            MAxisGroupSetting currGroupSetting = null;
            IList<SubViewModelBase> currGroupVm = new List<SubViewModelBase>();
            MAxisGroup currGroup = null;

            // Axis state mirrors the group state; currAxisSetting is not cleared after use.
            MAxisSetting currAxisSetting = null;
            IList<SubViewModelBase> currAxisVm = new List<SubViewModelBase>();

            // Entries that are neither group nor axis entries are skipped.
            foreach (var entry in zipFile.Entries)
            {
                // グループ設定・グループ計算結果
                if (entry.IsGroupEntry())
                {
                    // currGroupSetting is kept after a group is built, so a setting entry must
                    // come before the last view model of its group, or the previous setting is
                    // used.
                    if (Path.GetFileNameWithoutExtension(entry.FileName) == "MAxisGroupSetting")
                    {
                        var gs = PrjFileLoadHelper.Desirialize<MAxisGroupSetting>(entry);
                        currGroupSetting = MAxisGroupSetting.CreateSetting(gs, prjSetting, prjMsg, gs.GroupId, gs.GroupName);
                    }
                    else
                    {
                        currGroupVm.Add(PrjFileLoadHelper.Desirialize<SizingModelSerializeItem>(entry).ViewModel);
                    }

                    // A group is built when the view-model count reaches
                    // GroupSizingModelType.Count and a setting is present.
                    if (currGroupVm.Count == ProjectFileManagerCommon.GroupSizingModelType.Count && (currGroupSetting != null))
                    {
                        // A parent group starts a new top-level entry in result.
                        if (currGroupSetting.IsParent)
                        {
                            currGroup = new MAxisGroup(currGroupVm, currGroupSetting);
                            result.Add(currGroup);
                        }
                        else
                        {
                            // A child's setting is derived from currGroup's setting, so a group
                            // must already have been built before the first child.
                            currGroupSetting = MAxisGroupSetting.CreateSetting(currGroupSetting, currGroup.GroupSetting, prjSetting, prjMsg);
                            currGroup = new MAxisGroup(currGroupVm, currGroupSetting);

                            // true is passed along with the child group; the child is attached to
                            // the most recently added parent.
                            result.Last().Add(currGroup, true);
                        }

                        // Only the view-model list is reset, so the next group's count starts
                        // again at zero.
                        currGroupVm = new List<SubViewModelBase>();
                    }
                }
                // 軸設定・計算結果
                else if (entry.IsAxisEntry())
                {
                    // An axis setting entry chooses the group its axis will join.
                    if (Path.GetFileNameWithoutExtension(entry.FileName) == "MAxisSetting")
                    {
                        var setting = PrjFileLoadHelper.Desirialize<MAxisSetting>(entry);

                        //親グループの取得を兼ねて
                        if (!setting.GroupCategory.EqualSerializeData(currGroup.GroupSetting.GroupCategory))
                        {
                            // If the category differs from currGroup, the last top-level group
                            // with an equal category is used; currGroup must already be non-null
                            // for the comparison, and if no group in result matches, Last throws,
                            // which LoadFile then turns into a Wrong.
                            currGroup = result.Last(g => g.GroupSetting.GroupCategory.EqualSerializeData(setting.GroupCategory));
                        }

                        currAxisSetting = MAxisSetting.CreateSetting(setting, currGroup.GroupSetting, prjSetting, prjMsg, setting.AxisId, setting.AxisName, false);
                    }
                    else
                    {
                        currAxisVm.Add(PrjFileLoadHelper.Desirialize<SizingModelSerializeItem>(entry).ViewModel);
                    }

                    // An axis is built when SizingModelType.Count view models and a setting have
                    // been collected.
                    if (currAxisVm.Count == ProjectFileManagerCommon.SizingModelType.Count && (currAxisSetting != null))
                    {
                        // The axis gets the group's CalculateMultiAxisAsync along with the
                        // accepted private codes and the series names from the calculation-method
                        // check.
                        currGroup.Add(new MAxis(currAxisVm
                                              , currAxisSetting
                                              , currGroup.CalculateMultiAxisAsync, temporarySecretCodes, cancellationTarget), true);

                        // A new list is used for the next axis, because the old one was handed to
                        // the MAxis just created.
                        currAxisVm = new List<SubViewModelBase>();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Membership is tested on the file name without its extension, against
        /// GroupSerializeModel.
        /// </summary>
        private static bool IsGroupEntry(this C1ZipEntry entry)
        {
            return ProjectFileManagerCommon.GroupSerializeModel.Contains(Path.GetFileNameWithoutExtension(entry.FileName));
        }

        /// <summary>
        /// Same test as IsGroupEntry, against AxisSerializeModel; Parse checks group membership
        /// first.
        /// </summary>
        private static bool IsAxisEntry(this C1ZipEntry entry)
        {
            return ProjectFileManagerCommon.AxisSerializeModel.Contains(Path.GetFileNameWithoutExtension(entry.FileName));
        }
    }
}
