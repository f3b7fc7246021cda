/*
 * Stand-in for the camera's PTP DLL; it is not the camera's own code. It plays a camera kept in the
 * folder that the environment variable UVCTALK_CAMERA names, connected only while that folder
 * exists. The files model and serial hold the camera's model and serial, and a camera path such as
 * C:\isp\afn_CDcA.bin is the file isp/afn_CDcA.bin inside the folder. PtpFunc returns 0 for
 * success and 1 for a disconnected camera, a missing file or an unknown command.
 */
using System;
using System.IO;

namespace UVCTalk
{
    public class ForDllInterface
    {
        /// <summary>
        /// The command is the timeout token followed by the command and its arguments.
        /// </summary>
        public int PtpFunc(ref string command, ref string data1, ref string data2, ref string data3)
        {
            string camera = Environment.GetEnvironmentVariable("UVCTALK_CAMERA");
            if (string.IsNullOrEmpty(camera) || !Directory.Exists(camera))
            {
                return 1;
            }
            string[] words = command.Split(new[] { ' ' }, 4);
            string name = words.Length > 1 ? words[1] : string.Empty;
            string model = Path.Combine(camera, "model");
            string serial = Path.Combine(camera, "serial");
            if (name == "enable-rshell")
            {
                return 0;
            }
            if (name == "GetModelAndSerialNumber" && File.Exists(model) && File.Exists(serial))
            {
                data1 = File.ReadAllText(model).Trim();
                data2 = File.ReadAllText(serial).Trim();
                return 0;
            }
            if (name == "propaget" && words.Length == 3 && words[2] == "cameraSerialNumber" && File.Exists(serial))
            {
                data1 = File.ReadAllText(serial).Trim();
                return 0;
            }
            if (name == "PullFileDirect" && words.Length == 4)
            {
                string cameraPath = words[2].Substring(words[2].IndexOf('\\') + 1).Replace('\\', Path.DirectorySeparatorChar);
                string source = Path.Combine(camera, cameraPath);
                if (File.Exists(source))
                {
                    File.Copy(source, words[3], true);
                    return 0;
                }
            }
            return 1;
        }
    }
}
