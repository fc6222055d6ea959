/*
 * With no arguments, prints the installed voice names, one per line. Otherwise it expects text, an
 * output path and a voice description, writes the WAV file, then prints the byte length of the
 * same speech.
 */
using System;
using TextToWavLib;

class Program
{
    static void Main(string[] args)
    {
        Converter converter = new Converter();
        if (args.Length == 0)
        {
            Console.WriteLine(String.Join("\n", converter.getInstalledVoices()));
            return;
        }
        converter.TextToWav(args[0], args[1], args[2]);
        Console.WriteLine(converter.TextToWav(args[0], args[2]).Length + " bytes");
    }
}
