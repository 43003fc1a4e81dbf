/*
 * Computes, for every index of the recording, a mass-weighted mean arm expressed as a percentage
 * of __CAX, using only the fuel quantity series. Calculate scans the fuel quantity in steps of 60
 * until it exceeds 1.0, then reads gross weight, fuel quantity and the Xt attribute 64 steps
 * later. The private Initialize turns those into a dry weight and a dry arm. GetXt and GetXtCAX
 * share those two fields and _IsInitialized, combining the dry part with a fuel arm interpolated
 * from __FuelToXt. The public Initialize must run before Calculate, because it supplies the
 * container and the catalog.
 */
using FendeVel.ContainerCore;
using FendeVel.ExpressCore;

namespace DllBased
{
    public class Calculator : IDllBasedParameterCalculator
    {
        private const double __FuelDensity = 0.785; // [kg/l], WELVOTEC FCOM (JAA/EASA) 28.2.20
        private const double __CAX = 3.0632; // [m], WELVOTEC Weights&Balance Record, 08/11/2012
        private const double __RefPointDistanceToLeadingEdge = 14.6818; // [m], WELVOTEC Weights&Balance Record, 08/11/2012

        /// <summary>
        /// Dry weight in kg and its arm, set by the private Initialize on each Calculate and read
        /// by GetXt.
        /// </summary>
        private double _DryWeight = 0.0;
        private double _DryXt = 0.0;
        /// <summary>
        /// While false, GetXt and GetXtCAX return 0.0, so a failed range check gives an all-zero
        /// output series.
        /// </summary>
        private bool _IsInitialized = false;

        private AlgorithmsParametersCatalog _Algorithms;
        private ParametersContainer _DPC;
        private Parameter _CalculatingParameter;

        public bool Initialize(Parameter Parameter, ParametersContainer DPC)
        {
            _CalculatingParameter = Parameter;
            _DPC = DPC;
            _Algorithms = new AlgorithmsParametersCatalog(DPC); //Declaring of algorithms parameter catalog...
            // Matches Calculate, which adds one value for each integer index below MaxSeconds.
            _CalculatingParameter.Frequency = 1.0;

            return true;
        }

        public void Calculate()
        {
            _DPC.ReadParams(_Algorithms.Fuel_Quantity, _Algorithms.Gross_Weight, _Algorithms.Nose_Gear_WOW,
                _Algorithms.GroundSpeed);

            // Search for initial values, until takeoff
            double InitialSec = 0;
            // The break stops the scan once it passes MaxSeconds, so a record whose fuel never
            // exceeds 1.0 cannot loop forever.
            while (_Algorithms.Fuel_Quantity[InitialSec] <= 1.0)
            {
                InitialSec += 60;
                if (InitialSec > _DPC.MaxSeconds)
                {
                    break;
                }

                _IsInitialized = false;
            }

            // The call with three doubles resolves to the private Initialize overload, not the
            // interface method.
            InitialSec += 64;
            Initialize(_Algorithms.Gross_Weight[InitialSec], _Algorithms.Fuel_Quantity[InitialSec],
                _DPC.Attributes.Xt);

            using (RegistrationSequence.DataLoader Calculated = _CalculatingParameter.LoadData(_DPC.MaxSeconds))
            {
                // Each output value depends only on the fuel quantity at that index; gross weight
                // is read just once, at the initialisation point.
                for (var i = 0; i < _DPC.MaxSeconds; i++)
                {
                    var Gfuel = _Algorithms.Fuel_Quantity[i];
                    Calculated.Add(i, GetXtCAX(Gfuel));
                }
            }
        }

