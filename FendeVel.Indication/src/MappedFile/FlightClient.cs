/*
 * Exposes a fixed set of named flight and control-surface parameters held in a memory-mapped
 * store, plus a reader for a recorded trajectory kept in a separate mapped file. Each parameter
 * property looks up its entry through the base class indexer, using its own property name as the
 * key. Each matching Value property reads or writes that entry as a double or bool. Access through
 * both kinds of property is gated on the inherited Enabled flag: when it is false, parameter
 * properties give null, double reads give NaN, bool reads give false and writes are dropped.
 * GetTrajectory does not use the parameter entries; it reads a length-prefixed array of
 * four-double records.
 */
using System.Collections.Generic;

namespace FendeVel.Indication.MappedFile
{
    public class FlightClient : MappedFileClient, Interfaces.IFlightParametersChannel, Interfaces.IFlightDataChannel
    {
        /// <summary>
        /// CallerMemberName makes GetParameter receive the property's own name, so Time looks up
        /// this["Time"]. Renaming any of these properties therefore changes which entry it
        /// resolves. Every get performs a fresh lookup; nothing is cached.
        /// </summary>
        public MappedFileParameter Time => GetParameter();
        public MappedFileParameter Latitude => GetParameter();
        public MappedFileParameter Longitude => GetParameter();
        public MappedFileParameter Altitude => GetParameter();
        public MappedFileParameter Roll => GetParameter();
        public MappedFileParameter Pitch => GetParameter();
        public MappedFileParameter Course => GetParameter();
        public MappedFileParameter VerticalStabilizer => GetParameter();
        public MappedFileParameter GearForward => GetParameter();
        public MappedFileParameter GearLeft => GetParameter();
        public MappedFileParameter GearRight => GetParameter();
        public MappedFileParameter LandingRunwayLatitude => GetParameter();
        public MappedFileParameter LandingRunwayLongitude => GetParameter();
        public MappedFileParameter LandingRunwayCourse => GetParameter();
        public MappedFileParameter LandingRunwayLength => GetParameter();
        public MappedFileParameter AileronLeft => GetParameter();
        public MappedFileParameter AileronRight => GetParameter();
        public MappedFileParameter FlapInnerLeft => GetParameter();
        public MappedFileParameter FlapOuterLeft => GetParameter();
        public MappedFileParameter FlapInnerRight => GetParameter();
        public MappedFileParameter FlapOuterRight => GetParameter();
        public MappedFileParameter SlatInnerLeft => GetParameter();
        public MappedFileParameter SlatOuterLeft => GetParameter();
        public MappedFileParameter SlatInnerRight => GetParameter();
        public MappedFileParameter SlatOuterRight => GetParameter();
        public MappedFileParameter InterceptorOuterLeft => GetParameter();
        public MappedFileParameter InterceptorMiddleLeft => GetParameter();
        public MappedFileParameter InterceptorInnerLeft => GetParameter();
        public MappedFileParameter InterceptorOuterRight => GetParameter();
        public MappedFileParameter InterceptorMiddleRight => GetParameter();
        public MappedFileParameter InterceptorInnerRight => GetParameter();
        public MappedFileParameter AirBrakeInnerLeft => GetParameter();
        public MappedFileParameter AirBrakeOuterLeft => GetParameter();
        public MappedFileParameter AirBrakeInnerRight => GetParameter();
        public MappedFileParameter AirBrakeOuterRight => GetParameter();
        public MappedFileParameter ElevatorLeft => GetParameter();
        public MappedFileParameter ElevatorRight => GetParameter();

