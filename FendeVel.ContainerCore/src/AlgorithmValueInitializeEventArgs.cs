/*
 * Event data for asking a handler for an algorithm parameter's value: the handler sets Value, and
 * a Value left at NaN means no value was given.
 */
using System;

namespace FendeVel.ContainerCore
{
    /// <summary>Запрос значения алгоритмического параметра у программы</summary>
    public class AlgorithmValueInitializeEventArgs : EventArgs
    {
        public string AlgorithmParameterName { get; }
        public double Value { get; set; } = double.NaN;

        public AlgorithmValueInitializeEventArgs(string AlgorithmParameterName) => this.AlgorithmParameterName = AlgorithmParameterName;
    }
}
