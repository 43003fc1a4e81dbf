using FendeVel.ContainerCore;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FendeVel.ExpressCore
{
    /// <summary>
    /// Класс, описывающий методы расширения контейнера параметров
    /// </summary>
    public static class ParametersContainerExtensions
    {
        /// <summary>
        /// Распределяет полёты по типам, возвращая результирующий массив
        /// </summary>
        /// <param name="Container">Контейнер параметров с загруженным файлом полётов</param>
        /// <returns>Результирующий массив результатов распределения</returns>
        /// <exception cref="InvalidOperationException">Выбрасывается в случае, если в контейнере параметров не был
        /// загружен файл полётов</exception>
        public static FlightSelection[] GetFlights(this ParametersContainer Container)
        {
            // A null Container is not tested, so calling this on null fails with
            // NullReferenceException rather than InvalidOperationException.
            if (!Container.IsDataFileLoaded)
            {
                throw new InvalidOperationException("Файл данных не загружен в контейнер параметров");
            }

            // Dividing runs on the calling thread and blocks until the full array is ready.
            return AlgorithmsFlightDividing.DivideFlights(Container);
        } //End method    

        /// <summary>
        /// Распределяет полёты по типам асинхронно, возвращая результирующий массив
        /// </summary>
        /// <param name="Container">Контейнер параметров с загруженным файлом полётов</param>
        /// <param name="Progress">Объект прогресса, информриующий о ходе распределения полётов</param>
        /// <param name="Cancel">Объект отмены операции</param>
        /// <returns>Асинхронная задача распределения</returns>
        /// <exception cref="InvalidOperationException">Выбрасывается в случае, если в контейнере параметров не был
        /// загружен файл полётов</exception>
        public static Task<FlightSelection[]> GetFlightsAsync(this ParametersContainer Container, 
            IProgress<(double, string)> Progress = null, CancellationToken Cancel = default)
        {
            // The check runs before the task is created, so a missing data file throws
            // synchronously to the caller here rather than surfacing as a faulted task when
            // awaited.
            if (!Container.IsDataFileLoaded)
            {
                throw new InvalidOperationException("Файл данных не загружен в контейнер параметров");
            }

            // Progress may stay null and Cancel may stay default (a token that never cancels);
            // both are passed on unchanged, so handling those cases is left to DivideFlightsAsync.
            return AlgorithmsFlightDividing.DivideFlightsAsync(Container, Progress, Cancel);

        } //End method
    } //End class
}
