namespace FendeVel.Indication
{
    /// <summary>Положение и курс воздушного судна в момент времени</summary>
    public readonly struct TraectoryValue
    {
        /// <summary>Широта, градусы</summary>
        public double Latitude { get; }

        /// <summary>Долгота, градусы</summary>
        public double Longitude { get; }

        /// <summary>Курс, градусы</summary>
        public double Course { get; }

        public TraectoryValue(double Latitude, double Longitude, double Course)
        {
            this.Latitude = Latitude;
            this.Longitude = Longitude;
            this.Course = Course;
        }
    }
}
