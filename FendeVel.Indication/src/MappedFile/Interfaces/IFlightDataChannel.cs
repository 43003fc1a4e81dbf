// ReSharper disable UnusedMemberInSuper.Global

namespace FendeVel.Indication.MappedFile.Interfaces
{
	/// <summary>
	///   Интерфейс канала данных срез траектории
	/// </summary>
	public interface IFlightDataChannel
	{
		/// <summary>
		/// Minimal trajectory slice as plain values.
		/// </summary>
		double TimeValue { get; set; }
		double LatitudeValue { get; set; }
		double LongitudeValue { get; set; }
		double AltitudeValue { get; set; }
		double RollValue { get; set; }
		double PitchValue { get; set; }
		double CourseValue { get; set; }
	}

	/// <summary>
	///   Интерфейс канала данных среза траектории и текущих параметров
	/// </summary>
	public interface IFlightParametersChannel : IFlightDataChannel
	{
		/// <summary>
		/// Parameter objects behind the slice values, for direct slot access.
		/// </summary>
		MappedFileParameter Time { get; }
		MappedFileParameter Latitude { get; }
		MappedFileParameter Longitude { get; }
		MappedFileParameter Altitude { get; }
		MappedFileParameter Roll { get; }
		MappedFileParameter Pitch { get; }
		MappedFileParameter Course { get; }
	}
}
