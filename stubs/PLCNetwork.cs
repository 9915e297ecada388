// Stand-in for the host program's PLCNetwork base class, which can't be had here: the members MelsecNet overrides.
namespace AuroraPLC
{
    public abstract class PLCNetwork
    {
        public abstract void SetInitParams(short channelNo, short mode, short stationNo);

        public abstract bool OpenToPLC();

        public abstract bool CloseToPLC();

        public abstract bool ReceiveFromPLC(short devType, short startDevNo, ref short readByteSize, ref short readData);

        public abstract bool SendToPLC(short devType, short startDevNo, ref short writtenByteSize, ref short writtenData);
    }
}
