/*
 * Writes register values from the command line into an in-memory slave storage through its
 * ISlaveDataStore view, printing each change the storage reports, then the values read back from
 * the start address.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using NModbus;

namespace CalbeTia.Modbus.InMemoryStorage.Example
{
    /// <summary>
    /// Does NModbus's part: writes the values after the start address through ISlaveDataStore.
    /// Usage: start value...
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var storage = new InMemorySlaveStorage();
            storage.HoldingRegisters.OnChanged += (index, prev, current) =>
            {
                Console.WriteLine($"{index}: {prev} -> {current}");
                return Task.CompletedTask;
            };
            ISlaveDataStore dataStore = storage;

            // The first argument is the start address and each later one fills the next register,
            // so "10 5 6" writes 5 to register 10 and 6 to 11.
            var startAddress = ushort.Parse(args[0]);
            var points = args.Skip(1).Select(ushort.Parse).ToArray();
            dataStore.HoldingRegisters.WritePoints(startAddress, points);
            Console.WriteLine(string.Join(" ", dataStore.HoldingRegisters.ReadPoints(startAddress, (ushort) points.Length)));
        }
    }
}
