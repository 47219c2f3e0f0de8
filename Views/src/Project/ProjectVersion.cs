/*
 * Checks that a project file may be opened by this build. It tests the project version number, the
 * compatible app version, sample-function content and restriction to a specific customer. Each
 * check returns a Wrong with LoadProjectFileLoadFail and an alert, or a Right on success. Where an
 * app version is given, the message text is that version prefixed with "`".
 */
using ModelService;
using ModelService.Component;
using SyneRia.Core;

namespace Views.Project
{
    public static class ProjectVersion
    {
        /// <summary>
        /// The load fails only when the file's version is greater than Versions.ProjectVersion.
        /// Equal or older versions pass.
        /// </summary>
        public static Either<Wrong, bool> CanLoadProjectVersion(int prjVersion, string appVersion)
        {
            return Either.AsEither<Wrong, bool>(Versions.ProjectVersion < prjVersion,
                () => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.NotSupportedProjectVersion, "`" + appVersion),
                () => true);
        }

        /// <summary>
        /// "12" gives Right(12). "1.2", an empty string or null gives InvalidProjectVersion.
        /// </summary>
        public static Either<Wrong, int> IsValid(string version)
        {
            int ver = 0;
            return Either.AsEither<Wrong, int>(!int.TryParse(version, out ver),
                () => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.InvalidProjectVersion),
                () => ver);
        }

        /// <summary>
        /// The load fails only when the string is a valid app version and is newer than
        /// Versions.Motorizer. A string that is not a valid version passes this check.
        /// </summary>
        public static Either<Wrong, bool> IsCompatible(string compatiVersion, string appVersion)
        {
            return Either.AsEither<Wrong, bool>(AppVersion.IsAppVersion(compatiVersion) && Versions.Motorizer < new AppVersion(compatiVersion),
                () => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.NotSupportedProjectVersion, "`" + appVersion),
                () => true);
        }

        /// <summary>
        /// Any project that contains a sample function is rejected as NotLoadableProject.
        /// </summary>
        public static Either<Wrong, bool> CanLoadSampleFunction(bool hasSampleFunction, string appVersion)
        {
            if (hasSampleFunction)
            {
                return Either<bool>.Left<Wrong>(() => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.NotLoadableProject, "`" + appVersion));
            }

            return Either<Wrong>.Right<bool>(() => true);
        }

        /// <summary>
        /// Unrestricted projects always pass. A restricted one loads only in a build flagged
        /// IsOnlyForSpecificCustomer whose Motorizer version equals appVersion exactly.
        /// </summary>
        public static Either<Wrong, bool> CanLoadSpecificCustomer(bool isOnlyForSpecificCustomer, string appVersion)
        {
            if (!isOnlyForSpecificCustomer)
            {
                return Either<Wrong>.Right<bool>(() => true);
            }

            if (Versions.IsOnlyForSpecificCustomer && Versions.Motorizer.Equals(new AppVersion(appVersion)))
            {
                return Either<Wrong>.Right<bool>(() => true);
            }

            return Either<bool>.Left<Wrong>(() => ProjectFileManagerCommon.ToWrong(ProjectFileManagerCommon.WrongNumber.LoadProjectFileLoadFail, AlertNo.NotLoadableProject, "`" + appVersion));
        }
    }
}
