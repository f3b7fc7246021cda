/*
 * Shared log. Each Write appends one line, the time, class, method and message separated by tabs,
 * to the day's file LogBaseName_yyyyMMdd.log in SaveDirectory, making the folder when it is
 * missing. Writes from several threads take a lock, so lines never interleave.
 */
using System;
using System.IO;

namespace Logger
{
    public sealed class RollingLogger
    {
        private static readonly RollingLogger instance = new RollingLogger();
        public static RollingLogger Instance
        {
            get { return instance; }
        }
        private readonly object writeLock = new object();

        public string LogBaseName { get; set; }
        public string SaveDirectory { get; set; }

        private RollingLogger()
        {
        }

        public void Write(string className, string methodName, string message)
        {
            DateTime now = DateTime.Now;
            lock (writeLock)
            {
                Directory.CreateDirectory(SaveDirectory);
                string fileName = Path.Combine(SaveDirectory, LogBaseName + "_" + now.ToString("yyyyMMdd") + ".log");
                File.AppendAllText(fileName, string.Format("{0:yyyy/MM/dd HH:mm:ss.fff}\t{1}\t{2}\t{3}{4}", now, className, methodName, message, Environment.NewLine));
            }
        }
    }
}
