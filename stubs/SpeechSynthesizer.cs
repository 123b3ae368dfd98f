// Stand-in for System.Speech (the Windows speech engine): Speak hands the text to espeak-ng. There
// is no sound device here, so espeak-ng writes the speech to speech.wav in the temp folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace System.Speech.Synthesis
{
    public class SpeechSynthesizer : IDisposable
    {
        public void Speak(string textToSpeak)
        {
            ProcessStartInfo psi = new ProcessStartInfo("espeak-ng", "-w \"" + Path.Combine(Path.GetTempPath(), "speech.wav") + "\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            using (Process p = Process.Start(psi))
            {
                using (StreamWriter sw = new StreamWriter(p.StandardInput.BaseStream, new UTF8Encoding(false)))
                {
                    sw.Write(textToSpeak);
                }
                p.WaitForExit();
            }
        }

        public void Dispose()
        {
        }
    }
}
