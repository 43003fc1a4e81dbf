/*
 * Wraps one named value in a memory-mapped view and reads or writes it at offset 0 of an accessor
 * that internal code hands in through SetAccessor. Until an accessor is set, every Get and Set
 * method throws InvalidOperationException through CheckIsChannelOpened. All typed pairs use the
 * same starting bytes, so read a value with the getter that matches the setter that wrote it.
 * Disposing clears the accessor and returns the parameter to the unopened state.
 */
using System;
using System.IO.MemoryMappedFiles;

namespace FendeVel.Indication.MappedFile
{
    public class MappedFileParameter : IDisposable
    {
        /// <summary>
        /// Stays null until SetAccessor supplies a view.
        /// </summary>
        private MemoryMappedViewAccessor? _FileAccessor;

        public string Name { get; }

        internal MappedFileParameter(string Name)
        {
            this.Name = Name;
        }

        /// <summary>
        /// Passing null disposes the held accessor before clearing it. Passing a non-null accessor
        /// simply replaces the stored one.
        /// </summary>
        internal void SetAccessor(MemoryMappedViewAccessor? FileAccessor)
        {
            if (_FileAccessor != null && FileAccessor == null) _FileAccessor.Dispose();
            _FileAccessor = FileAccessor;
        }

        private MemoryMappedViewAccessor CheckIsChannelOpened()
        {
            if (_FileAccessor == null)
                throw new InvalidOperationException($"Канал не был открыт для работы с параметром " + Name);
            return _FileAccessor;
        }

        /// <summary>
        /// Stored as the Int64 tick count, so GetTimeValue and GetLongValue read the same slot; for
        /// example, one second is written as 10,000,000.
        /// </summary>
        public void SetTimeValue(TimeSpan value) => SetLongValue(value.Ticks);

        public void SetBoolValue(bool value) => CheckIsChannelOpened().Write(0, value);

        public void SetFloatValue(float value) => CheckIsChannelOpened().Write(0, value);

        public void SetDoubleValue(double value) => CheckIsChannelOpened().Write(0, value);

        /// <summary>
        /// A decimal takes 16 bytes and a view holds 8, so it is stored as a double; read it back
        /// with GetDoubleValue.
        /// </summary>
        public void SetDecimalValue(decimal value) => SetDoubleValue((double)value);

        public void SetByteValue(byte value) => CheckIsChannelOpened().Write(0, value);

        public void SetShortValue(short value) => CheckIsChannelOpened().Write(0, value);

        public void SetIntValue(int value) => CheckIsChannelOpened().Write(0, value);

        public void SetLongValue(long value) => CheckIsChannelOpened().Write(0, value);

        public TimeSpan GetTimeValue() => new TimeSpan(GetLongValue());

        public bool GetBoolValue() => CheckIsChannelOpened().ReadBoolean(0);

        public float GetFloatValue() => CheckIsChannelOpened().ReadSingle(0);

        public double GetDoubleValue() => CheckIsChannelOpened().ReadDouble(0);

        public byte GetByteValue() => CheckIsChannelOpened().ReadByte(0);

        public short GetShortValue() => CheckIsChannelOpened().ReadInt16(0);

        public int GetIntValue() => CheckIsChannelOpened().ReadInt32(0);

        public long GetLongValue() => CheckIsChannelOpened().ReadInt64(0);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Returns early when nothing is held, so calling Dispose a second time does nothing.
            if (_FileAccessor == null || !disposing) return;
            SetAccessor(null);
        }

        public override string ToString()
        {
            // Adding null to the string adds nothing, so an unopened parameter prints only
            // "Parameter " and its name.
            return "Parameter " + Name + (_FileAccessor == null ? null : $"({_FileAccessor.PointerOffset})");
        }
    }
}
