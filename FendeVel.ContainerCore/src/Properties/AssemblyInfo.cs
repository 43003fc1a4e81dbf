using System.Runtime.CompilerServices;

// Генератор тестовых записей читает описания слов ARINC 717
[assembly: InternalsVisibleTo("FendeVel.Tests")]
