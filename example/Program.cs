// Does the host program's part: dotnet run --project example -- CHANNEL MODE STATION DEVTYPE DEVNO WORD...
using System;
using System.Linq;
using AuroraMelsecNet;
using AuroraPLC;

short[] numbers = args.Select(short.Parse).ToArray();
short[] written = numbers[5..];
short[] read = new short[written.Length];
short size = (short)(written.Length * 2);

PLCNetwork plc = new MelsecNet();
plc.SetInitParams(numbers[0], numbers[1], numbers[2]);
Console.WriteLine($"OpenToPLC: {plc.OpenToPLC()}");
Console.WriteLine($"SendToPLC: {plc.SendToPLC(numbers[3], numbers[4], ref size, ref written[0])}");
Console.WriteLine($"ReceiveFromPLC: {plc.ReceiveFromPLC(numbers[3], numbers[4], ref size, ref read[0])}");
Console.WriteLine($"CloseToPLC: {plc.CloseToPLC()}");
Console.WriteLine(string.Join(" ", read));
