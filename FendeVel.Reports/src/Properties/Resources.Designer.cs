//------------------------------------------------------------------------------
// Строго типизированный класс ресурсов FendeVel.Reports (строки отчёта и изображения-заглушки).
// The four images are blank placeholder PNGs stored as byte arrays and decoded on each read.
//------------------------------------------------------------------------------
namespace FendeVel.Reports.Properties {
    using System;

    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("FendeVel.Reports.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static global::System.Drawing.Bitmap GetBitmap(string name) =>
            new global::System.Drawing.Bitmap(new global::System.IO.MemoryStream((byte[])ResourceManager.GetObject(name, resourceCulture)));

        internal static global::System.Drawing.Bitmap ThumbnailImage => GetBitmap("ThumbnailImage");

        internal static global::System.Drawing.Bitmap LogoImage => GetBitmap("LogoImage");

        internal static global::System.Drawing.Bitmap NoDataGraphFillImage => GetBitmap("NoDataGraphFillImage");

        internal static global::System.Drawing.Bitmap NoDataWeatherFillImage => GetBitmap("NoDataWeatherFillImage");

        internal static string AircraftSystemsAndPerfomanceControl => ResourceManager.GetString("AircraftSystemsAndPerfomanceControl", resourceCulture);

        internal static string FlightLimitationViolation => ResourceManager.GetString("FlightLimitationViolation", resourceCulture);

        internal static string FlightOperationsRulesControl => ResourceManager.GetString("FlightOperationsRulesControl", resourceCulture);

        internal static string Appendix_Name_QualityOfPiloting => ResourceManager.GetString("Appendix_Name_QualityOfPiloting", resourceCulture);

        internal static string BortNo => ResourceManager.GetString("BortNo", resourceCulture);

        internal static string FlightNo => ResourceManager.GetString("FlightNo", resourceCulture);

        internal static string Date => ResourceManager.GetString("Date", resourceCulture);

        internal static string Airport_TakeoffLanding_reduction => ResourceManager.GetString("Airport_TakeoffLanding_reduction", resourceCulture);

        internal static string CourseTakeoffLanding_reduction => ResourceManager.GetString("CourseTakeoffLanding_reduction", resourceCulture);

        internal static string AircraftCommander_reduction => ResourceManager.GetString("AircraftCommander_reduction", resourceCulture);

        internal static string Copilot => ResourceManager.GetString("Copilot", resourceCulture);

        internal static string Category_N => ResourceManager.GetString("Category_N", resourceCulture);

        internal static string Missing => ResourceManager.GetString("Missing", resourceCulture);

        internal static string AirPartOfLandingTrajectory_reduction => ResourceManager.GetString("AirPartOfLandingTrajectory_reduction", resourceCulture);

        internal static string LandingAirTrajectoryLengthCriteriaDescription => ResourceManager.GetString("LandingAirTrajectoryLengthCriteriaDescription", resourceCulture);

        internal static string LandingAirTrajectoryLengthCriteriaWarning => ResourceManager.GetString("LandingAirTrajectoryLengthCriteriaWarning", resourceCulture);

        internal static string GlideslopeMaxCriteriaDescription => ResourceManager.GetString("GlideslopeMaxCriteriaDescription", resourceCulture);

        internal static string GlideslopeMaxCriteriaWarning => ResourceManager.GetString("GlideslopeMaxCriteriaWarning", resourceCulture);

        internal static string LocalizerDeviationMaxCriteriaDescription => ResourceManager.GetString("LocalizerDeviationMaxCriteriaDescription", resourceCulture);

        internal static string LocalizerDeviationMaxCriteriaWarning => ResourceManager.GetString("LocalizerDeviationMaxCriteriaWarning", resourceCulture);

        internal static string DelayTouchTheNoseGearCriteriaDescription => ResourceManager.GetString("DelayTouchTheNoseGearCriteriaDescription", resourceCulture);

        internal static string DelayTouchTheNoseGearCriteriaWarning => ResourceManager.GetString("DelayTouchTheNoseGearCriteriaWarning", resourceCulture);

        internal static string Vpr50CriteriaDescription => ResourceManager.GetString("Vpr50CriteriaDescription", resourceCulture);

        internal static string Vpr50CriteriaWarning => ResourceManager.GetString("Vpr50CriteriaWarning", resourceCulture);

        internal static string Vpr0CriteriaDescription => ResourceManager.GetString("Vpr0CriteriaDescription", resourceCulture);

        internal static string Vpr0CriteriaWarning => ResourceManager.GetString("Vpr0CriteriaWarning", resourceCulture);

        internal static string Ny_maxCriteriaDescription => ResourceManager.GetString("Ny_maxCriteriaDescription", resourceCulture);

        internal static string Ny_maxCriteriaWarning => ResourceManager.GetString("Ny_maxCriteriaWarning", resourceCulture);

        internal static string PitchAngle_maxCriteriaDescription => ResourceManager.GetString("PitchAngle_maxCriteriaDescription", resourceCulture);

        internal static string PitchAngle_maxCriteriaWarning => ResourceManager.GetString("PitchAngle_maxCriteriaWarning", resourceCulture);

        internal static string RollAngle_maxCriteriaDescription => ResourceManager.GetString("RollAngle_maxCriteriaDescription", resourceCulture);

        internal static string RollAngle_maxCriteriaWarning => ResourceManager.GetString("RollAngle_maxCriteriaWarning", resourceCulture);
    }
}
