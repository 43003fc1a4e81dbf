/*
 * Publishes a fixed set of flight values through a named shared-memory block built by
 * MappedFileServer, plus a second block that holds a whole trajectory. The constructor registers
 * each of its parameters with Create, so the base Start can lay out the name header and one 8-byte
 * value slot per name. Parameters can't be added once the server has a file. Typed properties then
 * read and write those slots, but only while Enabled is true, and give NaN or false otherwise.
 * SetTrajectory replaces a separate block named after the server with a "/Trajectory" suffix, and
 * Dispose releases that block after the base cleanup.
 */
using FendeVel.Indication.MappedFile.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;

namespace FendeVel.Indication.MappedFile
{
	/// <summary>
	/// Serves IFlightParametersChannel through the Time to Course parameters and their matching
	/// Value properties; every other parameter is an extra member of this class only.
	/// </summary>
	public class FlightServer : MappedFileServer, IFlightParametersChannel
	{
		/// <summary>
		/// A second mapping, separate from the base parameter file. It stays null until the first
		/// SetTrajectory call and is replaced by each later call. Keeping it open after a call is
		/// what keeps the named block available to other processes once the writer is gone.
		/// </summary>
		private MemoryMappedFile _Trajectory;

		#region Параметры

		/// <summary>
		/// Created in the constructor under names equal to the property names, so a client's lookup
		/// by name, such as "Altitude", reaches the same slot.
		/// </summary>
		public MappedFileParameter Time { get; }
		public MappedFileParameter Latitude { get; }
		public MappedFileParameter Longitude { get; }
		public MappedFileParameter Altitude { get; }
		public MappedFileParameter Roll { get; }
		public MappedFileParameter Pitch { get; }
		public MappedFileParameter Course { get; }
		public MappedFileParameter VerticalStabilizer { get; }
		public MappedFileParameter GearForward { get; }
		public MappedFileParameter GearLeft { get; }
		public MappedFileParameter GearRight { get; }

		public MappedFileParameter LandingRunwayLatitude { get; }
		public MappedFileParameter LandingRunwayLongitude { get; }
		public MappedFileParameter LandingRunwayCourse { get; }
		public MappedFileParameter LandingRunwayLength { get; }

		public MappedFileParameter AileronLeft { get; }
		public MappedFileParameter AileronRight { get; }
		public MappedFileParameter FlapInnerLeft { get; }
		public MappedFileParameter FlapOuterLeft { get; }
		public MappedFileParameter FlapInnerRight { get; }
		public MappedFileParameter FlapOuterRight { get; }
		public MappedFileParameter SlatInnerLeft { get; }
		public MappedFileParameter SlatOuterLeft { get; }
		public MappedFileParameter SlatInnerRight { get; }
		public MappedFileParameter SlatOuterRight { get; }
		public MappedFileParameter InterceptorOuterLeft { get; }
		public MappedFileParameter InterceptorMiddleLeft { get; }
		public MappedFileParameter InterceptorInnerLeft { get; }
		public MappedFileParameter InterceptorOuterRight { get; }
		public MappedFileParameter InterceptorMiddleRight { get; }
		public MappedFileParameter InterceptorInnerRight { get; }
		public MappedFileParameter AirBrakeInnerLeft { get; }
		public MappedFileParameter AirBrakeOuterLeft { get; }
		public MappedFileParameter AirBrakeInnerRight { get; }
		public MappedFileParameter AirBrakeOuterRight { get; }
		public MappedFileParameter ElevatorLeft { get; }
		public MappedFileParameter ElevatorRight { get; }

		#endregion

		#region Значения параметров