        private void Initialize(double InitialG, double InitialGFuel, double InitialXtCAX)
        {
            // The range check runs on the raw inputs before unit conversion: weight and fuel in
            // pounds, Xt as a percentage from 0 to 100.
            _IsInitialized = InitialG >= 10000 && InitialG <= 100000 && InitialGFuel >= 100.0 &&
                             InitialGFuel <= 100000.0 && InitialXtCAX >= 0.0 && InitialXtCAX <= 100.0;
            InitialG = InitialG / 2.20462; // type conversion: [lb] => [kg]
            InitialGFuel = InitialGFuel / 2.20462; // type conversion: [lb] => [kg]

            // Converts the percentage to a length; for example, 25 gives 25 * 3.0632 / 100 +
            // 14.6818 = 15.4476.
            var InitialXt = InitialXtCAX * __CAX / 100.0 + __RefPointDistanceToLeadingEdge;

            _DryWeight = InitialG - InitialGFuel;
            // A dry weight outside 0 to 50000 kg marks the data unusable, which zeroes every
            // output.
            if (_DryWeight < 0.0 || _DryWeight > 50000.0)
            {
                _DryWeight = 1000.0; // empty tank, so as to reduce gross error influence
                _IsInitialized = false;
            }

            // Subtracting the fuel moment from the total moment and dividing by the dry weight
            // gives the dry arm, so GetXt at the initial fuel mass returns InitialXt again.
            _DryXt = (InitialG * InitialXt - InitialGFuel * GetFuelXt(InitialGFuel)) / _DryWeight;
        }


        /// <summary>
        /// Rows are {volume, arm} pairs in strictly descending volume order, which the scan in
        /// GetFuelXt relies on.
        /// </summary>
        private static readonly double[,] __FuelToXt =
        {
            { 15775, 14.882 }, { 15700, 14.886 }, { 15600, 14.894 }, { 15500, 14.9 },
            { 15400, 14.908 }, { 15300, 14.914 }, { 15200, 14.921 }, { 15100, 14.928 },
            { 15000, 14.935 }, { 14900, 14.941 }, { 14800, 14.95 }, { 14700, 14.955 },
            { 14600, 14.96 }, { 14500, 14.97 }, { 14400, 14.976 }, { 14300, 14.981 },
            { 14200, 14.99 }, { 14100, 14.998 }, { 14000, 15.005 }, { 13900, 15.013 },
            { 13800, 15.022 }, { 13700, 15.03 }, { 13600, 15.039 }, { 13500, 15.045 },
            { 13400, 15.052 }, { 13300, 15.06 }, { 13200, 15.069 }, { 13100, 15.078 },
            { 13000, 15.087 }, { 12900, 15.096 }, { 12800, 15.105 }, { 12700, 15.114 },
            { 12600, 15.123 }, { 12500, 15.132 }, { 12400, 15.142 }, { 12300, 15.152 },
            { 12200, 15.161 }, { 12100, 15.17 }, { 12000, 15.18 }, { 11900, 15.19 },
            { 11800, 15.2 }, { 11700, 15.211 }, { 11600, 15.222 }, { 11500, 15.232 },
            { 11400, 15.242 }, { 11300, 15.252 }, { 11200, 15.263 }, { 11100, 15.275 },
            { 11000, 15.285 }, { 10900, 15.298 }, { 10800, 15.307 }, { 10700, 15.318 },
            { 10600, 15.326 }, { 10500, 15.334 }, { 10400, 15.345 }, { 10300, 15.355 },
            { 10200, 15.365 }, { 10100, 15.378 }, { 10000, 15.389 }, { 9900, 15.4 },
            { 9800, 15.411 }, { 9700, 15.422 }, { 9600, 15.435 }, { 9500, 15.447 },
            { 9400, 15.46 }, { 9300, 15.472 }, { 9200, 15.488 }, { 9100, 15.5 },
            { 9000, 15.515 }, { 8900, 15.53 }, { 8800, 15.544 }, { 8700, 15.56 },
            { 8600, 15.573 }, { 8500, 15.585 }, { 8400, 15.6 }, { 8300, 15.62 },
            { 8200, 15.637 }, { 8100, 15.653 }, { 8000, 15.672 }, { 7900, 15.688 },
            { 7800, 15.708 }, { 7700, 15.721 }, { 7600, 15.742 }, { 7500, 15.758 },
            { 7400, 15.78 }, { 7300, 15.798 }, { 7200, 15.82 }, { 7100, 15.842 },
            { 7000, 15.863 }, { 6900, 15.885 }, { 6800, 15.905 }, { 6700, 15.928 },
            { 6600, 15.945 }, { 6500, 15.982 }, { 6400, 15.993 }, { 6300, 16.018 },
            { 6280, 16.024 }, { 6200, 16.005 }, { 6100, 15.975 }, { 6000, 15.946 },
            { 5900, 15.92 }, { 5800, 15.895 }, { 5700, 15.865 }, { 5600, 15.842 },
            { 5500, 15.82 }, { 5400, 15.795 }, { 5300, 15.76 }, { 5200, 15.747 },
            { 5100, 15.724 }, { 5000, 15.698 }, { 4900, 15.678 }, { 4800, 15.655 },
            { 4700, 15.635 }, { 4600, 15.615 }, { 4500, 15.597 }, { 4400, 15.575 },
            { 4300, 15.555 }, { 4200, 15.534 }, { 4100, 15.515 }, { 4000, 15.495 },
            { 3900, 15.475 }, { 3800, 15.45 }, { 3700, 15.429 }, { 3600, 15.404 },
            { 3500, 15.388 }, { 3400, 15.36 }, { 3300, 15.337 }, { 3200, 15.315 },
            { 3100, 15.294 }, { 3000, 15.27 }, { 2900, 15.268 }, { 2800, 15.265 },
            { 2700, 15.262 }, { 2600, 15.26 }, { 2500, 15.258 }, { 2400, 15.257 },
            { 2300, 15.256 }, { 2200, 15.255 }, { 2100, 15.255 }, { 2000, 15.254 },
            { 1900, 15.254 }, { 1800, 15.253 }, { 1700, 15.253 }, { 1600, 15.252 },
            { 1500, 15.251 }, { 1400, 15.255 }, { 1300, 15.259 }, { 1200, 15.263 },
            { 1100, 15.268 }, { 1000, 15.27 }, { 900, 15.273 }, { 800, 15.278 },
            { 700, 15.282 }, { 600, 15.31 }, { 500, 15.355 }, { 400, 15.41 },
            { 300, 15.494 }, { 200, 15.5 }, { 100, 15.505 }
        };


