using System;
using TextToWavLib;

class Program
{
    static void Main(string[] args)
    {
        Converter converter = new Converter();
        if (args.Length == 0)
        {
            foreach (String voice in converter.getInstalledVoices())
                Console.WriteLine(voice);
            return;
        }
        String voiceName = args.Length > 2 ? args[2] : "";
        converter.TextToWav(args[0], args[1], voiceName);
        Console.WriteLine(converter.TextToWav(args[0], voiceName).Length + " bytes");
    }
}
