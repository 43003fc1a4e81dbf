using System;
using System.IO.MemoryMappedFiles;
using FendeVel.Indication.MappedFile.Interfaces;

namespace FendeVel.Indication.MappedFile
{
	public abstract class DataChannel : IChannel, IDisposable
	{
		#region Поля
		/// <summary>
		/// Выделенный файл с отображением
		/// </summary>
		protected MemoryMappedFile _File;

		/// <summary>
		/// Признак того, что ресурсы освобождены
		/// </summary>
		bool _Disposed;

		/// <summary>
		/// Объект-синхронизатор
		/// </summary>
		protected readonly Object _SyncRoot = new Object();

		#endregion Поля

		#region Свойства
		/// <summary>
		/// Имя канала
		/// </summary>
		public String Name { get; }

		/// <summary>
		/// Переключатель работы канала
		/// </summary>
		/// <value>
		/// <c>true</c> - канал работает; <c>false</c> - канал остановлен
		/// </value>
		public Boolean Enabled
		{
			// Derived from _File alone, so Start must assign it and Stop must clear it.
			get { return (_File != null); }
		}
		#endregion Свойства

		#region Конструктор
		protected DataChannel(String Name)
		{
			if (String.IsNullOrWhiteSpace(Name))
				throw new ArgumentException("Указано пустое имя", "Name");

			this.Name = Name;
		}
		#endregion Конструктор

		#region Методы
		public abstract void Start();

		public abstract void Stop();

		public override String ToString()
		{
			return Name + "[" + (Enabled ? "active" : "inactive") + "]";
		}
		#endregion Методы

		#region IDisposable
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(Boolean disposing)
		{
			// Calls with disposing false return at once; after a completed dispose, further calls
			// do nothing.
			if (_Disposed || !disposing) return;
			// If Stop throws, _Disposed stays false, so a later Dispose tries the stop again.
			Stop();
			_Disposed = true;
		}
		#endregion IDisposable
	}
}
