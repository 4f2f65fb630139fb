// Stand-in for the Windows Phone device: starts WP Bench on the stand-in phone and reads the user's touch,
// a command a line, from standard input.
using System;
using WindowsPhone;

namespace Emulator
{
    public static class Program
    {
        public static int Main()
        {
            return new Phone(typeof(wpbenchmark.App).Assembly, Console.Out).Run(Console.In);
        }
    }
}
