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
            var keyLocal = Registry.LocalMachine.OpenSubKey("SOFTWARE")?.OpenSubKey("Classes");
            var keyPdfFile = keyLocal?.OpenSubKey(@".pdf");
            if (keyPdfFile == null) throw new ApplicationException("Обписание файлов .pdf в реестре не найдено");
            // The default (unnamed) value of the .pdf key holds the handler class name, which is
            // then looked up in the same Classes key.
            var pdfProgrammKey = keyPdfFile.GetValue("") as string;
            if (pdfProgrammKey.IsNullOrWhiteSpace()) throw new ApplicationException("В разделе реестра описания файлов .pdf не указан класс приложения для работы с ними");
            var keyPdf = keyLocal.OpenSubKey(pdfProgrammKey);
            if (keyPdf == null) throw new ApplicationException("Указанный в описании расширения .pdf класс в реестре не найден");
            // A missing key anywhere along Shell\Open\Command yields null, caught by the single
            // check below.
            var appString = keyPdf.OpenSubKey("Shell")?.OpenSubKey("Open")?.OpenSubKey("Command")?.GetValue("") as string;
            if (appString.IsNullOrWhiteSpace()) throw new ApplicationException("Исполнительный файл программы обработки .pdf файлов не определён в реестре");
            appString = appString.TrimStart('"').Substring(0, appString.LastIndexOf("e", StringComparison.InvariantCultureIgnoreCase));
            return new FileInfo(appString);
        }
    }
}
