using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FendeVel.ContainerCore;

namespace FendeVel.ExpressCore
{
    /// <summary>Каталог параметров контейнера, используемых алгоритмами экспресс-анализа</summary>
    /// <remarks>
    /// Каждое свойство - параметр контейнера с именем сигнала (или <see cref="ParametersContainer.EmptyParameter"/>,
    /// если в базе параметров его нет). Где другие части читают тот же сигнал под другим именем (индикация:
    /// "Hбар1", "Hr1", "ψ"), каталог берёт это имя.
    /// </remarks>
    public class AlgorithmsParametersCatalog
    {
        /// <summary>
        /// Source container; each name is looked up in it at most once, through Get.
        /// </summary>
        private readonly ParametersContainer _DPC;
        /// <summary>
        /// Resolved parameters by name. A name the container lacks is stored as EmptyParameter and
        /// never looked up again, even if the container gains that parameter later.
        /// </summary>
        private readonly Dictionary<string, Parameter> _Parameters = new Dictionary<string, Parameter>();

        /// <summary>
        /// A null container fails here, so Get never has to check it.
        /// </summary>
        public AlgorithmsParametersCatalog(ParametersContainer DPC) => _DPC = DPC ?? throw new ArgumentNullException(nameof(DPC));

        private Parameter Get(string Name)
        {
            // The lock keeps the lookup and the insert for one name together when properties are
            // read from several threads, so each name resolves only once.
            lock (_Parameters)
            {
                if (_Parameters.TryGetValue(Name, out var parameter)) return parameter;
                // A null result from the container is stored as EmptyParameter, so these
                // properties never return null. Callers test against EmptyParameter or IsValid
                // instead.
                return _Parameters[Name] = _DPC[Name] ?? ParametersContainer.EmptyParameter;
            }
        }

        /// <summary>Все параметры каталога, читаемые из файла данных (без рассчитываемых здесь траекторий)</summary>
        public IEnumerable<Parameter> Parameters => new[]
        {
            AP, Ambient_Temperature, Ang_Nwhl, Date_Day, Date_Month, Date_Year, Flap_Position_L, FlightPhase,
            Flight_Num1, Flight_Num2, Flight_Num3, Flight_Num4, Flight_Num5, Flight_Num6, Flight_Num7, Flight_Num8,
            Flight_Path_Angle, Frame_Counter, Fuel_Quantity, Gear_Handle_Down, Gear_Handle_Up, Glideslope_1_Deviation,
            Go_around_mode_engaged, Gross_Weight, GroundSpeed, Hbaro_L, Heading, Hr1_filtred,
            LH_Side_Stick_Pitch_Command, LH_Side_Stick_Roll_Command, Latitude, Longitude, Left_Engine_SOV_Closed,
            Left_Gear_WOW, Localizer_1_Deviation, Nose_Gear_WOW, Pitch_Angle, RH_Side_Stick_Pitch_Command,
            RH_Side_Stick_Roll_Command, Radio_Altitude_1, Radio_Altitude_2, Right_Engine_SOV_Closed, Right_Gear_WOW,
            Roll_Angle, Selected_Baro_Pressure_L, Slat_Position_L, Slat_or_Flap_Lever_Position, Stabilizer_Position_L,
            Static_Pressure, Tail_Num1, Tail_Num2, Tail_Num3, Tail_Num4, Tail_Num5, Tail_Num6, Tail_Num7, Tail_Num8,
            Tail_Num9, Throttle_Pos_L, Throttle_Pos_R, Total_Air_Temperature, UTC_Hours, UTC_Minutes, UTC_Seconds, V2,
            Vi_L, Wind_Direction, Wind_Speed, Xt, nx, ny
        }.Where(p => p != ParametersContainer.EmptyParameter).Distinct();

        /// <summary>Номер рейса из символов Flight_Num1..8 на момент времени</summary>
        public string GetFlightNumber(int t) => GetText(t, Flight_Num1, Flight_Num2, Flight_Num3, Flight_Num4, Flight_Num5, Flight_Num6, Flight_Num7, Flight_Num8);

        /// <summary>Бортовой номер из символов Tail_Num1..9 на момент времени</summary>
        public string GetTailNumber(int t) => GetText(t, Tail_Num1, Tail_Num2, Tail_Num3, Tail_Num4, Tail_Num5, Tail_Num6, Tail_Num7, Tail_Num8, Tail_Num9);

        /// <summary>Строка из кодов ASCII; непечатные символы - пробелы, обрезаемые по краям</summary>
        private static string GetText(int t, params Parameter[] Chars)
        {
            // One character per parameter, in argument order.
            var bytes = new byte[Chars.Length];
            for (var i = 0; i < Chars.Length; i++)
            {
                // A parameter that is not valid counts as NaN, so it becomes a space and is not
                // indexed at all.
                var c = Chars[i].IsValid ? Chars[i][t] : double.NaN;
                // Only codes 33 to 125 are kept. Codes of 32 and below, 126 and above, and NaN
                // become spaces. The cast truncates, so 65.7 gives 65, "A".
                bytes[i] = double.IsNaN(c) || c <= 32 || c >= 126 ? (byte)32 : (byte)c;
            }
            // Trim removes spaces at the ends only: codes 32, 66, 32, 49, 32 give "B 1". If no
            // character is usable, the result is an empty string.
            return Encoding.ASCII.GetString(bytes).Trim();
        }

