using System;
using System.Linq;
using static ElneBex.ExitWindows;

namespace ElneBex
{
    class Program
    {
        // Usage: example [EWX_… or number …]; the types given are OR-ed, none means EWX_LOGOFF.
        static void Main(string[] args)
        {
            var type = args.Aggregate(EixtWindowsType.EWX_LOGOFF, (t, a) => t | (EixtWindowsType)Enum.Parse(typeof(EixtWindowsType), a));
            Console.WriteLine(MyExitWindows(type) ? $"Exit requested: {type}" : $"Exit refused: {type}");
        }
    }
}
