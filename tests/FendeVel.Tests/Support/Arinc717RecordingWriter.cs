using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FendeVel.ContainerCore;

namespace FendeVel.Tests.Support
{
    /// <summary>
    /// Генератор записей ARINC 717 для тестов: по описаниям параметров загруженной базы
    /// (Arinc717Parameter) и функциям значений от времени пишет запись заданной длины.
    /// Слова 12-битные в 16-битных ячейках (little-endian), субкадр в секунду, синхрослова
    /// 0x247, 0x5B8, 0xA47, 0xDB8 в слове 1 субкадров 1-4; время отсчёта = субкадр + (слово - 1) / W.
    /// </summary>
    public static class Arinc717RecordingWriter
    {
        private static readonly ushort[] __Sync = { 0x247, 0x5B8, 0xA47, 0xDB8 };

        /// <summary>Пишет запись длиной Seconds субкадров</summary>
        /// <param name="FilePath">Файл записи</param>
        /// <param name="Container">Контейнер с загруженной базой параметров (<see cref="ParametersContainer.LoadContainer(string)"/>)</param>
        /// <param name="Seconds">Число субкадров (секунд)</param>
        /// <param name="Values">Имя параметра → значение от времени, с; параметры не из списка записываются нулевым кодом</param>
        /// <param name="FirstSubframe">Номер (1-4) первого субкадра файла в кадре</param>
        /// <param name="BrokenSubframes">Индексы (от 0) субкадров, в которых синхрослово испорчено</param>
        public static void Write(string FilePath, ParametersContainer Container, int Seconds,
            IDictionary<string, Func<double, double>> Values, int FirstSubframe = 1, IEnumerable<int> BrokenSubframes = null)
        {
            var w = Container.WordsPerSecond;
            var words = new ushort[Seconds * w];
            for (var s = 0; s < Seconds; s++) words[s * w] = __Sync[(FirstSubframe - 1 + s) % 4];
            foreach (var value in Values)
            {
                if (!(Container[value.Key] is Arinc717Parameter p))
                    throw new ArgumentException($"{value.Key} is not an ARINC 717 parameter of the database");
                for (var s = 0; s < Seconds; s++)
                {
                    if (!p.Subframes.Contains((FirstSubframe - 1 + s) % 4 + 1)) continue;
                    foreach (var group in p.Words)
                    {
                        var raw = p.Encode(value.Value(s + (group[0] - 1) / (double)w));
                        for (var j = 0; j < group.Length; j++)
                            words[s * w + group[j] - 1] |= (ushort)((raw >> 12 * (group.Length - 1 - j)) & 0xFFF);
                    }
                }
            }
            if (BrokenSubframes != null)
                foreach (var s in BrokenSubframes) words[s * w] = 0;
            var bytes = new byte[words.Length * 2];
            Buffer.BlockCopy(words, 0, bytes, 0, bytes.Length); // little-endian
            File.WriteAllBytes(FilePath, bytes);
        }

        /// <summary>Пишет запись по файлу базы параметров (XML)</summary>
        public static void Write(string FilePath, string DatabaseFile, int Seconds,
            IDictionary<string, Func<double, double>> Values, int FirstSubframe = 1, IEnumerable<int> BrokenSubframes = null) =>
            Write(FilePath, ParametersContainer.LoadContainer(DatabaseFile), Seconds, Values, FirstSubframe, BrokenSubframes);

        /// <summary>Добавляет символы текста (коды ASCII) в параметры Prefix1, Prefix2... (например, Flight_Num1..8)</summary>
        public static IDictionary<string, Func<double, double>> AddText(this IDictionary<string, Func<double, double>> Values,
            string Prefix, string Text, int Count)
        {
            for (var i = 0; i < Count; i++)
            {
                double code = i < Text.Length ? Text[i] : ' ';
                Values[Prefix + (i + 1)] = t => code;
            }
            return Values;
        }
    }
}
