using System;
using System.Diagnostics;

namespace FendeVel.Export.Classes
{
    /// <summary>
    /// Прогресс, передающий значения дальше не чаще одного раза за заданный интервал
    /// (промежуточные значения отбрасываются)
    /// </summary>
    public class SlowedProgress<T> : IProgress<T>
    {
        private readonly Action<T> _Handler;
        private readonly long _IntervalMs;
        private readonly Stopwatch _Timer = new Stopwatch();
        private readonly object _Lock = new object();

        /// <param name="Handler">Получатель значений</param>
        /// <param name="IntervalMs">Минимальный интервал между передачами, мс</param>
        public SlowedProgress(Action<T> Handler, int IntervalMs)
        {
            _Handler = Handler ?? throw new ArgumentNullException(nameof(Handler));
            _IntervalMs = IntervalMs;
        }

        public void Report(T value)
        {
            lock (_Lock)
            {
                if (_Timer.IsRunning && _Timer.ElapsedMilliseconds < _IntervalMs) return;
                _Timer.Restart();
            }
            _Handler(value);
        }
    }
}
