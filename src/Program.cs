using System;
using System.Linq;
using System.Text;
using System.IO;

namespace RunApps
{
    class Program
    {
        static void Main(string[] args)
        {
            // Parse the command line
            string sPos = "";
            string sParmWidth = "32";
            string sParmHgt = "32";
            string sParmDigits = "0";
            string sKey = "Today";
            int icntr;
            for (icntr = 0; icntr < args.Length; icntr++)
            {
                // Only a prefix match is checked, and a later duplicate option overrides an
                // earlier one. Unknown arguments are ignored.
                if (args[icntr].IndexOf("-pos=") == 0)
                {
                    sPos = args[icntr].Substring(5);
                }
                else if (args[icntr].IndexOf("-pw=") == 0)
                {
                    sParmWidth = args[icntr].Substring(4);
                }
                else if (args[icntr].IndexOf("-ph=") == 0)
                {
                    sParmHgt = args[icntr].Substring(4);
                }
                else if (args[icntr].IndexOf("-dg=") == 0)
                {
                    sParmDigits = args[icntr].Substring(4);
                }
                else if (args[icntr].IndexOf("-key=") == 0)
                {
                    sKey = args[icntr].Substring(5);
                }
            }

            // Get this executable's start up path.
            string path;
            // The manager tool is expected beside this executable, not in the current directory.
            path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

            string sLaunchPath = "";
            string sLaunchParms = "";

            // Read the registry.
            try
            {
                // A missing key makes GetValue return null and ToString throw. The empty catch
                // then leaves both values empty, which sends control to the manager branch.
                sLaunchPath = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\SELVILINApplicationManager\" + sKey + @"\Items\" + sPos, "LaunchPath", "").ToString();
                sLaunchParms = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\SELVILINApplicationManager\" + sKey + @"\Items\" + sPos, "LaunchParms", "").ToString();
            }
            catch
            { }

            // If there is a launch command in the registry start that program.

            if (sLaunchPath.Length > 0)
            {
                // A failed launch opens the manager instead, so the user sees it and can mend the entry.
                try
                {
                    System.Diagnostics.Process.Start(sLaunchPath, sLaunchParms);
                }
                catch
                {
                    sLaunchPath = "";
                }
            }
            if (sLaunchPath.Length == 0) // Else, or if it failed, start AppManager with a parameter and the key
            {
                string sAppManager = path + "\\AppManager.exe";
                System.Diagnostics.Process.Start(sAppManager, QuoteArgument("-pos=" + sPos) + " " + QuoteArgument("-pw=" + sParmWidth) + " " + QuoteArgument("-ph=" + sParmHgt) + " " + QuoteArgument("-dg=" + sParmDigits) + " " + QuoteArgument("-key=" + sKey));
            }

        }

        // Wrap a single argument in quotes so that spaces and quotes inside it survive command line parsing.
        static string QuoteArgument(string value)
        {
            // Produces the quoting that the Windows command line parser undoes: backslashes are
            // literal unless they precede a quote. For example, a"b becomes "a\"b", and c:\dir\
            // becomes "c:\dir\\".
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char ch in value ?? "")
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (ch == '"')
                {
                    // Before a quote, each pending backslash is doubled and one more escapes the
                    // quote itself, so two backslashes then a quote emit five backslashes and the
                    // quote.
                    sb.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    sb.Append('\\', backslashes);
                }
                sb.Append(ch);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped.
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
    }
}
