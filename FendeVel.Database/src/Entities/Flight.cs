/*
 * Entity for one flight: a large set of mostly nullable measured values, many in _Start/_End
 * pairs, plus links to the takeoff and landing airports, landing runway, processing User and the
 * flight's Events. The two airport ids are non-nullable and tied to their navigations by
 * ForeignKey. The runway and user navigations have no id property, so EF keeps their keys in
 * columns of its own. Events starts as an empty list, so events can be added to a new Flight
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using FendeVel.Database.Identity;

namespace FendeVel.Database
{
    /// <summary>Полёт</summary>
    public class Flight
    {
        /// <summary>
        /// The primary key by naming convention; Event and EngineFlight refer to it through their
        /// FlightId.
        /// </summary>
        public int FlightId { get; set; }
        /// <summary>
        /// StringLength(50) sets the column maximum, and EF validation rejects longer strings at
        /// SaveChanges; the same holds for every 50-character string below.
        /// </summary>
        [StringLength(50)] public string FlightIdLabel { get; set; }
        /// <summary>
        /// Both airport ids are non-nullable ints, so a flight is saved only with both airports
        /// set; ForeignKey on the TakeoffAirport and LandingAirport navigations states which id
        /// serves each, since both point to the same Airport type.
        /// </summary>
        public int LandingAirport_AirportId { get; set; }
        public int TakeoffAirport_AirportId { get; set; }
        /// <summary>
        /// Nullable, so a flight can be stored with no date and time.
        /// </summary>
        public DateTime? TakingDateTime { get; set; }
        [StringLength(50)] public string AirplanePersonalNumber { get; set; }
        [StringLength(50)] public string AirplaneSoftwareVersion { get; set; }
        public int? ExitTimeGear { get; set; }
        public int? RetractTimeGear { get; set; }
        [StringLength(50)] public string Temperature { get; set; }
        [StringLength(50)] public string Turbulenz { get; set; }
        /// <summary>
        /// From here most values are nullable, so a value that was not determined is stored as null
        /// rather than as zero.
        /// </summary>
        public double? AirportPressure_Start { get; set; }
        public double? AirportPressure_End { get; set; }
        [StringLength(50)] public string AirportTemperature_Start { get; set; }
        [StringLength(50)] public string AirportTemperature_End { get; set; }
        [StringLength(50)] public string WindDirection_Start { get; set; }
        [StringLength(50)] public string WindDirection_End { get; set; }
        public int? WindSpeed_Start { get; set; }
        public int? WindSpeed_End { get; set; }
        public int? Delta_AirspeedInFlight { get; set; }
        public int? Delta_AltitudeInFlight { get; set; }
        public int? AirspeedIndic_Start { get; set; }
        public int? AirspeedIndic_End { get; set; }
        /// <summary>
        /// Some values are double? and many are int?; the int? ones hold whole numbers only, so
        /// fractional results have to be rounded before assignment.
        /// </summary>
        public double? DriftAngleInFlight { get; set; }
        public double? ElementRoll_Start { get; set; }
        public double? ElementRoll_End { get; set; }
        /// <summary>
        /// Each DisplayNameLoc key is "Flight_" followed by the property name; renaming a property
        /// leaves its key unchanged, so keeping that pattern means editing the key too.
        /// </summary>
        [DisplayNameLoc("Flight_FlightDuration")]
        public double? FlightDuration { get; set; }
        public int? GroundSpeed_Start { get; set; }
        public int? GroundSpeed_End { get; set; }
        [DisplayNameLoc("Flight_Mass_Start")]
        public int? Mass_Start { get; set; }
        [DisplayNameLoc("Flight_Mass_End")]
        public int? Mass_End { get; set; }
        [DisplayNameLoc("Flight_MaxRoll")]
        public int? MaxRoll { get; set; }
        [DisplayNameLoc("Flight_OverloadMax")]
        public double? OverloadMax { get; set; }
        [DisplayNameLoc("Flight_OverloadMin")]
        public double? OverloadMin { get; set; }
        public double? Pitch_Start { get; set; }
        public double? Pitch_End { get; set; }
        public double? RateOfTurn_Start { get; set; }
        public double? RateOfTurn_End { get; set; }
        public double? SlideSlipAngle_Start { get; set; }
        public double? SlideSlipAngle_End { get; set; }
        public double? Roll_Start { get; set; }
        public double? Roll_End { get; set; }
        public int? TakeoffDistanceFactAll { get; set; }
        public int? TakeoffDistanceFactAir { get; set; }
        public int? Fact_Rota_Speed { get; set; }
        public int? LandingDistanceFactAll { get; set; }
        public int? LandingDistanceFactAir { get; set; }
        public int? Fact_TouchDown_speed { get; set; }
        public int? TimePlaneStopAfterFullStop { get; set; }
        [DisplayNameLoc("Flight_FlyDistance")]
        public int? FlyDistance { get; set; }
        public int? Altitude_Start { get; set; }
        public int? Altitude_End { get; set; }
        [DisplayNameLoc("Flight_Max_Altitude")]
        public int? Max_Altitude { get; set; }
        public int? Angle_Takeoff { get; set; }
        [DisplayNameLoc("Flight_Fuel_Start")]
        public int? Fuel_Start { get; set; }
        [DisplayNameLoc("Flight_Fuel_End")]
        public int? Fuel_End { get; set; }
        public int? Fuel_TakeOf { get; set; }
        [DisplayNameLoc("Flight_FuelSpent")]
        public int? FuelSpent { get; set; }
        public int? Shift_Takeoff { get; set; }
        public int? Shift_Landing { get; set; }
        public int? Width_RWY { get; set; }
        public int? TimeFlyAll { get; set; }
        public int? TimeFlyWithAmplifier { get; set; }
        public int? Velocity_DueToDistance_Start { get; set; }
        public int? Velocity_DueToDistance_End { get; set; }
        public int? ElementPitch_Start { get; set; }
        public int? ElementPitch_End { get; set; }
        public int? AirspeedTrue_Start { get; set; }
        public int? AirspeedTrue_End { get; set; }
        public int? Engine1CountStart_Start { get; set; }
        public int? Engine1CountStart_End { get; set; }
        public int? Engine1TimeStart_Start { get; set; }
        public int? Engine1TimeStart_End { get; set; }
        public int? Engine2CountStart_Start { get; set; }
        public int? Engine2CountStart_End { get; set; }
        public int? Engine2TimeStart_Start { get; set; }
        public int? Engine2TimeStart_End { get; set; }
        public int? TimeOnMainModes_Start { get; set; }
        public int? TimeOnMainModes_End { get; set; }
        public int? TimePlanesMove_Start { get; set; }
        public int? TimePlanesMove_End { get; set; }
        public int? TimePlaneXvost_Start { get; set; }
        public int? TimePlaneXvost_End { get; set; }
        /// <summary>
        /// FlightMode is a plain int? with no enumeration attached to it in this class.
        /// </summary>
        public int? FlightMode { get; set; }
        /// <summary>
        /// These flags mix short? and bool?: the short? ones can hold values other than 0 and 1,
        /// while the bool? ones hold only true, false or null.
        /// </summary>
        public short? IsFlightInfo_MinifierRejim_STBY { get; set; }
        public bool? IsFlightInfo_MaxifierRejim_PMF { get; set; }
        public short? IsFlightInfo_IswarningEGPWS { get; set; }
        public bool? IsFlightInfo_IsMusic { get; set; }
        public short? HasPress_Push_Flight_Button { get; set; }
        public short? IsRadioAltimeter { get; set; }
        public bool? IsIns { get; set; }
        public int? X_Spot_AC_Start { get; set; }
        public int? X_Spot_AC_End { get; set; }
        public int? Y_Spot_AC_Start { get; set; }
        public int? Y_Spot_AC_End { get; set; }
        public int? Z_Spot_AC_Start { get; set; }
        public int? Z_Spot_AC_End { get; set; }
        public double? V_Kor_Start { get; set; }
        public double? V_Kor_End { get; set; }
        public int? Vx_Start { get; set; }
        public int? Vx_End { get; set; }
        public int? Vy_Start { get; set; }
        public int? Vy_End { get; set; }
        public double? Vz_Start { get; set; }
        public double? Vz_End { get; set; }
        /// <summary>
        /// Limited to 200 characters, while EngineFlight.Comment allows 500.
        /// </summary>
        [StringLength(200)] public string Comment { get; set; }

        /// <summary>
        /// Description and MetaData have no length limit and map to unbounded text columns under EF
        /// defaults.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Free text; this class enforces no structure on it.
        /// </summary>
        public string MetaData { get; set; }

        /// <summary>Время обработки</summary>
        public DateTime? ProcessTime { get; set; }

        /// <summary>Пользователь, выполнивший обработку</summary>
        public virtual User ProcessingUser { get; set; }

        /// <summary>Аэропорт взлёта</summary>
        [ForeignKey(nameof(TakeoffAirport_AirportId))]
        public virtual Airport TakeoffAirport { get; set; }

        /// <summary>Аэропорт посадки</summary>
        [ForeignKey(nameof(LandingAirport_AirportId))]
        public virtual Airport LandingAirport { get; set; }

        /// <summary>Полоса посадки</summary>
        public virtual Runway LandingRunway { get; set; }

        /// <summary>События полёта</summary>
        public virtual ICollection<Event> Events { get; set; } = new List<Event>();
    }
}
