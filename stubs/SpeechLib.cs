// Stand-in for SpeechLib, SAPI 5's COM interop: the members TextToWavLib calls, speaking through espeak-ng.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SpeechLib
{
    public enum SpeechVoiceSpeakFlags { SVSFlagsAsync }
    public enum SpeechStreamFileMode { SSFMCreateForWrite }
    public enum SpeechAudioFormatType { SAFT11kHz8BitMono }
    public enum SpeechStreamSeekPositionType { SSSPTRelativeToStart }

    public class SpObjectToken
    {
        internal string Name, File;
        /// <summary>
        /// Ignores locale and returns the espeak-ng name column; SAPI's GetDescription gives the
        /// token's description for the given locale.
        /// </summary>
        public string GetDescription(int locale) { return Name; }
    }

    public interface ISpeechObjectTokens
    {
        int Count { get; }
        SpObjectToken Item(int index);
    }

    class SpObjectTokens : List<SpObjectToken>, ISpeechObjectTokens
    {
        public SpObjectToken Item(int index) { return this[index]; }
    }

    public class SpAudioFormat
    {
        public SpeechAudioFormatType Type;
    }

    // Streams hold 11 kHz 8-bit mono samples; a file stream puts a WAV header before them on closing.
    public abstract class SpStream
    {
        public SpAudioFormat Format { get; } = new SpAudioFormat();
        internal Stream Data = new MemoryStream();
    }

    public class SpFileStream : SpStream
    {
        public void Open(string fileName, SpeechStreamFileMode mode, bool doEvents) { Data = File.Create(fileName); Data.Position = 44; }

        public void Close()
        {
            int size = (int)Data.Length - 44;
            BinaryWriter writer = new BinaryWriter(Data);
            Data.Position = 0;
            writer.Write("RIFF".ToCharArray());
            writer.Write(36 + size);
            writer.Write("WAVEfmt ".ToCharArray());
            writer.Write(16);
            writer.Write((short)1); // PCM
            writer.Write((short)1);
            writer.Write(11025);
            writer.Write(11025);
            writer.Write((short)1);
            writer.Write((short)8);
            writer.Write("data".ToCharArray());
            writer.Write(size);
            writer.Close();
        }
    }
    public class SpFileStreamClass : SpFileStream { }

    public class SpMemoryStream : SpStream
    {
        public void Seek(long offset, SpeechStreamSeekPositionType origin) { Data.Seek(offset, SeekOrigin.Begin); }
        public object GetData() { return ((MemoryStream)Data).ToArray(); }
    }
    public class SpMemoryStreamClass : SpMemoryStream { }

    public class SpVoice
    {
        public SpObjectToken Voice { get; set; }
        public SpStream AudioOutputStream { get; set; }

        // A token a line of `espeak-ng --voices`: VoiceName describes it, -v takes File.
        public ISpeechObjectTokens GetVoices(string requiredAttributes, string optionalAttributes)
        {
            // Both attribute filters are ignored and every listed voice is returned; SAPI returns
            // only the tokens that match them.
            SpObjectTokens voices = new SpObjectTokens();
            string[] lines = Encoding.UTF8.GetString(Espeak("--voices", "")).Trim().Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                string[] columns = lines[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                voices.Add(new SpObjectToken { Name = columns[3], File = columns[4] });
            }
            return voices;
        }

        // Speaks at once. Every other high byte + 128 of espeak-ng's 22050 Hz 16-bit samples is 11 kHz 8-bit.
        public int Speak(string text, SpeechVoiceSpeakFlags flags)
        {
            byte[] wav = Espeak(Voice == null ? "--stdout" : "--stdout -v " + Voice.File, text);
            for (int i = 45; i < wav.Length; i += 4)
                AudioOutputStream.Data.WriteByte((byte)(wav[i] + 128));
            // Fixed value; SAPI's Speak returns the stream number of the queued speech.
            return 1;
        }

        /// <summary>
        /// Does nothing and returns nothing; SAPI's WaitUntilDone waits up to msTimeout for
        /// asynchronous speech and returns whether it finished.
        /// </summary>
        public void WaitUntilDone(int msTimeout) { }

        static byte[] Espeak(string arguments, string input)
        {
            ProcessStartInfo start = new ProcessStartInfo("espeak-ng", arguments)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            using (Process process = Process.Start(start))
            {
                byte[] text = Encoding.UTF8.GetBytes(input);
                process.StandardInput.BaseStream.Write(text, 0, text.Length);
                process.StandardInput.Close();
                MemoryStream output = new MemoryStream();
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                return output.ToArray();
            }
        }
    }
    public class SpVoiceClass : SpVoice { }
}
