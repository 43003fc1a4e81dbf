/*
 * Lets a trajectory sample deconstruct into a map location and a course wrapped to non-negative
 * degrees.
 */
using MapControl;
using FendeVel.Utilities;

namespace FendeVel.Indication
{
	internal static class TraectoryValueExtensions
	{
		public static void Deconstruct(this TraectoryValue value, out Location Location, out double Course)
		{
			Location = new Location(value.Latitude, value.Longitude);
			var course = value.Course;
			// Negative courses wrap once, so -90 becomes 270; non-negative values pass unchanged.
			Course  = course < 0 ? 360 + course : course;
		}
	}
}
