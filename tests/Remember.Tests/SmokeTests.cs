using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Remember;
using Remember.General;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void Smoke()
    {
        string dir = Path.Combine(Path.GetTempPath(), "remember-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Directory.SetCurrentDirectory(dir);
        AppDomain.CurrentDomain.SetData("DataDirectory", dir);
        Console.WriteLine("entry: " + (Assembly.GetEntryAssembly()?.Location ?? "null"));
        Console.WriteLine("cfg: " + LoggerWriter.Logger.LogFilePath);
        Common.DB_PATH = "Data/RemDB.sqlite"; Directory.CreateDirectory("Data"); File.WriteAllBytes(Common.DB_PATH, new byte[0]);
        Handler.ResetContext();
        DBInitializer.Initialize();
        Assert.Equal(2, Handler.Alguritems.Count);
        Assert.Equal(6, Handler.Categories.Count);
        Handler.AddTasks(Handler.Alguritems[1], Handler.Categories[0], "abc", DateTime.Today, "c");
        Assert.Single(Handler.Tasks);
        Assert.NotNull(Handler.Tasks[0].Category);
    }
}
