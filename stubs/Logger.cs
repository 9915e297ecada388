// Stand-in for the host program's Logger, which can't be had here: one line a call, info to stdout, errors to stderr.
using System;

namespace Aurora.Api
{
    public class Logger
    {
        private readonly string _name;

        public Logger(string name)
        {
            _name = name;
        }

        public void I(string message, string method)
        {
            Console.Out.WriteLine($"I [{_name}] {method}: {message}");
        }

        public void E(string message, string method)
        {
            Console.Error.WriteLine($"E [{_name}] {method}: {message}");
        }
    }
}
