// Строго типизированный класс ресурсов Properties/Resources.resx (строки интерфейса экспорта)
using System.Globalization;
using System.Resources;

namespace FendeVel.Export.Properties
{
    internal static class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("FendeVel.Export.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>Культура строк (null - текущая культура интерфейса)</summary>
        internal static CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        /// <summary>"File"</summary>
        internal static string File => ResourceManager.GetString("File", resourceCulture);

        /// <summary>"Parameter"</summary>
        internal static string Parameter => ResourceManager.GetString("Parameter", resourceCulture);

        /// <summary>"Error type"</summary>
        internal static string Error_type => ResourceManager.GetString("Error_type", resourceCulture);

        /// <summary>"Start time"</summary>
        internal static string StartTime => ResourceManager.GetString("StartTime", resourceCulture);

        /// <summary>"End time"</summary>
        internal static string EndTime => ResourceManager.GetString("EndTime", resourceCulture);

        /// <summary>"Duration"</summary>
        internal static string Duration => ResourceManager.GetString("Duration", resourceCulture);

        /// <summary>"Valid"</summary>
        internal static string Valid => ResourceManager.GetString("Valid", resourceCulture);

        /// <summary>"Value"</summary>
        internal static string Value => ResourceManager.GetString("Value", resourceCulture);

        /// <summary>"Info"</summary>
        internal static string ExcelExport_Info => ResourceManager.GetString("ExcelExport_Info", resourceCulture);

        /// <summary>"Data"</summary>
        internal static string ExcelExport_Data => ResourceManager.GetString("ExcelExport_Data", resourceCulture);

        /// <summary>"Aircraft type"</summary>
        internal static string ExcelExport_AircraftType => ResourceManager.GetString("ExcelExport_AircraftType", resourceCulture);

        /// <summary>"Aircraft number"</summary>
        internal static string ExcelExport_AircraftNumber => ResourceManager.GetString("ExcelExport_AircraftNumber", resourceCulture);

        /// <summary>"Flight number"</summary>
        internal static string ExcelExport_FlightNumber => ResourceManager.GetString("ExcelExport_FlightNumber", resourceCulture);

        /// <summary>"Date"</summary>
        internal static string ExcelExport_Date => ResourceManager.GetString("ExcelExport_Date", resourceCulture);

        /// <summary>"Airports (departure/destination)"</summary>
        internal static string ExcelExport_Airports => ResourceManager.GetString("ExcelExport_Airports", resourceCulture);

        /// <summary>"Departure/arrival time"</summary>
        internal static string ExcelExport_ArrDepTime => ResourceManager.GetString("ExcelExport_ArrDepTime", resourceCulture);

        /// <summary>"The file is saved"</summary>
        internal static string DlgSaveImage_PopupText_Saved => ResourceManager.GetString("DlgSaveImage_PopupText_Saved", resourceCulture);

        /// <summary>"Open the file"</summary>
        internal static string Open_the_file => ResourceManager.GetString("Open_the_file", resourceCulture);

        /// <summary>"Open the folder"</summary>
        internal static string Open_the_folder => ResourceManager.GetString("Open_the_folder", resourceCulture);

        /// <summary>"Calculating the waiting time..."</summary>
        internal static string Calculation_of_waiting_time => ResourceManager.GetString("Calculation_of_waiting_time", resourceCulture);
    }
}