		/// <summary>
		/// Each value property below follows one pattern. With Enabled false, a read gives NaN and
		/// a write is ignored without an exception, so a caller can't tell a disabled channel from
		/// a stored NaN.
		/// </summary>
		public double TimeValue
		{
			get => Enabled ? Time.GetDoubleValue() : double.NaN;
			set { if (Enabled) Time.SetDoubleValue(value); }
		}
		public double LatitudeValue
		{
			get => Enabled ? Latitude.GetDoubleValue() : double.NaN;
			set { if (Enabled) Latitude.SetDoubleValue(value); }
		}
		public double LongitudeValue
		{
			get => Enabled ? Longitude.GetDoubleValue() : double.NaN;
			set { if (Enabled) Longitude.SetDoubleValue(value); }
		}
		public double AltitudeValue
		{
			get => Enabled ? Altitude.GetDoubleValue() : double.NaN;
			set { if (Enabled) Altitude.SetDoubleValue(value); }
		}
		public double RollValue
		{
			get => Enabled ? Roll.GetDoubleValue() : double.NaN;
			set { if (Enabled) Roll.SetDoubleValue(value); }
		}
		public double PitchValue
		{
			get => Enabled ? Pitch.GetDoubleValue() : double.NaN;
			set { if (Enabled) Pitch.SetDoubleValue(value); }
		}
		public double CourseValue
		{
			get => Enabled ? Course.GetDoubleValue() : double.NaN;
			set { if (Enabled) Course.SetDoubleValue(value); }
		}
		public double VerticalStabilizerValue
		{
			get => Enabled ? VerticalStabilizer.GetDoubleValue() : double.NaN;
			set { if (Enabled) VerticalStabilizer.SetDoubleValue(value); }
		}
		/// <summary>
		/// The gear flags use the bool accessors instead of doubles. With Enabled false they read
		/// as false, the same as a stored false.
		/// </summary>
		public bool GearForwardDown
		{
			get => Enabled ? GearForward.GetBoolValue() : false;
			set { if (Enabled) GearForward.SetBoolValue(value); }
		}
		public bool GearLeftDown
		{
			get => Enabled ? GearLeft.GetBoolValue() : false;
			set { if (Enabled) GearLeft.SetBoolValue(value); }
		}
		public bool GearRightDown
		{
			get => Enabled ? GearRight.GetBoolValue() : false;
			set { if (Enabled) GearRight.SetBoolValue(value); }
		}
		public double LandingRunwayLatitudeValue
		{
			get => Enabled ? LandingRunwayLatitude.GetDoubleValue() : double.NaN;
			set { if (Enabled) LandingRunwayLatitude.SetDoubleValue(value); }
		}
		public double LandingRunwayLongitudeValue
		{
			get => Enabled ? LandingRunwayLongitude.GetDoubleValue() : double.NaN;
			set { if (Enabled) LandingRunwayLongitude.SetDoubleValue(value); }
		}
		public double LandingRunwayCourseValue
		{
			get => Enabled ? LandingRunwayCourse.GetDoubleValue() : double.NaN;
			set { if (Enabled) LandingRunwayCourse.SetDoubleValue(value); }
		}
		public double LandingRunwayLengthValue
		{
			get => Enabled ? LandingRunwayLength.GetDoubleValue() : double.NaN;
			set { if (Enabled) LandingRunwayLength.SetDoubleValue(value); }
		}
		/// <summary>
		/// Control-surface positions use the same Enabled gate and 8-byte double slots as the
		/// flight values above.
		/// </summary>
		public double AileronLeftValue
		{
			get => Enabled ? AileronLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) AileronLeft.SetDoubleValue(value); }
		}
		public double AileronRightValue
		{
			get => Enabled ? AileronRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) AileronRight.SetDoubleValue(value); }
		}
		public double FlapInnerLeftValue
		{
			get => Enabled ? FlapInnerLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) FlapInnerLeft.SetDoubleValue(value); }
		}
		public double FlapOuterLeftValue
		{
			get => Enabled ? FlapOuterLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) FlapOuterLeft.SetDoubleValue(value); }
		}
		public double FlapInnerRightValue
		{
			get => Enabled ? FlapInnerRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) FlapInnerRight.SetDoubleValue(value); }
		}
		public double FlapOuterRightValue
		{
			get => Enabled ? FlapOuterRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) FlapOuterRight.SetDoubleValue(value); }
		}
		public double SlatInnerLeftValue
		{
			get => Enabled ? SlatInnerLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) SlatInnerLeft.SetDoubleValue(value); }
		}
		public double SlatOuterLeftValue
		{
			get => Enabled ? SlatOuterLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) SlatOuterLeft.SetDoubleValue(value); }
		}
		public double SlatInnerRightValue
		{
			get => Enabled ? SlatInnerRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) SlatInnerRight.SetDoubleValue(value); }
		}
		public double SlatOuterRightValue
		{
			get => Enabled ? SlatOuterRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) SlatOuterRight.SetDoubleValue(value); }
		}
		public double InterceptorOuterLeftValue
		{
			get => Enabled ? InterceptorOuterLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) InterceptorOuterLeft.SetDoubleValue(value); }
		}
		public double InterceptorMiddleLeftValue
		{
			get => Enabled ? InterceptorMiddleLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) InterceptorMiddleLeft.SetDoubleValue(value); }
		}
		public double InterceptorInnerLeftValue
		{
			get => Enabled ? InterceptorInnerLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) InterceptorInnerLeft.SetDoubleValue(value); }
		}
		public double InterceptorOuterRightValue
		{
			get => Enabled ? InterceptorOuterRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) InterceptorOuterRight.SetDoubleValue(value); }
		}
		public double InterceptorMiddleRightValue
		{
			get => Enabled ? InterceptorMiddleRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) InterceptorMiddleRight.SetDoubleValue(value); }
		}
		public double InterceptorInnerRightValue
		{
			get => Enabled ? InterceptorInnerRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) InterceptorInnerRight.SetDoubleValue(value); }
		}
		public double AirBrakeInnerLeftValue
		{
			get => Enabled ? AirBrakeInnerLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) AirBrakeInnerLeft.SetDoubleValue(value); }
		}
		public double AirBrakeOuterLeftValue
		{
			get => Enabled ? AirBrakeOuterLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) AirBrakeOuterLeft.SetDoubleValue(value); }
		}
		public double AirBrakeInnerRightValue
		{
			get => Enabled ? AirBrakeInnerRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) AirBrakeInnerRight.SetDoubleValue(value); }
		}
		public double AirBrakeOuterRightValue
		{
			get => Enabled ? AirBrakeOuterRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) AirBrakeOuterRight.SetDoubleValue(value); }
		}
		public double ElevatorLeftValue
		{
			get => Enabled ? ElevatorLeft.GetDoubleValue() : double.NaN;
			set { if (Enabled) ElevatorLeft.SetDoubleValue(value); }
		}
		public double ElevatorRightValue
		{
			get => Enabled ? ElevatorRight.GetDoubleValue() : double.NaN;
			set { if (Enabled) ElevatorRight.SetDoubleValue(value); }
		}

		#endregion

		/// <summary>
		/// Registers 37 parameters before any Start, which is required because Create throws once
		/// the base has a file; a repeated name would also throw. The longest name is 22 UTF-8
		/// bytes ("InterceptorMiddleRight"), so the base Start makes a header of (22+4)*37+8 = 970
		/// bytes and 37*8 = 296 value bytes, for a file of 8+970+296 = 1274 bytes.
		/// </summary>
		public FlightServer(string Name) : base(Name)
		{
			// Each Create call rejects an empty or repeated name and a started server before
			// adding the parameter to the base dictionary. The returned object is the same one the
			// base indexer later returns for that name.
			Time = Create("Time");
			Latitude = Create("Latitude");
			Longitude = Create("Longitude");
			Altitude = Create("Altitude");
			Roll = Create("Roll");
			Pitch = Create("Pitch");
			Course = Create("Course");
			VerticalStabilizer = Create("VerticalStabilizer");
			GearForward = Create("GearForward");
			GearLeft = Create("GearLeft");
			GearRight = Create("GearRight");
			LandingRunwayLatitude = Create("LandingRunwayLatitude");
			LandingRunwayLongitude = Create("LandingRunwayLongitude");
			LandingRunwayCourse = Create("LandingRunwayCourse");
			LandingRunwayLength = Create("LandingRunwayLength");
			AileronLeft = Create("AileronLeft");
			AileronRight = Create("AileronRight");
			FlapInnerLeft = Create("FlapInnerLeft");
			FlapOuterLeft = Create("FlapOuterLeft");
			FlapInnerRight = Create("FlapInnerRight");
			FlapOuterRight = Create("FlapOuterRight");
			SlatInnerLeft = Create("SlatInnerLeft");
			SlatOuterLeft = Create("SlatOuterLeft");
			SlatInnerRight = Create("SlatInnerRight");
			SlatOuterRight = Create("SlatOuterRight");
			InterceptorOuterLeft = Create("InterceptorOuterLeft");
			InterceptorMiddleLeft = Create("InterceptorMiddleLeft");
			InterceptorInnerLeft = Create("InterceptorInnerLeft");
			InterceptorOuterRight = Create("InterceptorOuterRight");
			InterceptorMiddleRight = Create("InterceptorMiddleRight");
			InterceptorInnerRight = Create("InterceptorInnerRight");
			AirBrakeInnerLeft = Create("AirBrakeInnerLeft");
			AirBrakeOuterLeft = Create("AirBrakeOuterLeft");
			AirBrakeInnerRight = Create("AirBrakeInnerRight");
			AirBrakeOuterRight = Create("AirBrakeOuterRight");
			ElevatorLeft = Create("ElevatorLeft");
			ElevatorRight = Create("ElevatorRight");
		}

		/// <summary>
		/// Copies the sequence into an array, so it is enumerated only here and its length is known
		/// before the block is sized.
		/// </summary>
		public void SetTrajectory(IEnumerable<(double Time, double Latitude, double Longitude, double Altitude)> TrajectoryPoints)
		{
			SetTrajectory(TrajectoryPoints.ToArray());
		}

		/// <summary>
		/// Writes the trajectory block: the 8-byte length of the points, then 32 bytes per point
		/// (time, latitude, longitude, altitude as doubles). For example, 3 points give 32*3+8 = 104
		/// bytes. An empty array still gives an 8-byte block that holds only the length 0.
		/// </summary>
		public void SetTrajectory((double Time, double Latitude, double Longitude, double Altitude)[] Points)
		{
			var Length = Points.Length;

			var Size = 32 * Length + 8;

			// The previous block is released first, so the new one gets this call's size.
			// CreateOrOpen attaches to an existing block of this name if one exists, instead of
			// creating a new one.
			_Trajectory?.Dispose();
			_Trajectory = MemoryMappedFile.CreateOrOpen(Name + "/Trajectory", Size);

			// The view covers exactly Size bytes from offset 0. Disposing the writer at the end of
			// the method also disposes the view stream, while _Trajectory itself stays open.
			using var TrajectoryWriter = new BinaryWriter(_Trajectory.CreateViewStream(0L, Size));

			// The points' length, as the reader reads it, is written as a long so it fills exactly
			// the 8-byte prefix counted in Size.
			TrajectoryWriter.Write((long) (Size - 8));

			// Writes each point's four doubles in tuple order, 8 bytes apiece, so point i starts
			// at byte 8 + 32*i. For example, the second point starts at byte 40.
			foreach (var (Time, Latitude, Longitude, Altitude) in Points)
			{
				TrajectoryWriter.Write(Time);
				TrajectoryWriter.Write(Latitude);
				TrajectoryWriter.Write(Longitude);
				TrajectoryWriter.Write(Altitude);
			}
		}

		/// <summary>
		/// Runs the base cleanup first. It then releases the trajectory block only when Disposing
		/// is true, so the false path leaves that managed object untouched.
		/// </summary>
		protected override void Dispose(bool Disposing)
		{
			base.Dispose(Disposing);

			if (!Disposing)
				return;

			// The null check covers a server on which SetTrajectory was never called.
			_Trajectory?.Dispose();
		}
	}
}
