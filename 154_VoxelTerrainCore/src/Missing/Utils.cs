using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VoxelTerrainCore.Utils
{
    /// <summary>Reads the map and config files' framed binary: length-prefixed UTF-8 strings, little-endian numbers, then raw payload.</summary>
    public class ByteArrayReader
    {
        private readonly BinaryReader _reader;
        private readonly MemoryStream _stream;

        public ByteArrayReader(byte[] bytes)
        {
            _stream = new MemoryStream(bytes ?? new byte[0], false);
            _reader = new BinaryReader(_stream, Encoding.UTF8);
        }

        public string GetString() { return _reader.ReadString(); }
        public int GetInt() { return _reader.ReadInt32(); }
        public int ReadInt32() { return _reader.ReadInt32(); }
        public float ReadSingle() { return _reader.ReadSingle(); }
        public byte ReadByte() { return _reader.ReadByte(); }
        public bool ReadBoolean() { return _reader.ReadBoolean(); }

        /// <summary>The bytes not read yet.</summary>
        public byte[] GetByteArray()
        {
            return _reader.ReadBytes((int)(_stream.Length - _stream.Position));
        }

        /// <summary>A stream over the bytes not read yet.</summary>
        public MemoryStream GetMemoryStream()
        {
            return new MemoryStream(GetByteArray());
        }
    }

    /// <summary>Writes what ByteArrayReader reads.</summary>
    public class ByteArrayWriter
    {
        private MemoryStream _stream = new MemoryStream();

        public void Append(string value) { new BinaryWriter(_stream, Encoding.UTF8).Write(value ?? ""); }
        public void Append(int value) { new BinaryWriter(_stream).Write(value); }
        public void Append(float value) { new BinaryWriter(_stream).Write(value); }
        public void Append(bool value) { new BinaryWriter(_stream).Write(value); }
        public void Append(byte value) { _stream.WriteByte(value); }
        public void Append(byte[] bytes, int count) { _stream.Write(bytes, 0, count); }

        /// <summary>Appends the bytes, with a length prefix unless raw.</summary>
        public void Append(byte[] bytes, bool raw)
        {
            if (!raw) Append(bytes.Length);
            _stream.Write(bytes, 0, bytes.Length);
        }

        public byte[] GetByteArray() { return _stream.ToArray(); }

        /// <summary>The written bytes as a fresh stream at position 0; the writer starts over.</summary>
        public MemoryStream GetMemoryStream()
        {
            var ms = new MemoryStream(_stream.ToArray());
            _stream = new MemoryStream();
            return ms;
        }

        /// <summary>The writer's own stream, for writing on at its end.</summary>
        public MemoryStream GetMemoryStreamWithoutReset()
        {
            _stream.Seek(0, SeekOrigin.End);
            return _stream;
        }
    }
}

namespace VoxelTerrainCore
{
    /// <summary>Pool of IDynamicObject wrappers: GetOne hands out the inner object, FreeObject takes it back.</summary>
    public class ObjectPool
    {
        private readonly Type _type;
        private readonly object _param;
        private readonly int _capacity;
        private readonly Stack<IDynamicObject> _free = new Stack<IDynamicObject>();
        private readonly Dictionary<object, IDynamicObject> _active = new Dictionary<object, IDynamicObject>();

        public ObjectPool(Type type, object param, int initCount, int capacity)
        {
            _type = type; _param = param; _capacity = capacity;
            for (int i = 0; i < initCount && i < capacity; i++) _free.Push(Create());
        }

        private IDynamicObject Create()
        {
            var o = (IDynamicObject)Activator.CreateInstance(_type, true);
            o.Create(_param);
            return o;
        }

        public int FreeCount { get { return _free.Count; } }
        public int ActiveCount { get { return _active.Count; } }

        /// <summary>A free object, or a new one while under capacity; null at capacity.</summary>
        public object GetOne()
        {
            IDynamicObject o = null;
            while (_free.Count > 0 && o == null)
            {
                o = _free.Pop();
                if (!o.IsValidate()) { o.Release(); o = null; }
            }
            if (o == null)
            {
                if (_active.Count >= _capacity) return null;
                o = Create();
            }
            _active[o.GetInnerObject()] = o;
            return o.GetInnerObject();
        }

        public void FreeObject(object inner)
        {
            IDynamicObject o;
            if (inner != null && _active.TryGetValue(inner, out o))
            {
                _active.Remove(inner);
                _free.Push(o);
            }
        }
    }

    /// <summary>An object a SimpleObecjtPool hands out; Free empties it before it goes back.</summary>
    internal abstract class SimpleObject
    {
        public abstract void Free();
    }

    /// <summary>A stack of reusable objects with a bound on how many are kept.</summary>
    internal class SimpleObecjtPool<T> where T : SimpleObject, new()
    {
        private readonly Stack<T> _items = new Stack<T>();
        private readonly int _maxCount;

        public SimpleObecjtPool(int maxCount) { _maxCount = maxCount; }

        public T Get() { lock (_items) { return _items.Count > 0 ? _items.Pop() : new T(); } }

        public void Release(T item)
        {
            if (item == null) return;
            item.Free();
            lock (_items) { if (_items.Count < _maxCount) _items.Push(item); }
        }
    }
}
