using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;

namespace FendeVel.Indication.MappedFile
{
	/// <summary>
	/// Reader side. It opens a block that a server already created and rebuilds the name-to-slot
	/// map from the header.
	/// </summary>
	public class MappedFileClient : DataChannel
	{
		private Dictionary<string, MappedFileParameter> _Parameters;

		/// <summary>
		/// Null until Start succeeds, and null again after Stop.
		/// </summary>
		public IReadOnlyCollection<MappedFileParameter> Parameters => _Parameters?.Values;

		/// <summary>
		///   Получает указанный по имени параметр
		/// </summary>
		/// <param name="ParameterName">Параметр считывания</param>
		public MappedFileParameter this[string ParameterName] => _Parameters[ParameterName];

		/// <summary>
		/// Nothing is opened here; Start does the opening.
		/// </summary>
		public MappedFileClient(string Name) : base(Name) { }

		#region Public Methods

		/// <summary>
		///   Открывает для чтения файл данных
		/// </summary>
		/// <exception cref="System.IO.FileNotFoundException">
		///   Ошибка открытия файла (неправильное имя или формат).
		/// </exception>
		/// <exception cref="System.IO.IOException">Внутренняя ошибка устройства вывода.</exception>
		public override void Start()
		{
			// Double-checked under the lock, so concurrent Start calls open the block only once.
			if (_File != null)
				return;

			lock (_SyncRoot)
			{
				if (_File != null)
					return;

				int HeaderLength;
				int ParameterLength;

				// Throws if no server has created a block with this name yet.
				var File = MemoryMappedFile.OpenExisting(Name);

				// The first 8 bytes hold two Int32 values: the header length and the fixed width
				// of a name entry.
				using (var Header = File.CreateViewAccessor(0L, MappedFileServer.HeaderBaseLength))
				{
					HeaderLength = Header.ReadInt32(0L);
					ParameterLength = Header.ReadInt32(4L);
				}

				// A zero in either field means the header is not written, and it would also make
				// the count below meaningless.
				if (HeaderLength == 0 || ParameterLength == 0)
				{
					File.Dispose();
					throw new InvalidOperationException("ошибка чтения параметров заголовка");
				}

				// HeaderLength counts the 8-byte base too; each entry is the name width plus 4
				// bytes. For example, HeaderLength 64 and width 10 give (64-8)/14 = 4 entries.
				var Count = (HeaderLength - MappedFileServer.HeaderBaseLength) / (ParameterLength + MappedFileServer.ParameterValueOffsetLength);

				var Parameters = new MappedFileParameter[Count];

				// A single buffer is reused for every name. Zero padding is trimmed after
				// decoding.
				var NameBuffer = new byte[ParameterLength];

				using (var Header = File.CreateViewAccessor(MappedFileServer.HeaderBaseLength, HeaderLength))
				{
					for (var i = 0; i < Count; i++)
					{
						var Offset = (ParameterLength + MappedFileServer.ParameterValueOffsetLength) * i;

						Header.ReadArray(Offset, NameBuffer, 0, ParameterLength);

						var Parameter = new MappedFileParameter(Encoding.UTF8.GetString(NameBuffer).TrimEnd((char) 0));

						// Values start after the 8-byte prefix and the whole header, and sit 8
						// bytes apart. This matches the offsets the server writes.
						var ParameterOffset = MappedFileServer.HeaderBaseLength + HeaderLength + i * MappedFileServer.ParameterValueLength;

						Parameter.SetAccessor(File.CreateViewAccessor(ParameterOffset, MappedFileServer.ParameterValueLength));

						Parameters[i] = Parameter;
					}
				}

				// Published only after every accessor is built, so a failure part-way leaves the
				// client unstarted.
				_File = File;
				// Throws if two entries decode to the same name.
				_Parameters = Parameters.ToDictionary(p => p.Name);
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

				// Parameters own their accessors and are disposed before the file itself.
				foreach (var Parameter in _Parameters.Values)
					Parameter.Dispose();

				_Parameters = null;

				_File.Dispose();
				_File = null;
			}
		}

		#endregion

		/// <inheritdoc />
		public override string ToString()
		{
			return $@"Client {base.ToString()}(parameters:{_Parameters?.Count ?? 0})";
		}
	}
}
