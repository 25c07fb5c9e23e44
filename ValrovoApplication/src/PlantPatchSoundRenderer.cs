/*
 * Plays short sound cues from the tail of one WAV clip through DirectSound. The constructor binds
 * a device to the owner control, then loads the clip from the assembly's embedded resource into a
 * secondary buffer. Each play method seeks back from the buffer's end and starts playback, so a
 * tick is the clip's last hundredth of a second and a beep its last tenth.
 */
using System;
using System.Windows.Forms;
using System.Reflection; 
using Microsoft.DirectX.DirectSound;
using System.IO;

namespace ValrovoApplication
{
    public class PlantPatchSoundRenderer
    {
        Device dsDevice = null;
        SecondaryBuffer dsBuffer = null;
   
        /// <summary>
        /// Byte length of the loaded stream; both play methods count back from it to pick the start
        /// position.
        /// </summary>
        int bufferBytes = 0;
        
        bool isPlaying = false;
         
        public PlantPatchSoundRenderer(Control owner)
        {
            // Without a sound device no buffer is made, and the cues stay silent.
            if (InitializeDirectSound(owner))
                LoadSoundFile(@"C:\Documents and Settings\sampleuser\Desktop\CS470 Software project\valrovo\sounds\a.wav");
        }

        private bool InitializeDirectSound(Control owner)
        {
            try
            {
                dsDevice = new Device();
                // Priority level ties the device to the owner control's window.
                dsDevice.SetCooperativeLevel(owner, CooperativeLevel.Priority);
            }
            catch 
            {
                MessageBox.Show(@"Unable to create sound device. Sample will now exit.");
                return false;
            }

            return true;
        }
        
        private bool LoadSoundFile(String name)
        {
            try
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                // The clip comes from the embedded resource stream, and the stream's full length
                // sizes the buffer.
                Stream str = myAssembly.GetManifestResourceStream("ValrovoApplication.a.wav");
                 
                BufferDescription dsBufferDescription = new BufferDescription();
               
                dsBufferDescription.BufferBytes = (int)str.Length;

                bufferBytes = dsBufferDescription.BufferBytes;

                dsBuffer = new SecondaryBuffer(str, (int)str.Length, dsBufferDescription, dsDevice);
                
                str.Close();
            }
            catch(Exception) 
            {
                MessageBox.Show(@"Unable to setup sound buffer.");
                return false;
            }

            return true;
        }

        public void PlayTick()
        {
            if (dsBuffer == null)
                return;
          
            // Callers wait in 50 ms steps while the flag is set; it is cleared right after Play is
            // called.
            while (isPlaying)
            {
                System.Threading.Thread.Sleep(50);
            }

            isPlaying = true;

            // For 176400 bytes per second this rounds to 1764, so playback starts 1764 bytes
            // before the end.
            int hundredthOfASecond =
                (int)Math.Round(dsBuffer.Format.AverageBytesPerSecond * 0.01f);

            dsBuffer.SetCurrentPosition(bufferBytes - hundredthOfASecond);
            dsBuffer.Play(0, BufferPlayFlags.Default);
            isPlaying = false;
          
            
        }

        public void PlayBeep()
        {
            if (dsBuffer == null)
                return;

            while (isPlaying)
            {
                System.Threading.Thread.Sleep(50);
            }

            isPlaying = true;

            // For 176400 bytes per second this gives 17640 bytes, ten times the tick's span.
            int tenthOfASecond =
                (int)Math.Round(dsBuffer.Format.AverageBytesPerSecond * 0.1f);

            dsBuffer.SetCurrentPosition(bufferBytes - tenthOfASecond);
            dsBuffer.Play(0, BufferPlayFlags.Default);
            isPlaying = false;


        }
    }
}
