/*
 * Bundles four independent point stores, one per Modbus data table, into the data store that
 * NModbus serves requests from. Each table starts empty and shares no state with the others.
 */
using NModbus;

namespace CalbeTia.Modbus.InMemoryStorage
{
    public class InMemorySlaveStorage : ISlaveDataStore
    {
        private readonly InMemoryPointSource<bool> _coilDiscretes;
        private readonly InMemoryPointSource<bool> _coilInputs;
        private readonly InMemoryPointSource<ushort> _holdingRegisters;
        private readonly InMemoryPointSource<ushort> _inputRegisters;
        public InMemorySlaveStorage()
        {
            _coilDiscretes = new InMemoryPointSource<bool>();
            _coilInputs = new InMemoryPointSource<bool>();
            _holdingRegisters = new InMemoryPointSource<ushort>();
            _inputRegisters = new InMemoryPointSource<ushort>();
        }

        /// <summary>
        /// These public properties expose the concrete stores so callers can subscribe to OnChanged
        /// or set values directly.
        /// </summary>
        public InMemoryPointSource<bool> CoilDiscretes => _coilDiscretes;
        public InMemoryPointSource<bool> CoilInputs => _coilInputs;
        public InMemoryPointSource<ushort> HoldingRegisters => _holdingRegisters;
        public InMemoryPointSource<ushort> InputRegisters => _inputRegisters;
        /// <summary>
        /// The explicit interface members hand NModbus the same instances, so its writes raise the
        /// same events.
        /// </summary>
        IPointSource<bool> ISlaveDataStore.CoilDiscretes => _coilDiscretes;
        IPointSource<bool> ISlaveDataStore.CoilInputs => _coilInputs;
        IPointSource<ushort> ISlaveDataStore.HoldingRegisters => _holdingRegisters;
        IPointSource<ushort> ISlaveDataStore.InputRegisters => _inputRegisters;
    }
}
