using System;

internal static class Logging {
// Writes one line to standard error: the level, then the message formatted with its args.
internal static void Log(int level, string format, params object[] args){
	Console.Error.WriteLine(string.Concat(level.ToString(), " ", string.Format(format, args)));
}
}
