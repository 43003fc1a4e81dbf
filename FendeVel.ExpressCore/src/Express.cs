/*
  Формат файла экспресс-данных (папка Expresses/, напр. Expresses/WELVOTEC-95B_acms530_express.xml):

  <?xml version="1.0" encoding="utf-8"?>
  <Express Name="WELVOTEC-95B ACMS 530">
    <Event Id="1" Name="Запуск двигателей" />
    <Event Id="2" Name="Взлёт" />
    ...
  </Express>

  Корневой элемент - Express (его атрибуты не читаются). События - элементы Event в любом месте документа
  (например, сгруппированные в <Events>), с обязательными атрибутами Id (целое) и Name (строка; вместо
  атрибута допускается дочерний элемент <Name>). Повторы Id допускаются: потребители берут первое.
*/
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using FendeVel.ContainerCore;

namespace FendeVel.ExpressCore
{
    /// <summary>Событие экспресс-анализа</summary>
    public class Event
    {
        /// <summary>Идентификатор события</summary>
        public int Id { get; set; }
        /// <summary>Название события</summary>
        public string Name { get; set; }
    }

    /// <summary>Экспресс-данные: описания событий, привязанные к контейнеру параметров</summary>
    public class Express
    {
        /// <summary>Контейнер параметров, к которому относится экспресс</summary>
        public ParametersContainer Container { get; set; }
        /// <summary>События экспресса</summary>
        public Event[] Events { get; set; } = Array.Empty<Event>();

        /// <summary>Загрузить экспресс из файла</summary>
        public static Express Load(string FileName) => Load(new FileInfo(FileName), null);

        /// <summary>Загрузить экспресс из файла и связать его с контейнером</summary>
        public static Express Load(FileInfo File, ParametersContainer Container)
        {
            // Load(string) wraps the name in a FileInfo, so only this overload needs the null
            // check.
            if (File is null) throw new ArgumentNullException(nameof(File));
            // A missing file or malformed XML throws here. Errors in events also surface here,
            // because ToArray forces the lazy reader.
            var root = XDocument.Load(File.FullName).Root;
            return new Express
            {
                Container = Container,
                Events = ReadEvents(root).ToArray()
            };
        }

        /// <summary>Асинхронно загрузить экспресс из файла и связать его с контейнером</summary>
        public static Task<Express> LoadAsync(FileInfo File, ParametersContainer Container, CancellationToken Cancel = default) =>
            Task.Run(() => Load(File, Container), Cancel);

        /// <summary>События, описанные в файле экспресса</summary>
        public static IEnumerable<Event> GetEvents(string FileName) => ReadEvents(XDocument.Load(FileName).Root).ToArray();

        /// <summary>
        /// Events are found at any depth, including the root itself. Id comes from the attribute,
        /// or else from a child element, and surrounding whitespace is allowed. Without either,
        /// Trim throws, and a non-integer Id throws FormatException. Name falls back to an empty
        /// string. The sequence is lazy, so every caller copies it with ToArray.
        /// </summary>
        private static IEnumerable<Event> ReadEvents(XElement Root) =>
            Root is null
                ? Enumerable.Empty<Event>()
                : Root.DescendantsAndSelf("Event").Select(e => new Event
                {
                    Id = int.Parse(((string)e.Attribute("Id") ?? (string)e.Element("Id")).Trim(), CultureInfo.InvariantCulture),
                    Name = (string)e.Attribute("Name") ?? (string)e.Element("Name") ?? string.Empty
                });
    }
}
