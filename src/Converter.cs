/*
 * Converts text into 11 kHz 8-bit mono speech through the SpeechLib voice, either writing a WAV
 * file or returning WAV bytes. Each method creates its own SpVoice and picks a voice by comparing
 * description text, so a name returned by getInstalledVoices can be passed back as voiceIdString.
 * The file overload first clears .wav files from the current web request's directory, while the
 * byte overload renders into memory and prepends a 44-byte header itself. Calls share no state.
 */
using System;
using System.Web;
using SpeechLib;
using System.IO;

namespace TextToWavLib
{
    public class Converter
    {
        /// <summary>
        /// Returns one description per installed voice, in enumeration order, each read with locale
        /// 1033, the same locale the conversion methods compare against.
        /// </summary>
        public String[] getInstalledVoices()
        {
            SpeechLib.SpVoice voice = new SpeechLib.SpVoiceClass();

            ISpeechObjectTokens voices = voice.GetVoices("","");
            String[] voic = new String[voices.Count];
            for (int i = 0; i < voices.Count; i++)
            {
                voic[i] = voices.Item(i).GetDescription(1033);
            }
           return voic;
        }

        public void TextToWav(String inputText,String filePath, String voiceIdString)
        {
            try
            {
               
                HttpContext CurContext = HttpContext.Current;
                if (CurContext != null)
                {
                    // Under ASP.NET, every .wav file in the request's mapped directory is deleted
                    // before the new file is written.
                    DirectoryInfo directory = new DirectoryInfo(CurContext.Server.MapPath("."));
                    FileInfo[] fi = directory.GetFiles("*.wav");
                    foreach (FileInfo f in fi)
                    {
                        File.Delete(CurContext.Server.MapPath(f.Name));
                    }
                }
                SpeechLib.SpeechVoiceSpeakFlags SpFlags = SpeechLib.SpeechVoiceSpeakFlags.SVSFlagsAsync;
                SpeechLib.SpVoice voice = new SpeechLib.SpVoiceClass();
                // An empty string keeps the default voice. Otherwise the last voice whose
                // description matches wins, and if none matches the default voice stays.
                if (voiceIdString != string.Empty)
                {
                    SpeechLib.ISpeechObjectTokens voices = voice.GetVoices("", "");
                    String[] voic = new String[voices.Count];
                    for (int i = 0; i < voices.Count; i++)
                    {
                        voic[i] = voices.Item(i).GetDescription(1033);
                        if (voic[i] == voiceIdString)
                            voice.Voice = voices.Item(i);
                    }

                }
                SpeechLib.SpeechStreamFileMode SpFileMode = SpeechLib.SpeechStreamFileMode.SSFMCreateForWrite;
                SpeechLib.SpFileStream SpFileStream = new SpeechLib.SpFileStreamClass();
                SpFileStream.Format.Type = SpeechAudioFormatType.SAFT11kHz8BitMono;
                // The extension check ignores case, so "out.WAV" is kept as is, while "out"
                // becomes "out.wav".
                if (!filePath.ToLower().EndsWith(".wav"))
                    filePath = filePath + ".wav";
                SpFileStream.Open(filePath, SpFileMode, false);
                voice.AudioOutputStream = SpFileStream;
                voice.Speak(inputText, SpFlags);
                // Speak was started asynchronously, so this waits with no timeout before the
                // stream is closed. Closing any earlier could cut the audio short.
                voice.WaitUntilDone(-1);
                SpFileStream.Close();
               
            }
            catch
            {
               
                throw;
            }
        }
        public byte[] TextToWav(String inputText, String voiceIdString)
        {
            byte[] fileData=null;
            try
            {

                SpeechLib.SpeechVoiceSpeakFlags SpFlags = SpeechLib.SpeechVoiceSpeakFlags.SVSFlagsAsync;
                SpeechLib.SpVoice voice = new SpeechLib.SpVoiceClass();
                if (voiceIdString != string.Empty)
                {
                    SpeechLib.ISpeechObjectTokens voices = voice.GetVoices("", "");
                    String[] voic = new String[voices.Count];
                    for (int i = 0; i < voices.Count; i++)
                    {
                        voic[i] = voices.Item(i).GetDescription(1033);
                        if (voic[i] == voiceIdString)
                            voice.Voice = voices.Item(i);
                    }

                }

                SpeechLib.SpMemoryStream memStream = new SpeechLib.SpMemoryStreamClass();
                memStream.Format.Type = SpeechAudioFormatType.SAFT11kHz8BitMono;

                voice.AudioOutputStream = memStream;
                voice.Speak(inputText, SpFlags);
                voice.WaitUntilDone(-1);

                memStream.Seek(0, SpeechStreamSeekPositionType.SSSPTRelativeToStart);

                // GetData gives bare samples; a WAV header goes before them.
                byte[] samples = (byte[])memStream.GetData();
                MemoryStream wav = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(wav);
                writer.Write("RIFF".ToCharArray());
                // RIFF size counts everything after this field: "WAVE" (4), the fmt chunk (24) and
                // the data header (8), plus the samples. For example, 1000 samples give 1036, in a
                // 1044-byte file.
                writer.Write(36 + samples.Length);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)1); // PCM
                writer.Write((short)1);
                // Sample rate, then byte rate, which is 11025 × 1 channel × 1 byte, followed by
                // block align 1 and 8 bits per sample. These must match the format set on
                // memStream.
                writer.Write(11025);
                writer.Write(11025);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                writer.Write(samples.Length);
                writer.Write(samples);
                fileData = wav.ToArray();
            }
            catch
            {

                throw;
            }
            return fileData;
        }
    }
}
