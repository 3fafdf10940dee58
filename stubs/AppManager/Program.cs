// Stand-in for the manager program, AppManager.exe, that RunApps starts when no launch
// command is stored for a position. The real manager is another program and is not here.
using System;

namespace AppManager
{
    class Program
    {
        static void Main(string[] args)
        {
            // Show each argument received, one to a line, and do nothing else.
            foreach (string sArg in args)
            {
                Console.WriteLine(sArg);
            }
        }
    }
}