        public Parameter AP => Get("AP");
        public Parameter Ambient_Temperature => Get("Ambient_Temperature");
        public Parameter Ang_Nwhl => Get("Ang_Nwhl");
        public Parameter Date_Day => Get("Date_Day");
        public Parameter Date_Month => Get("Date_Month");
        public Parameter Date_Year => Get("Date_Year");
        public Parameter Flap_Position_L => Get("Flap_Position_L");
        public Parameter FlightPhase => Get("FlightPhase");
        public Parameter Flight_Num1 => Get("Flight_Num1");
        public Parameter Flight_Num2 => Get("Flight_Num2");
        public Parameter Flight_Num3 => Get("Flight_Num3");
        public Parameter Flight_Num4 => Get("Flight_Num4");
        public Parameter Flight_Num5 => Get("Flight_Num5");
        public Parameter Flight_Num6 => Get("Flight_Num6");
        public Parameter Flight_Num7 => Get("Flight_Num7");
        public Parameter Flight_Num8 => Get("Flight_Num8");
        public Parameter Flight_Path_Angle => Get("Flight_Path_Angle");
        public Parameter Frame_Counter => Get("Frame_Counter");
        public Parameter Fuel_Quantity => Get("Fuel_Quantity");
        public Parameter Gear_Handle_Down => Get("Gear_Handle_Down");
        public Parameter Gear_Handle_Up => Get("Gear_Handle_Up");
        public Parameter Glideslope_1_Deviation => Get("Glideslope_1_Deviation");
        public Parameter Go_around_mode_engaged => Get("Go_around_mode_engaged");
        public Parameter Gross_Weight => Get("Gross_Weight");
        public Parameter GroundSpeed => Get("GroundSpeed");
        public Parameter Hbaro_L => Get("Hбар1");
        public Parameter Heading => Get("ψ");
        public Parameter Hr1_filtred => Get("Hr1_filtred");
        public Parameter LH_Side_Stick_Pitch_Command => Get("LH_Side_Stick_Pitch_Command");
        public Parameter LH_Side_Stick_Roll_Command => Get("LH_Side_Stick_Roll_Command");
        public Parameter Latitude => Get("Latitude");
        /// <summary>
        /// The Filtred and Smooth coordinates are left out of Parameters, so they are not in the
        /// set read from the data file.
        /// </summary>
        public Parameter LatitudeFiltred => Get("LatitudeFiltred");
        public Parameter LatitudeSmooth => Get("LatitudeSmooth");
        public Parameter Left_Engine_SOV_Closed => Get("Left_Engine_SOV_Closed");
        public Parameter Left_Gear_WOW => Get("Left_Gear_WOW");
        public Parameter Localizer_1_Deviation => Get("Localizer_1_Deviation");
        public Parameter Longitude => Get("Longitude");
        public Parameter LongitudeFiltred => Get("LongitudeFiltred");
        public Parameter LongitudeSmooth => Get("LongitudeSmooth");
        public Parameter Nose_Gear_WOW => Get("Nose_Gear_WOW");
        public Parameter Pitch_Angle => Get("Pitch_Angle");
        public Parameter RH_Side_Stick_Pitch_Command => Get("RH_Side_Stick_Pitch_Command");
        public Parameter RH_Side_Stick_Roll_Command => Get("RH_Side_Stick_Roll_Command");
        /// <summary>
        /// Radio_Altitude_1 reads the "Hr1" signal; Hr1_filtred is a separate parameter.
        /// </summary>
        public Parameter Radio_Altitude_1 => Get("Hr1");
        public Parameter Radio_Altitude_2 => Get("Radio_Altitude_2");
        public Parameter Right_Engine_SOV_Closed => Get("Right_Engine_SOV_Closed");
        public Parameter Right_Gear_WOW => Get("Right_Gear_WOW");
        public Parameter Roll_Angle => Get("Roll_Angle");
        public Parameter Selected_Baro_Pressure_L => Get("Selected_Baro_Pressure_L");
        public Parameter Slat_Position_L => Get("Slat_Position_L");
        public Parameter Slat_or_Flap_Lever_Position => Get("Slat_or_Flap_Lever_Position");
        public Parameter Stabilizer_Position_L => Get("Stabilizer_Position_L");
        public Parameter Static_Pressure => Get("Static_Pressure");
        public Parameter Tail_Num1 => Get("Tail_Num1");
        public Parameter Tail_Num2 => Get("Tail_Num2");
        public Parameter Tail_Num3 => Get("Tail_Num3");
        public Parameter Tail_Num4 => Get("Tail_Num4");
        public Parameter Tail_Num5 => Get("Tail_Num5");
        public Parameter Tail_Num6 => Get("Tail_Num6");
        public Parameter Tail_Num7 => Get("Tail_Num7");
        public Parameter Tail_Num8 => Get("Tail_Num8");
        public Parameter Tail_Num9 => Get("Tail_Num9");
        public Parameter Throttle_Pos_L => Get("Throttle_Pos_L");
        public Parameter Throttle_Pos_R => Get("Throttle_Pos_R");
        public Parameter Total_Air_Temperature => Get("Total_Air_Temperature");
        public Parameter UTC_Hours => Get("UTC_Hours");
        public Parameter UTC_Minutes => Get("UTC_Minutes");
        public Parameter UTC_Seconds => Get("UTC_Seconds");
        public Parameter V2 => Get("V2");
        public Parameter Vi_L => Get("Vi_L");
        public Parameter Wind_Direction => Get("Wind_Direction");
        public Parameter Wind_Speed => Get("Wind_Speed");
        public Parameter Xt => Get("Xt");
        public Parameter nx => Get("nx");
        public Parameter ny => Get("ny");
    }
}
