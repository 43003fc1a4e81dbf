namespace FendeVel.Indication.MappedFile.Interfaces
{
	/// <summary>
	///   Интерфейс канала данных
	/// </summary>
	public interface IChannel
	{
		string Name { get; }

		/// <summary>
		/// Value properties in FlightServer use this flag to decide between real data and the NaN
		/// or false fallback.
		/// </summary>
		bool Enabled { get; }

		/// <summary>
		///   Создаёт файл или подключается к созданному (сервер) <br />
		///   Открывает для чтения файл данных (клиент)
		/// </summary>
		/// <exception cref="System.IO.FileNotFoundException">
		///   Ошибка открытия файла (неправильное имя или формат).
		/// </exception>
		/// <exception cref="System.IO.IOException">Внутренняя ошибка устройства вывода.</exception>
		void Start();

		/// <summary>
		///   Останавливает работу с файлом
		/// </summary>
		void Stop();
	}
}
