/*
 * Checks Converter's voice listing, WAV format, byte output, voice choice and clearing of old WAV
 * files during a web request. xUnit creates a new instance for each test, so each test gets its
 * own random temporary folder from dir. The web test hosts an application in that folder and calls
 * WebRequest.Speak across the application-domain boundary.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using TextToWavLib;
using Xunit;

public class ConverterTests
{
    readonly Converter converter = new Converter();
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    string Temp(string name) { return Path.Combine(dir, name); }

    [Fact]
    public void ListsEspeakVoices()
    {
        String[] voices = converter.getInstalledVoices();
        Assert.True(voices.Length > 1);
        Assert.Contains("English_(America)", voices);
    }

    [Fact]
    public void WritesElevenKilohertzEightBitMonoWav()
    {
        // An existing .wav file must survive a call made outside a web request.
        File.WriteAllText(Temp("old.wav"), "");
        converter.TextToWav("Hello", Temp("hello"), "English_(America)");
        // A path without an extension gets .wav appended.
        byte[] wav = File.ReadAllBytes(Temp("hello.wav"));
        // In a WAV header, offsets 22, 24 and 34 hold the channel count, the sample rate and the
        // bits per sample.
        Assert.Equal(1, BitConverter.ToInt16(wav, 22));
        Assert.Equal(11025, BitConverter.ToInt32(wav, 24));
        Assert.Equal(8, BitConverter.ToInt16(wav, 34));
        Assert.True(File.Exists(Temp("old.wav")));

        // A path that already ends in .wav, in any letter case, is kept as it is.
        converter.TextToWav("Hello", Temp("upper.WAV"), "");
        Assert.True(File.Exists(Temp("upper.WAV")));
        Assert.False(File.Exists(Temp("upper.WAV.wav")));
    }

    [Fact]
    public void ReturnsTheBytesOfTheFile()
    {
        converter.TextToWav("Hello", Temp("hello"), "");
        Assert.Equal(File.ReadAllBytes(Temp("hello.wav")), converter.TextToWav("Hello", ""));
    }

    [Fact]
    public void PicksTheVoiceByItsDescription()
    {
        byte[] standard = converter.TextToWav("Hello", "");
        Assert.NotEqual(standard, converter.TextToWav("Hello", "English_(America)"));
        // An unknown description falls back to the default voice, giving the same bytes as an
        // empty description.
        Assert.Equal(standard, converter.TextToWav("Hello", "No such voice"));
    }

    [Fact]
    public void ClearsOldWavFilesInsideAWebRequest()
    {
        Directory.CreateDirectory(Temp("bin"));
        // The hosted application loads assemblies from its bin folder, so the test's DLLs are
        // copied there.
        foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            File.Copy(dll, Temp("bin/" + Path.GetFileName(dll)));
        File.WriteAllText(Temp("old.wav"), "");
        File.WriteAllText(Temp("keep.txt"), "");

        ((WebRequest)ApplicationHost.CreateApplicationHost(typeof(WebRequest), "/", dir)).Speak();

        Assert.False(File.Exists(Temp("old.wav")));
        Assert.True(File.Exists(Temp("keep.txt")));
        Assert.True(File.Exists(Temp("new.wav")));
    }

    public class WebRequest : MarshalByRefObject
    {
        public void Speak()
        {
            // Provides a current request so that Server.MapPath resolves new.wav inside the
            // application's folder, which is dir.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("a.aspx", "", TextWriter.Null));
            new Converter().TextToWav("Hello", HttpContext.Current.Server.MapPath("new.wav"), "");
        }
    }
}
