/*
 * Runs MelsecNet through its PLCNetwork base type, one xUnit fact per behaviour: opening, closing,
 * a write-then-read round trip, and calls on a closed line. Each fact gets its lines from Open,
 * which sets channel, mode and station and asserts the open, so a failed open ends the fact there.
 * Each fact closes what it opened.
 */
using AuroraMelsecNet;
using AuroraPLC;
using Xunit;

namespace AuroraMelsecNet.Tests
{
    public class MelsecNetTests
    {
        private const short BoardChannel = 51;
        private const short DevType = 13;

        private static PLCNetwork Open(short stationNo)
        {
            PLCNetwork plc = new MelsecNet();
            plc.SetInitParams(BoardChannel, -1, stationNo);
            Assert.True(plc.OpenToPLC());
            return plc;
        }

        [Fact]
        public void OpenSucceedsOnTheBoardAndRepeatedOpensCloseTheOldLine()
        {
            PLCNetwork plc = Open(1);
            // Each repeated open must close the old line first, or the board runs out of paths.
            for (int i = 0; i < 20; i++)
            {
                Assert.True(plc.OpenToPLC());
            }
            Assert.True(plc.CloseToPLC());

            PLCNetwork noBoard = new MelsecNet();
            // Channel 0 is expected to fail to open, so no close follows.
            noBoard.SetInitParams(0, -1, 1);
            Assert.False(noBoard.OpenToPLC());
        }

        [Fact]
        public void CloseIsTrueAfterAnOpenAndFalseWhenNothingIsOpen()
        {
            PLCNetwork plc = Open(1);
            Assert.True(plc.CloseToPLC());
            // With nothing left open, a second close must report false.
            Assert.False(plc.CloseToPLC());
        }

        [Fact]
        public void WrittenWordsReadBackAndOtherStationsAreApart()
        {
            PLCNetwork plc = Open(1);
            short[] written = { 7, -3, 1200 };
            // Size counts bytes, two per word, so three words give 6.
            short size = (short)(written.Length * 2);
            Assert.True(plc.SendToPLC(DevType, 200, ref size, ref written[0]));

            short[] read = new short[written.Length];
            // Reads the same six bytes from device 200 into a zeroed buffer.
            Assert.True(plc.ReceiveFromPLC(DevType, 200, ref size, ref read[0]));
            Assert.Equal(written, read);
            Assert.True(plc.CloseToPLC());

            PLCNetwork other = Open(2);
            short[] otherRead = new short[written.Length];
            Assert.True(other.ReceiveFromPLC(DevType, 200, ref size, ref otherRead[0]));
            // Station 2 must still read zeros at the same number, so station 1's write stays
            // apart.
            Assert.Equal(new short[written.Length], otherRead);
            Assert.True(other.CloseToPLC());
        }

        [Fact]
        public void SendAndReceiveFailOnAClosedLine()
        {
            PLCNetwork plc = Open(1);
            Assert.True(plc.CloseToPLC());
            // Two bytes cover the single word passed by reference.
            short size = 2;
            short word = 5;
            Assert.False(plc.SendToPLC(DevType, 300, ref size, ref word));
            Assert.False(plc.ReceiveFromPLC(DevType, 300, ref size, ref word));
        }
    }
}
