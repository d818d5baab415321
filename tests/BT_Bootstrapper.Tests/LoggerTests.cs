using System;
using System.IO;
using Xunit;

namespace BT_Bootstrapper.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void LogWritesTypeArrowAndMessage()
        {
            var Output = new StringWriter();
            // Console output is process-wide, so redirecting it captures what Log writes.
            Console.SetOut(Output);
            Logger.Log("message", Logger.LogType.Warning);
            Assert.Equal($"[WARNING] -> message{Environment.NewLine}", Output.ToString());
        }
    }
}
