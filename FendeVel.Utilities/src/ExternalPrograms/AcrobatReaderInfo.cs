using System;
using System.IO;
using Microsoft.Win32;

namespace FendeVel.Utilities.ExternalPrograms
{
    /// <summary> Вспомогательные методы работы с Adobe Acrobat Reader</summary>
    public static class AcrobatReaderInfo
    {
        /// <summary> Исполнительный файл Adobe Acrobat Reader</summary>
        public static FileInfo GetExecFile()
        {
            // Only machine-wide registrations under HKLM\SOFTWARE\Classes are read; per-user file
            // associations are not consulted.
            // Every key opened here is disposed on return, so no registry handle stays open.
            using var keyLocal = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes");
            using var keyPdfFile = keyLocal?.OpenSubKey(@".pdf");
            if (keyPdfFile == null) throw new ApplicationException("Обписание файлов .pdf в реестре не найдено");
            // The default (unnamed) value of the .pdf key holds the handler class name, which is
            // then looked up in the same Classes key.
            var pdfProgrammKey = keyPdfFile.GetValue("") as string;
            if (pdfProgrammKey.IsNullOrWhiteSpace()) throw new ApplicationException("В разделе реестра описания файлов .pdf не указан класс приложения для работы с ними");
            using var keyPdf = keyLocal.OpenSubKey(pdfProgrammKey);
            if (keyPdf == null) throw new ApplicationException("Указанный в описании расширения .pdf класс в реестре не найден");
            // A missing key anywhere along Shell\Open\Command yields null, caught by the single
            // check below.
            using var keyCommand = keyPdf.OpenSubKey(@"Shell\Open\Command");
            var appString = keyCommand?.GetValue("") as string;
            if (appString.IsNullOrWhiteSpace()) throw new ApplicationException("Исполнительный файл программы обработки .pdf файлов не определён в реестре");
            // The command holds the program path, quoted or not, then its arguments: the path is
            // kept up to the end of its ".exe".
            appString = appString.TrimStart('"');
            appString = appString.Substring(0, appString.IndexOf(".exe", StringComparison.InvariantCultureIgnoreCase) + ".exe".Length);
            return new FileInfo(appString);
        }
    }
}
