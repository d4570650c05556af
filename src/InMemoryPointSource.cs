/*
 * Stores Modbus points of one type in a sparse, thread-safe dictionary keyed by address, so
 * addresses never written read as the type's default. Block reads and writes go through the
 * indexer one address at a time. Each write raises OnChanged with the old and new value.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using NModbus;

namespace CalbeTia.Modbus.InMemoryStorage
{
    public class InMemoryPointSource<TPoint> : IPointSource<TPoint>
    {
        public delegate Task HandleChanged(int index, TPoint prev, TPoint current);

        public event HandleChanged OnChanged;

        private readonly ConcurrentDictionary<ushort, TPoint> _values =
            new ConcurrentDictionary<ushort, TPoint>();

        public TPoint this[ushort registerIndex] {
            get {
                // A missing address returns default (false or 0) without adding an entry.
                if (_values.TryGetValue(registerIndex, out var result))
                {
                    return result;
                }

                return default;
            }
            set
            {
                try
                {
                    TPoint prev = default;
                    // prev is set only on update, so a first write reports default as the old
                    // value; the event fires even when the value is unchanged.
                    _values.AddOrUpdate(registerIndex, k=>value,
                        (k, existed) =>
                        {
                            prev = existed;
                            return value;
                        });
                    OnChanged?.Invoke(registerIndex, prev, value);
                }
                catch(Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }    
        }

        public TPoint[] ReadPoints(ushort startAddress, ushort numberOfPoints)
        {
            var result = new TPoint[numberOfPoints];
            for (ushort i = 0; i < numberOfPoints;i++)
            {
                // The ushort cast wraps addresses: start 65534 with 3 points reads 65534, 65535,
                // then 0.
                result[i] = this[(ushort) (i + startAddress)];
            }
            
            return result;
        }

        public void WritePoints(ushort startAddress, TPoint[] points)
        {
            for (ushort i = 0; i < points.Length; i++)
            {
                this[(ushort) (i + startAddress)] = points[i];
            }
        }
    }
}
