/*
 * Extension methods that turn an ExpressConfiguration into a loaded ParametersContainer and fill
 * in its flight attributes. The empty-container methods build the container path from the
 * configuration's file name, and the full loaders then load a data file, check its validity, load
 * the attributes for the current file, record hashes and configuration names, let Algorithms fill
 * missing values, add landing-runway results and save the attributes. Synchronous methods report
 * failures through caller callbacks and return null, while async methods throw
 * InvalidOperationException. The last overload adapts a four-part progress reporter to the
 * two-part one.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using MathCore.Geolocation;
using MathCore.Vectors;
using FendeVel.ContainerCore;
using FendeVel.ExpressCore;

namespace FendeVel.Configuration
{
    public static class ExpressConfigurationExtensions
    {
        /// <summary>
        /// A null configuration and an empty file name are treated alike: the callback runs and
        /// null is returned. Without a directory, the path is the application base directory plus
        /// "\databases\" plus the file name. With a directory of "D:\db" and a file of "a.db", the
        /// path is "D:\db\a.db". Backslash separators are fixed in the string.
        /// </summary>
        [CanBeNull]
        public static ParametersContainer GetEmptyContainer(this ExpressConfiguration config,
            Action ShowWhenDatabaseNotSelectedForUser, string ContainerDirectoryPath = null)
        {
            var filename = config?.ContainerFilename;
            if (!string.IsNullOrEmpty(filename))
                return ParametersContainer.LoadContainer(ContainerDirectoryPath is null
                    ? AppDomain.CurrentDomain.BaseDirectory + @"\databases\" + filename
                    : ContainerDirectoryPath + '\\' + filename);
            ShowWhenDatabaseNotSelectedForUser?.Invoke();
            return null;
        }

        /// <summary>
        /// Same path rules as GetEmptyContainer, but a missing file name throws instead of invoking
        /// a callback.
        /// </summary>
        public static async Task<ParametersContainer> GetEmptyContainerAsync(this ExpressConfiguration config,
            string ContainerDirectoryPath = null)
        {
            var filename = config?.ContainerFilename;
            if (string.IsNullOrEmpty(filename))
                throw new InvalidOperationException("Database not selected");
            return await ParametersContainer.LoadContainerAsync(ContainerDirectoryPath is null
                ? AppDomain.CurrentDomain.BaseDirectory + @"\databases\" + filename
                : ContainerDirectoryPath + '\\' + filename);
        }

        /// <summary>
        /// Each step can stop the load with a null result: a missing container, an unsupported data
        /// file, a refused validity prompt, or cancellation at one of the explicit checks. Only the
        /// first two failures trigger a user callback.
        /// </summary>
        [CanBeNull]
        public static ParametersContainer GetContainer(this ExpressConfiguration Configuration, string FilePath,
            Func<bool> AskUserForContinueIfNotValid, Action ShowWhenCannotLoadDatabaseForUser,
            Action<string> ShowWhenFormatNotSupportedForUser, CancellationToken Cancel = default)
        {
            // No callback is passed here, so a missing file name reaches the user only through
            // ShowWhenCannotLoadDatabaseForUser below.
            var container = GetEmptyContainer(Configuration, null);
            if (container is null)
            {
                ShowWhenCannotLoadDatabaseForUser?.Invoke();
                return null;
            }

            if (!container.LoadDataFile(FilePath))
            {
                ShowWhenFormatNotSupportedForUser?.Invoke(FilePath);
                return null;
            }

            // An invalid file stops the load only when a prompt is supplied and it returns false.
            // With no prompt, loading continues despite the failed check.
            if (!container.CheckFileValidity(100)
              && AskUserForContinueIfNotValid != null
              && !AskUserForContinueIfNotValid())
                return null;

            if (Cancel.IsCancellationRequested) return null;

            // The attributes loaded for CurrentFileName replace container.Attributes, and attr
            // below is that same object.
            container.Attributes = FlightAttributes.LoadAttributes(container.CurrentFileName);

            var algo = new Algorithms(container);

            var attr = container.Attributes;
            // These entries overwrite any loaded values. The CRC is written as eight uppercase hex
            // digits, so 255 becomes "000000FF".
            attr["data_file_md5"] = container.DataFile.ComputeHashMD5String();
            attr["config_file_name"] = container.DatabaseFilePath;
            attr["config_file_md5"] = new FileInfo(container.DatabaseFilePath).ComputeHashMD5String();
            attr["config_file_crc32"] = new FileInfo(container.DatabaseFilePath).CRC32(0x4000).ToString("X8");
            attr["configuration"] = Configuration.Name;
            attr["configuration_file"] = Configuration.ContainerFile.FullName;
            attr["configuration_express_file"] = Configuration.ExpressFile.FullName;

            // Y is written before X, with six decimals and invariant culture, so X=37.5 and
            // Y=55.75 give "55.750000, 37.500000".
            string PointToStr(Vector2D cf) =>
                cf.Y.ToString("f6", CultureInfo.InvariantCulture) + ", " +
                cf.X.ToString("f6", CultureInfo.InvariantCulture);

            // Runway values are written only when FillEmptyAttributes returns true. Otherwise only
            // the hash and configuration entries are added before saving.
            if (algo.FillEmptyAttributes(attr))
            {
                if (Cancel.IsCancellationRequested) return null;
                {
                    attr["overflight_length"] = algo.OverflightLandingRunwayFace.ToString(CultureInfo.InvariantCulture);
                    attr["landing_runway_threshold_flight_height"] = algo.RunwayThresholdHeightOnLanding.ToString(CultureInfo.InvariantCulture);
                    attr["landing_runway_threshold_crossing_point"] = PointToStr(algo.RunwayThresholdCrossingPointOnLanding);
                    attr["landing_runway_threshold_point"] = PointToStr(algo.LandingRunwayThresholdPoint);
                    attr["landing_runway_touchdown_point"] = PointToStr(algo.TouchdownPoint);
                    attr["landing_runway_distance_between_threshold_and_touchdown"] =
                        GPS.LengthBetween(algo.LandingRunwayThresholdPoint, algo.TouchdownPoint).ToString(CultureInfo.InvariantCulture);
                    // A TimeOfTouchdown of 75.5 gives "00:01:15.5000000" here and "75.500" in the
                    // seconds entry below.
                    attr["landing_runway_touchdown_time"] = TimeSpan.FromSeconds(algo.TimeOfTouchdown).ToString();
                    attr["landing_runway_touchdown_time_s"] = algo.TimeOfTouchdown.ToString("0.000", CultureInfo.InvariantCulture);
                    var rwy = algo.LandingRunway?.Name;
                    // A blank or missing runway name leaves any loaded "landing_runway" value
                    // unchanged.
                    if (!string.IsNullOrWhiteSpace(rwy)) attr["landing_runway"] = rwy;
                    if (Cancel.IsCancellationRequested) return null;
                }
            }
            // Attributes are saved even when filling returned false, but not after an earlier
            // cancellation return.
            attr.SaveAttributes();

            return container;
        }

        /// <summary>
        /// Async counterpart of GetContainer that throws on failure. It throws on cancellation
        /// before attributes load, and returns null after them.
        /// </summary>
        public static async Task<ParametersContainer> GetContainerAsync(
            this          ExpressConfiguration                   Configuration,
            string         FilePath,
            Func<bool>     AskUserForContinueIfError,
            IProgress<(double p, string message)> progress = null,
            CancellationToken     Cancel=default)
        {
            // No directory is passed, so the container always comes from the base "databases"
            // folder.
            var container = await ExpressConfigurationExtensions.GetEmptyContainerAsync(Configuration).ConfigureAwait(false);

            if (container is null) throw new InvalidOperationException("Can not load database");


            if (!await container.LoadDataFileAsync(FilePath, Cancel).ConfigureAwait(false))
                throw new InvalidOperationException("Format not supported "+FilePath);

            // Progress is deliberately not forwarded to the validity check. The caller's reporter
            // is used only while filling attributes.
            if (!await container.CheckFileValidityAsync(100, progress:null,cancel:Cancel).ConfigureAwait(false)
              && AskUserForContinueIfError != null && !AskUserForContinueIfError())
                throw new InvalidOperationException("Incorrect file or database "+FilePath);

            Cancel.ThrowIfCancellationRequested();
            // Yields so the remaining work runs as a continuation rather than inline in the
            // caller.
            await Task.Yield().ConfigureAwait(false);

            container.Attributes = await FlightAttributes.LoadAttributesAsync(container.CurrentFileName, Cancel).ConfigureAwait(false);

            var algo = new Algorithms(container);

            var attr = container.Attributes;
            attr["configuration"] = Configuration.Name;
            attr["configuration_file"] = Configuration.ContainerFile.FullName;
            attr["configuration_express_file"] = Configuration.ExpressFile.FullName;
            attr["data_file_md5"] = await container.DataFile.ComputeHashMD5StringAsync().ConfigureAwait(false);
            attr["config_file_name"] = container.DatabaseFilePath;
            // Hashes the container's DatabaseFile object, where the synchronous version opens a
            // new FileInfo from DatabaseFilePath.
            attr["config_file_md5"] = await container.DatabaseFile.ComputeHashMD5StringAsync().ConfigureAwait(false);
            attr["config_file_crc32"] = (await container.DatabaseFile.CRC32Async(0x4000, Cancel).ConfigureAwait(false)).ToString("X8");

            string PointToStr(Vector2D cf) =>
                cf.Y.ToString("f6", CultureInfo.InvariantCulture) + ", " +
                cf.X.ToString("f6", CultureInfo.InvariantCulture);

            // The second argument is passed as null. The flag, progress and token are forwarded.
            if (await algo.FillEmptyAttributesAsync(attr, null, progress, Cancel))
            {
                Cancel.ThrowIfCancellationRequested();
                {
                    attr["overflight_length"] = algo.OverflightLandingRunwayFace.ToString(CultureInfo.InvariantCulture);
                    attr["landing_runway_threshold_flight_height"] = algo.RunwayThresholdHeightOnLanding.ToString(CultureInfo.InvariantCulture);
                    attr["landing_runway_threshold_crossing_point"] = PointToStr(algo.RunwayThresholdCrossingPointOnLanding);
                    attr["landing_runway_threshold_point"] = PointToStr(algo.LandingRunwayThresholdPoint);
                    attr["landing_runway_touchdown_point"] = PointToStr(algo.TouchdownPoint);
                    attr["landing_runway_distance_between_threshold_and_touchdown"] =
                        GPS.LengthBetween(algo.LandingRunwayThresholdPoint, algo.TouchdownPoint).ToString(CultureInfo.InvariantCulture);
                    attr["landing_runway_touchdown_time"] = TimeSpan.FromSeconds(algo.TimeOfTouchdown).ToString();
                    attr["landing_runway_touchdown_time_s"] = algo.TimeOfTouchdown.ToString("0.000", CultureInfo.InvariantCulture);
                    var rwy = algo.LandingRunway?.Name;
                    if (!string.IsNullOrWhiteSpace(rwy)) attr["landing_runway"] = rwy;
                }
            }
            // Cancellation here returns null without saving, unlike the earlier checks that throw.
            if (Cancel.IsCancellationRequested) return null;
            await attr.SaveAttributesAsync(Cancel).ConfigureAwait(false);

            return container;
        }

        /// <summary>
        /// progress must not be null because Report is called on it directly. An initial message is
        /// reported with no value, then each (value, message) report from the inner loader becomes
        /// (value*100, message, null, true), so 0.25 is reported as 25. ConfigureAwait(true)
        /// resumes on the captured context.
        /// </summary>
        public static async Task<ParametersContainer> GetContainerAsync(
            this ExpressConfiguration Configuration,
            string FilePath,
            Func<bool> AskUserForContinueIfError,
            IProgress<(double?, string, string, bool?)> progress,
            CancellationToken cancel)
        {
            progress.Report((null, "Load container file", null, true));
            return await GetContainerAsync(
                    Configuration,
                    FilePath,
                    AskUserForContinueIfError,
                    progress.Select<(double, string), (double?, string, string, bool?)>(
                        p => (ChooseValueDouble(p.Item1, true), p.Item2, null, true)),
                    cancel)
               .ConfigureAwait(true);
        }

        /// <summary>
        /// true multiplies by 100, false divides by 100, and null returns the value unchanged: 0.4
        /// with true gives 40, and 40 with false gives 0.4.
        /// </summary>
        private static double ChooseValueDouble(double value, bool? MultyOrDeVide100 = null) =>
            MultyOrDeVide100.HasValue
                ? MultyOrDeVide100.Value ? value * 100 : value / 100
                : value;
    }
}
