/*
 * Connects to a PLC through the native MDFUNC32 functions behind the PLCNetwork overrides.
 * SetInitParams stores the channel, mode and station number, and OpenToPLC fills
 * _pathForOpenedLine with the handle from mdOpen. SendToPLC and ReceiveFromPLC then use that
 * handle together with the stored station number, so parameters must be set and the line opened
 * first. A native return code of 0 counts as success, and IsConnected records whether the path is
 * taken to be open.
 */
using Aurora.Api;
using AuroraPLC;
using System;
using System.Runtime.InteropServices;

namespace AuroraMelsecNet
{
    public class MelsecNet : PLCNetwork
    {
        #region APIImportFunctions

        [DllImport("MDFUNC32.DLL", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern short mdOpen(short chan, short mode, ref int path);

        [DllImport("MDFUNC32.DLL", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern short mdClose(int path);

        [DllImport("MDFUNC32.DLL", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern short mdSend(int path, short stno, short devtyp, short devno, ref short size, ref short data);

        [DllImport("MDFUNC32.DLL", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern short mdReceive(int path, short stno, short devtyp, short devno, ref short size, ref short data);
        #endregion
        /// <summary>
        /// Written by mdOpen through the ref argument, then passed to every close, send and receive
        /// call.
        /// </summary>
        private int _pathForOpenedLine;

        private short _channelNo;
        private short _mode;
        private short _stationNo;

        private readonly Logger Log = new Logger("PLC MelsecNet");

        private bool IsConnected = false;

        private const int _success = 0;

        public MelsecNet()
        {
        }

        public override void SetInitParams(short channelNo, short mode, short stationNo)
        {
            _channelNo = channelNo;
            _mode = mode;
            _stationNo = stationNo;
        }

        public override bool OpenToPLC()
        {
            try
            {
                // Closes the previous path before reopening. If that close fails, IsConnected
                // stays true, but mdOpen still runs and overwrites the handle.
                if (IsConnected == true)
                {
                    short retgen1 = mdClose(_pathForOpenedLine);
                    IsConnected = retgen1 != _success;
                    Log.I($"mdClose: 0x{retgen1:x8} [Hex]", "OpenToPLC");
                }

                short retgen = mdOpen(_channelNo, _mode, ref _pathForOpenedLine);
                IsConnected = retgen == _success;
                Log.I($"mdOpen: 0x{retgen:x8} [Hex]", "OpenToPLC");
                if (!IsConnected)
                {
                    return false;
                }
                return IsConnected;
            }
            catch (Exception ex)
            {
                Log.E("Exception from mdOpen: " + ex.Message, "OpenToPLC");
                IsConnected = false;
                return false;
            }
        }

        public override bool CloseToPLC()
        {
            try
            {
                short retgen = mdClose(_pathForOpenedLine);
                // IsConnected becomes false only when mdClose returns 0, and the method returns
                // its inverse, so true means the line closed.
                IsConnected = retgen != _success;
                Log.I($"mdClose: 0x{retgen:x8} [Hex]", "CloseToPLC");
            }
            catch (Exception ex)
            {
                Log.E("Exception from mdClose: " + ex.Message, "CloseToPLC");
                // On an exception IsConnected is left unchanged, so a line that was open reports
                // false.
                return !IsConnected;
            }
            return !IsConnected;
        }

        public override bool ReceiveFromPLC(short devType, short startDevNo, ref short readByteSize, ref short readData)
        {
            // No IsConnected check is made. The native call gets the address of readData, so
            // callers pass the first element of their buffer.
            short retgen = mdReceive(_pathForOpenedLine, _stationNo, devType, startDevNo, ref readByteSize, ref readData);
            return retgen == _success;
        }

        public override bool SendToPLC(short devType, short startDevNo, ref short writtenByteSize, ref short writtenData)
        {
            // Works like ReceiveFromPLC, but takes writtenData as the start of the outgoing
            // buffer.
            short retgen = mdSend(_pathForOpenedLine, _stationNo, devType, startDevNo, ref writtenByteSize, ref writtenData);
            return retgen == _success;
        }
    }
}
