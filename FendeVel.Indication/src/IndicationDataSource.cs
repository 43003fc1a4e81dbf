using System.ComponentModel;
// ReSharper disable UnusedMemberInSuper.Global

namespace FendeVel.Indication
{
	/// <summary>
	/// Source of named parameters, optionally shifted in time.
	/// </summary>
	public interface IParameterSource
	{
		/// <summary>
		///   Данные об указанном по имени параметре
		/// </summary>
		IParameter this[string Name] { get; }
		/// <summary>
		///   Данные об указанном по имени параметре смещённые на указанноее время
		/// </summary>
		IParameter this[string Name, double TimeOffset] { get; }
	}

	/// <summary>
	/// Raises change notifications so bound displays can refresh.
	/// </summary>
	public interface IParameter : INotifyPropertyChanged
	{
		string Name { get; }
		double Value { get; }
	}
}
