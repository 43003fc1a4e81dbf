using System;

namespace FendeVel.Indication
{
	/// <summary>
	/// Значение определённого параметра
	/// в определённый момент времени.
	/// </summary>
	public readonly struct ValueInfo : IEquatable<ValueInfo>
	{
		/// <summary>
		/// Время, к которому отсчитывается значение параметра.
		/// </summary>
		public Double Time { get; }

		/// <summary>
		/// Значение параметра.
		/// </summary>
		public Double Value { get; }

		public ValueInfo(Double time, Double value)
		{
			Time = time;
			Value = value;
		}

		public void Deconstruct(out Double time, out Double value)
		{
			time = Time;
			value = Value;
		}

		public override String ToString()
		{
			return string.Format("{0}:{1}", Time, Value);
		}

		public Boolean Equals(ValueInfo other)
		{
			// Double.Equals treats NaN as equal to NaN, so a pair holding NaN still equals itself.
			return Time.Equals(other.Time) &&
				Value.Equals(other.Value);
		}

		public override Boolean Equals(Object obj)
		{
			return (obj is ValueInfo p && Equals(p));
		}

		public override Int32 GetHashCode()
		{
			unchecked
			{
				// Multiplying Time keeps swapped pairs such as (1,2) and (2,1) usually hashing
				// apart; overflow wraps.
				return (Time.GetHashCode() * 397 ^ Value.GetHashCode());
			}
		}
	}
}