        /// <summary>
        /// When disabled, reads return NaN rather than a default number, so callers can tell
        /// missing data from a real 0, and the setter ignores the write instead of throwing.
        /// Enabled is checked first so the wrapper does not call GetDoubleValue on the null that
        /// GetParameter returns while disabled.
        /// </summary>
        public double TimeValue { get => Enabled ? Time.GetDoubleValue() : double.NaN; set { if (Enabled) Time.SetDoubleValue(value); } }
        public double LatitudeValue { get => Enabled ? Latitude.GetDoubleValue() : double.NaN; set { if (Enabled) Latitude.SetDoubleValue(value); } }
        public double LongitudeValue { get => Enabled ? Longitude.GetDoubleValue() : double.NaN; set { if (Enabled) Longitude.SetDoubleValue(value); } }
        public double AltitudeValue { get => Enabled ? Altitude.GetDoubleValue() : double.NaN; set { if (Enabled) Altitude.SetDoubleValue(value); } }
        public double RollValue { get => Enabled ? Roll.GetDoubleValue() : double.NaN; set { if (Enabled) Roll.SetDoubleValue(value); } }
        public double PitchValue { get => Enabled ? Pitch.GetDoubleValue() : double.NaN; set { if (Enabled) Pitch.SetDoubleValue(value); } }
        public double CourseValue { get => Enabled ? Course.GetDoubleValue() : double.NaN; set { if (Enabled) Course.SetDoubleValue(value); } }
        public double VerticalStabilizerValue { get => Enabled ? VerticalStabilizer.GetDoubleValue() : double.NaN; set { if (Enabled) VerticalStabilizer.SetDoubleValue(value); } }
        /// <summary>
        /// The gear flags use &amp;&amp; so a disabled client reports false. Unlike the doubles,
        /// they have no NaN-like marker, so a disabled client cannot be told apart from a real
        /// false reading.
        /// </summary>
        public bool GearForwardValue { get => Enabled && GearForward.GetBoolValue(); set { if (Enabled) GearForward.SetBoolValue(value); } }
        public bool GearLeftValue { get => Enabled && GearLeft.GetBoolValue(); set { if (Enabled) GearLeft.SetBoolValue(value); } }
        public bool GearRightValue { get => Enabled && GearRight.GetBoolValue(); set { if (Enabled) GearRight.SetBoolValue(value); } }
        public double LandingRunwayLatitudeValue { get => Enabled ? LandingRunwayLatitude.GetDoubleValue() : double.NaN; set { if (Enabled) LandingRunwayLatitude.SetDoubleValue(value); } }
        public double LandingRunwayLongitudeValue { get => Enabled ? LandingRunwayLongitude.GetDoubleValue() : double.NaN; set { if (Enabled) LandingRunwayLongitude.SetDoubleValue(value); } }
        public double LandingRunwayCourseValue { get => Enabled ? LandingRunwayCourse.GetDoubleValue() : double.NaN; set { if (Enabled) LandingRunwayCourse.SetDoubleValue(value); } }
        public double LandingRunwayLengthValue { get => Enabled ? LandingRunwayLength.GetDoubleValue() : double.NaN; set { if (Enabled) LandingRunwayLength.SetDoubleValue(value); } }
        public double AileronLeftValue { get => Enabled ? AileronLeft.GetDoubleValue() : double.NaN; set { if (Enabled) AileronLeft.SetDoubleValue(value); } }
        public double AileronRightValue { get => Enabled ? AileronRight.GetDoubleValue() : double.NaN; set { if (Enabled) AileronRight.SetDoubleValue(value); } }
        public double FlapInnerLeftValue { get => Enabled ? FlapInnerLeft.GetDoubleValue() : double.NaN; set { if (Enabled) FlapInnerLeft.SetDoubleValue(value); } }
        public double FlapOuterLeftValue { get => Enabled ? FlapOuterLeft.GetDoubleValue() : double.NaN; set { if (Enabled) FlapOuterLeft.SetDoubleValue(value); } }
        public double FlapInnerRightValue { get => Enabled ? FlapInnerRight.GetDoubleValue() : double.NaN; set { if (Enabled) FlapInnerRight.SetDoubleValue(value); } }
        public double FlapOuterRightValue { get => Enabled ? FlapOuterRight.GetDoubleValue() : double.NaN; set { if (Enabled) FlapOuterRight.SetDoubleValue(value); } }
        public double SlatInnerLeftValue { get => Enabled ? SlatInnerLeft.GetDoubleValue() : double.NaN; set { if (Enabled) SlatInnerLeft.SetDoubleValue(value); } }
        public double SlatOuterLeftValue { get => Enabled ? SlatOuterLeft.GetDoubleValue() : double.NaN; set { if (Enabled) SlatOuterLeft.SetDoubleValue(value); } }
        public double SlatInnerRightValue { get => Enabled ? SlatInnerRight.GetDoubleValue() : double.NaN; set { if (Enabled) SlatInnerRight.SetDoubleValue(value); } }
        public double SlatOuterRightValue { get => Enabled ? SlatOuterRight.GetDoubleValue() : double.NaN; set { if (Enabled) SlatOuterRight.SetDoubleValue(value); } }
        public double InterceptorOuterLeftValue { get => Enabled ? InterceptorOuterLeft.GetDoubleValue() : double.NaN; set { if (Enabled) InterceptorOuterLeft.SetDoubleValue(value); } }
        public double InterceptorMiddleLeftValue { get => Enabled ? InterceptorMiddleLeft.GetDoubleValue() : double.NaN; set { if (Enabled) InterceptorMiddleLeft.SetDoubleValue(value); } }
        public double InterceptorInnerLeftValue { get => Enabled ? InterceptorInnerLeft.GetDoubleValue() : double.NaN; set { if (Enabled) InterceptorInnerLeft.SetDoubleValue(value); } }
        public double InterceptorOuterRightValue { get => Enabled ? InterceptorOuterRight.GetDoubleValue() : double.NaN; set { if (Enabled) InterceptorOuterRight.SetDoubleValue(value); } }
        public double InterceptorMiddleRightValue { get => Enabled ? InterceptorMiddleRight.GetDoubleValue() : double.NaN; set { if (Enabled) InterceptorMiddleRight.SetDoubleValue(value); } }
        public double InterceptorInnerRightValue { get => Enabled ? InterceptorInnerRight.GetDoubleValue() : double.NaN; set { if (Enabled) InterceptorInnerRight.SetDoubleValue(value); } }
        public double AirBrakeInnerLeftValue { get => Enabled ? AirBrakeInnerLeft.GetDoubleValue() : double.NaN; set { if (Enabled) AirBrakeInnerLeft.SetDoubleValue(value); } }
        public double AirBrakeOuterLeftValue { get => Enabled ? AirBrakeOuterLeft.GetDoubleValue() : double.NaN; set { if (Enabled) AirBrakeOuterLeft.SetDoubleValue(value); } }
        public double AirBrakeInnerRightValue { get => Enabled ? AirBrakeInnerRight.GetDoubleValue() : double.NaN; set { if (Enabled) AirBrakeInnerRight.SetDoubleValue(value); } }
        public double AirBrakeOuterRightValue { get => Enabled ? AirBrakeOuterRight.GetDoubleValue() : double.NaN; set { if (Enabled) AirBrakeOuterRight.SetDoubleValue(value); } }
        public double ElevatorLeftValue { get => Enabled ? ElevatorLeft.GetDoubleValue() : double.NaN; set { if (Enabled) ElevatorLeft.SetDoubleValue(value); } }
        public double ElevatorRightValue { get => Enabled ? ElevatorRight.GetDoubleValue() : double.NaN; set { if (Enabled) ElevatorRight.SetDoubleValue(value); } }