        /// <summary>
        /// Takes fuel mass in kg, converts it to volume and interpolates the arm linearly between
        /// neighbouring rows; for example, 7850 kg gives 10000 l, which lands exactly on that row
        /// and returns 15.389.
        /// </summary>
        private static double GetFuelXt(double Gfuel)
        {
            // [kg]

            var Vf = Gfuel / __FuelDensity; // volume of Fuel in litres]

            // Volumes at or above the first row are clamped to its arm instead of being
            // extrapolated.
            if (Vf >= __FuelToXt[0, 0])
            {
                return __FuelToXt[0, 1];
            }

            var i = 0;
            // The loop stops at the first row whose volume is not above Vf. Because Vf is below
            // the first row here, i ends at 1 or more, so i - 1 is always a valid index. Volumes
            // below the last row stop at the last index and are extrapolated from the last two
            // rows.
            while (i < __FuelToXt.GetUpperBound(0) && Vf < __FuelToXt[i, 0])
            {
                i++;
            }

            var k1 = __FuelToXt[i - 1, 1];
            var k2 = __FuelToXt[i, 1];
            var v1 = __FuelToXt[i - 1, 0];
            var v2 = __FuelToXt[i, 0];

            return k1 + (k2 - k1) / (v2 - v1) * (Vf - v1);
        }

        private double GetXt(double Gfuel)
        {
            // [kg]
            if (!_IsInitialized)
            {
                return 0.0;
            }

            // Returns the mass-weighted mean of the fuel arm and the dry arm.
            return (Gfuel * GetFuelXt(Gfuel) + _DryWeight * _DryXt) / (_DryWeight + Gfuel);
        }

        private double GetXtCAX(double Gfuel)
        {
            // [kg]
            if (!_IsInitialized)
            {
                return 0.0;
            }

            // Gfuel arrives in pounds, as the raw series does. The step reverses the
            // percentage-to-length conversion in the private Initialize, so an arm of 15.4476 maps
            // back to 25.
            return (GetXt(Gfuel / 2.20462) - __RefPointDistanceToLeadingEdge) * 100.0 / __CAX;
        }
    }
}
