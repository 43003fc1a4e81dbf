using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;

namespace FendeVel.Indication.MappedFile
{
	/// <summary>
	/// Writer side. Parameters must all be created before Start. The header records every name,
	/// padded to the longest name's UTF-8 length.
	/// </summary>
	public class MappedFileServer : DataChannel
	{
		private readonly Dictionary<string, MappedFileParameter> _Parameters = new Dictionary<string, MappedFileParameter>();

		/// <summary>
		///   Длина значения параметра, байт
		/// </summary>
		public const int ParameterValueLength = 8;

		/// <summary>
		///   Базовая длина заголовка секции
		/// </summary>
		public const int HeaderBaseLength = 8;

		/// <summary>
		///   Длина смещения значения параметра в байтах
		/// </summary>
		public const int ParameterValueOffsetLength = 4;

		/// <summary>
		/// Null-safe even though the dictionary is never null.
		/// </summary>
		public int ParametersCount => _Parameters?.Count ?? 0;

		/// <summary>
		///   Получает указанный по имени параметр
		/// </summary>
		/// <param name="ParameterName">Параметр считывания</param>
		public MappedFileParameter this[string ParameterName] => _Parameters.TryGetValue(ParameterName, out var p) ? p : Create(ParameterName);

		public IReadOnlyCollection<MappedFileParameter> Parameters => _Parameters?.Values;

		#region Constructors

		public MappedFileServer(string Name) : base(Name) { }

		#endregion

		#region Public Methods

		/// <summary>
		/// Rejects empty names and duplicates, and rejects any call after Start, because the file
		/// layout is fixed when the server starts.
		/// </summary>
		public MappedFileParameter Create(string ParameterName)
		{
			if (string.IsNullOrEmpty(ParameterName))
				throw new ArgumentException("Пустое имя параметра", nameof(ParameterName));
			if (_Parameters.ContainsKey(ParameterName))
				throw new InvalidOperationException("Параметр с данным именем уже существует");
			// Checked again under the lock, since Start may run between the two checks.
			if (_File != null)
				throw new InvalidOperationException("Невозможно добавить новый параметр в запущенный сервер");

			lock (_SyncRoot)
			{
				if (_File != null)
					throw new InvalidOperationException("Невозможно добавить новый параметр в запущенный сервер");

				var Parameter = new MappedFileParameter(ParameterName);

				_Parameters.Add(ParameterName, Parameter);

				return Parameter;
			}
		}

		/// <summary>
		///   Создаёт и открывает на запись файл. <br />
		///   Если файл с заданным именем уже создан подключается к нему на запись.
		/// </summary>
		/// <exception cref="System.IO.IOException">Внутренняя ошибка устройства вывода.</exception>
		public override void Start()
		{
			if (_File != null)
				return;

			lock (_SyncRoot)
			{
				if (_File != null)
					return;

				// Max throws on an empty collection, so Start needs at least one parameter.
				var MaxNameLength = Parameters.Max(p => Encoding.UTF8.GetByteCount(p.Name));

				// Формат заголовка
				// Размер блока заголовка - 4 б;
				// Длина описания параметра - 4 б;
				// Далее список параметров с ровными "блоками" заполненными нулями (размер блока = длина описания параметра + 4 б);
				var HeaderLength = (MaxNameLength + ParameterValueOffsetLength) * _Parameters.Count + HeaderBaseLength;

				// One 8-byte slot per parameter, placed after the header.
				var ParametersValueLength = _Parameters.Count * ParameterValueLength;

				// Размер файла
				var Length = HeaderBaseLength + HeaderLength + ParametersValueLength;

				// If a block with this name already exists, the server attaches to it instead of
				// creating a new one.
				_File = MemoryMappedFile.CreateOrOpen(Name, Length);

				using (var Header = _File.CreateViewAccessor(0L, HeaderLength))
				{
					// These two fields are the ones the client reads back at offsets 0 and 4.
					Header.Write(0L, HeaderLength);
					Header.Write(4L, MaxNameLength);

					var Counter = 0;

					// Блок параметров
					foreach (var Parameter in Parameters)
					{
						var NameBuffer = Encoding.UTF8.GetBytes(Parameter.Name);
						// Entries have a fixed width, so a shorter name leaves zero padding, which
						// the client trims.
						var ParameterOffset = HeaderBaseLength + (MaxNameLength + ParameterValueOffsetLength) * Counter;

						Header.WriteArray(ParameterOffset, NameBuffer, 0, NameBuffer.Length);

						// Same formula as the client's value offset. The counter gives each
						// parameter its own slot in enumeration order.
						var ParameterValueOffset = HeaderBaseLength + HeaderLength + Counter++ * ParameterValueLength;

						Parameter.SetAccessor(_File.CreateViewAccessor(ParameterValueOffset, ParameterValueLength));
					}
				}
			}
		}

		/// <summary>
		///   Останавливает работу с файлом. Освобождает все используемые для работы с ним ресурсы.
		/// </summary>
		public override void Stop()
		{
			if (_File == null)
				return;

			lock (_SyncRoot)
			{
				if (_File == null)
					return;

				// Accessors are detached before the file is released. The parameters themselves
				// are kept so the server can start again.
				foreach (var Parameter in Parameters)
					Parameter.SetAccessor(null);

				_File.Dispose();
				_File = null;
			}
		}

		#endregion

		/// <inheritdoc />
		public override string ToString()
		{
			return $@"Server {base.ToString()}(parameters:{_Parameters.Count})";
		}
	}
}
