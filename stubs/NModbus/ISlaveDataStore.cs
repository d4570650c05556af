// Stand-in for NModbus, which the NuGet registry here does not serve: only the members src/ uses.
namespace NModbus
{
    public interface ISlaveDataStore
    {
        IPointSource<bool> CoilDiscretes { get; }
        IPointSource<bool> CoilInputs { get; }
        IPointSource<ushort> HoldingRegisters { get; }
        IPointSource<ushort> InputRegisters { get; }
    }
}
