/*
 * Entity holding one engine's readings for one flight as a flat set of numeric, flag and text
 * columns, mapped by Entity Framework conventions and linked to its Flight through FlightId; the
 * class has no logic of its own.
 */
using System.ComponentModel.DataAnnotations;

namespace FendeVel.Database
{
    /// <summary>Показатели работы двигателя в полёте</summary>
    public class EngineFlight
    {
        /// <summary>
        /// The primary key, by the class-name-plus-Id convention.
        /// </summary>
        public int EngineFlightId { get; set; }
        /// <summary>
        /// Paired by name with the Flight navigation below; as a non-nullable int it makes every
        /// row refer to an existing flight.
        /// </summary>
        public int FlightId { get; set; }
        public int EngineNumber { get; set; }
        public int EngineName { get; set; }
        public int ActiveLifeTime { get; set; }
        public int ActiveTotalTime { get; set; }
        /// <summary>
        /// Measured quantities are non-nullable doubles that default to 0, so an unset value is
        /// stored as zero.
        /// </summary>
        public double DebitChambermax { get; set; }
        public double DebitCompressormax { get; set; }
        public double DebitFuelmax { get; set; }
        public double DebitFuelstart { get; set; }
        public double DebitWastemax { get; set; }
        public double Durationrun_Chambermax { get; set; }
        public double Durationrun_Coolingmax { get; set; }
        public double Durationrun_Maxmin { get; set; }
        public double Durationrun_Start { get; set; }
        public double Durationrun_Toningmax { get; set; }
        public double Fuelconsumption_Actual { get; set; }
        public double Fuelconsumption_Cruise { get; set; }
        public double Fuelconsumption_Max { get; set; }
        public double Fuelconsumption_Min { get; set; }
        public double OilConsumptionPerHour { get; set; }
        public double OilConsumptionFlown { get; set; }
        public double OilConsumptionDonefly { get; set; }
        public double OilSupplyTotal { get; set; }
        public double OilConsumptionDelta { get; set; }
        public double Oilsupply_Max { get; set; }
        public double Oilsupply_Start { get; set; }
        public double Oilsupplyrun_OilQuantity { get; set; }
        public double Oilsupplyrun_agentClogging { get; set; }
        public double Oilsupplyrun_bearingmax { get; set; }
        public double OilConsumption_bearingmax { get; set; }
        public double OilConsumption_Oilstart { get; set; }
        /// <summary>
        /// The short columns here and in StartingDuration and StoppingDuration hold only
        /// -32768..32767.
        /// </summary>
        public short PressureOilend { get; set; }
        public short PressureOilstart { get; set; }
        /// <summary>
        /// Temperatures are ints, so fractional readings have to be rounded before assignment.
        /// </summary>
        public int Temperature_Max { get; set; }
        public int Temperature_Masla_N { get; set; }
        public int Temperature_Masla_NV { get; set; }
        public int Temperature_Masla_V { get; set; }
        public int Temperature_Min { get; set; }
        public int Temperature_Xv { get; set; }
        public double VibrationTotal { get; set; }
        public double VibrationInFlight { get; set; }
        public double Vibrationrun_fan { get; set; }
        public double Vibrationrun_Max { get; set; }
        public double Vibrationrun_Min { get; set; }
        public double Vibrationrun_Turbine { get; set; }
        public double Vibrationrun_Turbinefreedom { get; set; }
        public int PurgingDuration { get; set; }
        /// <summary>
        /// Non-nullable bools start as false, so an unset flag is stored as false.
        /// </summary>
        public bool IsPurging { get; set; }
        public short StartingDuration { get; set; }
        public bool IsStarted { get; set; }
        public bool IsStopped { get; set; }
        public short StoppingDuration { get; set; }
        /// <summary>
        /// StringLength gives the column a 500-character maximum, and EF validation rejects a
        /// longer string at SaveChanges.
        /// </summary>
        [StringLength(500)] public string Comment { get; set; }

        /// <summary>
        /// Description and MetaData carry no length attribute, so under EF defaults they map to
        /// unbounded text columns.
        /// </summary>
        public string Description { get; set; }

        public string MetaData { get; set; }

        /// <summary>Полёт</summary>
        public virtual Flight Flight { get; set; }
    }
}
