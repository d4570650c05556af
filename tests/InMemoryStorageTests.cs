/*
 * Checks the in-memory point source and slave storage: never-written addresses read as the
 * default, addresses past 65535 wrap to 0, and OnChanged receives index, old and new value. The
 * tests also expect a throwing handler to leave the write in place with its message on Console,
 * and each of the four data store tables to keep its own points.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using NModbus;
using Xunit;

namespace CalbeTia.Modbus.InMemoryStorage.Tests
{
    // One class, so the test that redirects Console never runs beside another.
    public class InMemoryStorageTests
    {
        [Fact]
        public void PointsReadBackUnsetReadDefaultAndAddressesWrap()
        {
            var source = new InMemoryPointSource<ushort>();
            // Two points from 65535: 7 lands at 65535 and 8 wraps to address 0, so reading two
            // from 0 gives 8, then 0 for the unwritten address 1.
            source.WritePoints(65535, new ushort[] { 7, 8 });

            Assert.Equal(new ushort[] { 8, 0 }, source.ReadPoints(0, 2));
            Assert.Equal(new ushort[] { 7, 8 }, source.ReadPoints(65535, 2));
        }

        [Fact]
        public void OnChangedGetsIndexPreviousAndCurrent()
        {
            var source = new InMemoryPointSource<ushort>();
            var changes = new List<(int, ushort, ushort)>();
            source.OnChanged += (index, prev, current) =>
            {
                changes.Add((index, prev, current));
                return Task.CompletedTask;
            };

            // The first set sees the default 0 as the previous value and the second sees 3, giving
            // (5,0,3) then (5,3,4).
            source[5] = 3;
            source[5] = 4;

            Assert.Equal(new[] { (5, (ushort) 0, (ushort) 3), (5, (ushort) 3, (ushort) 4) }, changes);
        }

        [Fact]
        public void ThrowingHandlerDoesNotStopTheWrite()
        {
            var source = new InMemoryPointSource<bool>();
            source.OnChanged += (index, prev, current) => throw new InvalidOperationException("handler failed");
            var output = new StringWriter();
            var console = Console.Out;
            // Console is swapped so the handler's error text can be checked; the finally restores
            // it even if the write throws.
            Console.SetOut(output);
            try
            {
                source.WritePoints(1, new[] { true, true });
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal(new[] { true, true }, source.ReadPoints(1, 2));
            Assert.Contains("handler failed", output.ToString());
        }

        [Fact]
        public void DataStoreWritesRaisePublicEventsAndStayInTheirTable()
        {
            var storage = new InMemorySlaveStorage();
            var changes = new List<(int, ushort, ushort)>();
            storage.HoldingRegisters.OnChanged += (index, prev, current) =>
            {
                changes.Add((index, prev, current));
                return Task.CompletedTask;
            };
            ISlaveDataStore dataStore = storage;

            // Each table gets its own address, and only the holding register write at 3 should
            // reach the handler; reads over addresses 1 to 4 show each value landed only in its
            // own table.
            dataStore.CoilDiscretes.WritePoints(1, new[] { true });
            dataStore.CoilInputs.WritePoints(2, new[] { true });
            dataStore.HoldingRegisters.WritePoints(3, new ushort[] { 3 });
            dataStore.InputRegisters.WritePoints(4, new ushort[] { 4 });

            Assert.Equal(new[] { (3, (ushort) 0, (ushort) 3) }, changes);
            Assert.Equal(new ushort[] { 3 }, dataStore.HoldingRegisters.ReadPoints(3, 1));
            Assert.Equal(new[] { true, false, false, false }, storage.CoilDiscretes.ReadPoints(1, 4));
            Assert.Equal(new[] { false, true, false, false }, storage.CoilInputs.ReadPoints(1, 4));
            Assert.Equal(new ushort[] { 0, 0, 3, 0 }, storage.HoldingRegisters.ReadPoints(1, 4));
            Assert.Equal(new ushort[] { 0, 0, 0, 4 }, storage.InputRegisters.ReadPoints(1, 4));
        }
    }
}
