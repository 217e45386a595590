/*
 * Writes each message as one line to standard error.
 */
using System;

namespace FirstNetSIService3.Models
{
    public class Errlog
    {
        public void WriteLog(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
