using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using MathCore;
using FendeVel.ContainerCore;
using FendeVel.ContainerCore.Parameters;
using FendeVel.ExpressCore;
using FendeVel.Utilities;
using static System.String;
using Event = FendeVel.ExpressCore.Event;

namespace FendeVel.Configuration
{
    /// <summary>Конфигурация выполнения</summary>
    public class ExpressConfiguration
    {
        /// <summary>Базовая директория с файлами БД контейнеров</summary>
        public String BaseContainerDatabaseDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases");
        /// <summary>Базовая директория с файлами экспресс-данных</summary>
        public String BaseExpressDatabaseDirectory { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Expresses");

        /// <summary>Задача чтения конфигурации событий из файла</summary>
        private Task<DictionaryKeySafe<Int32, String>> _EventsDictionaryTask;

        /// <summary>Имя конфигурации</summary>
        public String Name { get; set; }

        /// <summary>Имя файла контейнера</summary>
        public String ContainerFilename { get; set; }
        /// <summary>Файл контейнера</summary>
        public FileInfo ContainerFile => new FileInfo(Path.Combine(BaseContainerDatabaseDirectory, ContainerFilename));

        /// <summary>Имя файла экспресс-данных</summary>
        public String ExpressFilename { get; set; }
        /// <summary>Файл экспресс-данных</summary>
        public FileInfo ExpressFile => new FileInfo(Path.Combine(BaseExpressDatabaseDirectory, ExpressFilename));

        /// <summary>Задача, возвращающая словарь, содержащий описания событий исторических данных</summary>
        [XmlIgnore]
        public Task<DictionaryKeySafe<Int32, String>> EventsDictionaryTask => 
            _EventsDictionaryTask ?? (_EventsDictionaryTask = ReadEventsAsync(ExpressFile));

        /// <summary>Словарь со строковыми описаниями событий исторических данных</summary>
        [XmlIgnore]
        public DictionaryKeySafe<Int32, String> EventsDictionary => EventsDictionaryTask.Result;

        /// <summary>Словарь с описанием событий исторических данных</summary>
        [XmlIgnore]
        public Dictionary<Int32, Event> Events => Express.Load(ExpressFile.FullName)
            .Events
            .Distinct(e => e.Id)
            .ToDictionary(e => e.Id);

        /// <inheritdoc />
        public override string ToString() => Name;

        /// <summary>Асинхронная задача, возвращающая события, считанные из файла</summary>
        /// <param name="File">Файл с исходными данными по экспрессу</param>
        /// <returns>Асинхронная задача, возвращающая события, считанные из файла</returns>
        private static Task<DictionaryKeySafe<Int32, String>> ReadEventsAsync(FileInfo File) => File.Async(file =>
        {
            // A missing data file is not an error here; the task yields an empty dictionary, so
            // event lookups see no descriptions until the file exists.
            if (!file.Exists) return new DictionaryKeySafe<Int32, String>();                    // Если файл с данными ещё не создан, возвращаем пустой словарь
            // Events are de-duplicated by Id before building the dictionary, so repeated Ids in
            // the file cannot make ToDictionary throw on a duplicate key.
            return new DictionaryKeySafe<Int32, String>(Express.GetEvents(file.FullName)        // Иначе считываем описания событий из файла
                                                                .Distinct(e => e.Id)
                                                                .ToDictionary(e => e.Id, e => e.Name)
                );
        });

        /// <summary>Получить параметры контейнера</summary>
        /// <returns>Контейнер параметров полетного задания</returns>
        public ParametersContainer GetContainer() => Initialize(ParametersContainer.LoadContainer(ContainerFile));

        /// <summary>Асинхронно получить контейнер с намерениями</summary>
        /// <param name="Cancel">Токен отмены</param>
        /// <returns>Контейнер с намерениями пользователя</returns>
        public async Task<ParametersContainer> GetContainerAsync(CancellationToken Cancel = default(CancellationToken)) => 
            Initialize(await ParametersContainer.LoadContainerAsync(ContainerFile, Cancel).ConfigureAwait(false));

        /// <summary>Инициализация контейнера</summary>
        private static ParametersContainer Initialize(ParametersContainer DPC)
        {
            // The algorithms are built and their preliminary calculations run only when the
            // container first asks for an algorithm value, and then only once per container. A
            // container whose handler is never raised never pays for that work.
            var alg = new Lazy<Algorithms>(() =>
            {
                // The algorithm object captures the same container it computes values for, so the
                // calculations read the loaded parameters of this container.
                var algorithms = new Algorithms(DPC);
                algorithms.FulfillPreliminaryCalculatons();
                return algorithms;
            });
            // The handler is attached before the container is returned, so every value request
            // made through the returned container can be answered.
            DPC.AlgorithmValueInitialize += (Sender, E) =>
            {
                // Only the listed algorithm parameter names get a computed value; any other name
                // keeps the value already in the event arguments. "Overflight" and
                // "OverflightLength" both map to the same property.
                E.Value = E.AlgorithmParameterName switch
                {
                    "LandingTime" => alg.Value.LandingTimeInSec,
                    "LandingCrossThresholdTime" => alg.Value.RunwayThresholdCrossTimeOnLanding,
                    "LandingThresholdHeight" => alg.Value.RunwayThresholdHeightOnLanding,
                    "Overflight" => alg.Value.OverflightLandingRunwayFace,
                    "OverflightLength" => alg.Value.OverflightLandingRunwayFace,
                    _ => E.Value
                };
            };
            return DPC;
        }

        /// <summary>Получить экспресс</summary>
        public Express GetExpress() => Express.Load(ExpressFile, GetContainer());

        /// <summary>Асинхронно получить экспресс</summary>
        /// <param name="Cancel">Токен отмены</param>
        public async Task<Express> GetExpressAsync(CancellationToken Cancel = default(CancellationToken))
        {
            // If the container load returns null, the data file is not read at all and the caller
            // receives null instead of an exception.
            var container = await GetContainerAsync(Cancel);
            return container is null ? null : await Express.LoadAsync(ExpressFile, container, Cancel);
        }
    }
}
