// Stand-in for NModbus, which the NuGet registry here does not serve: only the members src/ uses.
namespace NModbus
{
    public interface IPointSource<TPoint>
    {
        TPoint[] ReadPoints(ushort startAddress, ushort numberOfPoints);

        void WritePoints(ushort startAddress, TPoint[] points);
    }
}