        /// <summary>
        /// Passes the name straight to the base class. This class adds no fields of its own; all
        /// parameter access goes through the base indexer.
        /// </summary>
        public FlightClient(string Name) : base(Name) { }

        /// <summary>
        /// The null default is only a placeholder that the compiler replaces with the calling
        /// member's name. If this were called without an argument from an ordinary method, it would
        /// receive that method's name instead. While disabled, it returns null without touching the
        /// indexer.
        /// </summary>
        private MappedFileParameter GetParameter([System.Runtime.CompilerServices.CallerMemberName] string ParameterName = null) => Enabled ? this[ParameterName] : null;



        /// <summary>
        /// This is an iterator method: nothing runs, and the mapped file is not opened, until the
        /// first MoveNext, so a failure to open the map surfaces then rather than at the call. The
        /// map and its views stay open until enumeration finishes or the enumerator is disposed, so
        /// a foreach that exits early still releases them. Unlike the parameter properties, this
        /// method does not check Enabled.
        /// </summary>
        public IEnumerable<(double Time, double Latitude, double Longitude, double Altitude)> GetTrajectory()
        {
            // Opens an already existing map whose name is the Name member plus "/Trajectory", so
            // Name "Sim1" gives "Sim1/Trajectory". It never creates the map, so something else
            // must have created it first; otherwise OpenExisting throws.
            using (var parametersFile = System.IO.MemoryMappedFiles.MemoryMappedFile.OpenExisting(Name + "/Trajectory"))
            {
                long dataLength;
                // The first 8 bytes hold an Int64 byte count for the record data that follows.
                // That count is read through a small accessor, which is disposed before the data
                // view is created.
                using (var header = parametersFile.CreateViewAccessor(0, 8))
                    dataLength = header.ReadInt64(0);
                // The data view starts right after the 8-byte header and spans exactly the
                // declared length, so any bytes past that length in a larger map are not read.
                using (var viewStream = parametersFile.CreateViewStream(8, dataLength))
                {
                    // Each record is four 8-byte doubles, 32 bytes in all. Integer division drops
                    // a trailing partial record: a length of 100 gives 3 records and leaves 4
                    // bytes unread, and a length of 0 gives an empty sequence.
                    long blockCount = dataLength / 32;
                    using (var reader = new System.IO.BinaryReader(viewStream))
                        for (int i = 0; i < blockCount; i++)
                            yield return (reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
                }
            }
        }
    }
}
