/*
 * One test for each job, run through the program's own classes with the camera stand-in pointed at
 * a camera folder made here. Everything the program writes lands in a temporary folder: the
 * working directory (DataRegister's relative paths), Mono's registry and the log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Logger;
using Microsoft.Win32;
using NUnit.Framework;
using ThetaUVC_Register;
using ThetaUVC_Register.Properties;

[assembly: Apartment(ApartmentState.STA)]

namespace ThetaUVC_Register.Tests
{
    /// <summary>
    /// Each test starts from SetUp's fresh camera folder and empty working folder; the root, the
    /// environment variables and the accessor are set up once for the whole fixture.
    /// </summary>
    [TestFixture]
    public class JobTests
    {
        private const string Model = "Sample Camera";
        private const string Serial = "00012345";
        /// <summary>
        /// The camera name as the screens print it: the model, then the serial after the XS prefix
        /// in parentheses, matching their format {0}({1}{2}).
        /// </summary>
        private const string Shown = Model + "(XS" + Serial + ")";
        /// <summary>
        /// Three hundred bytes, so the cast wraps: element 256 is 0 and element 299 is 43.
        /// </summary>
        private static readonly byte[] TableA = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
        /// <summary>
        /// A different pattern from TableA, so swapped tables fail the comparison; for example
        /// element 60 is 301, which wraps to 45.
        /// </summary>
        private static readonly byte[] TableB = Enumerable.Range(0, 200).Select(i => (byte)(i * 5 + 1)).ToArray();
        private string root, work, camera, previousDirectory;

        [OneTimeSetUp]
        public void CreateRoot()
        {
            // A new GUID-named folder keeps separate runs apart.
            root = Path.Combine(Path.GetTempPath(), "ThetaUVC_Register.Tests." + Guid.NewGuid().ToString("N"));
            camera = Path.Combine(root, "camera");
            work = Path.Combine(root, "work");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            Environment.SetEnvironmentVariable("UVCTALK_CAMERA", camera);
            previousDirectory = Environment.CurrentDirectory;
            // As under a debugger: a control touched off its own thread throws.
            Control.CheckForIllegalCrossThreadCalls = true;
            // The accessor belongs to the thread that first uses it: the one that runs these tests.
            ThetaSAccessor.Instance.Connect();
        }

        [OneTimeTearDown]
        public void RemoveRoot()
        {
            // The working directory lies inside root, so it is left before the tree is deleted.
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(root, true);
        }

        [SetUp]
        public void MakeCameraAndWorkFolder()
        {
            // Rebuilt before every test because several tests delete the camera folder or
            // overwrite a table.
            Directory.CreateDirectory(Path.Combine(camera, "isp"));
            File.WriteAllText(Path.Combine(camera, "model"), Model);
            File.WriteAllText(Path.Combine(camera, "serial"), Serial);
            File.WriteAllBytes(Path.Combine(camera, "isp", "afn_CDcA.bin"), TableA);
            File.WriteAllBytes(Path.Combine(camera, "isp", "afn_CDcB.bin"), TableB);
            // Leaves work before deleting it, since the previous test left it as the working
            // directory.
            Environment.CurrentDirectory = root;
            if (Directory.Exists(work))
            {
                Directory.Delete(work, true);
            }
            Directory.CreateDirectory(work);
            // DataRegister's relative paths now resolve inside the empty work folder.
            Environment.CurrentDirectory = work;
            RollingLogger.Instance.LogBaseName = "test";
            RollingLogger.Instance.SaveDirectory = Path.Combine(root, "log");
            // Resets the error codes through reflection so that codes recorded by earlier tests do
            // not carry over.
            typeof(Program).GetProperty("ErrorList").SetValue(null, new List<string>());
        }

        [Test]
        public void Start_StoresTablesSetsRegistryAndLogsStartAndEnd()
        {
            string finish = ClickThroughMain();

            Assert.That(finish, Is.EqualTo(Resources.SuccessFinishMessage1 + Shown + Resources.SuccessFinishMessage2));
            // Once decoded, the registry value prm1 leads to table A and prm2 to table B.
            Assert.That(StoredTable("prm1"), Is.EqualTo(TableA));
            Assert.That(StoredTable("prm2"), Is.EqualTo(TableB));
            string log = ReadLog();
            StringAssert.Contains("Application start (ver1.0.0)", log);
            StringAssert.Contains("Application end", log);
        }

        [Test]
        public void SecondStart_OnlyLogsAlreadyStarted()
        {
            // Main names its mutex after the product of the program's own assembly.
            using (var mutex = new Mutex(false, typeof(Program).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product))
            {
                // Holding the mutex makes Main, running in the second thread, find a copy already
                // running.
                mutex.WaitOne();
                // A screen shown by the second copy would keep its thread from ending.
                var second = new Thread(() => RunMain(form => { })) { IsBackground = true };
                second.Start();
                // Join returns false if the thread is still running after ten seconds, so a hang
                // fails the test instead of stalling it.
                Assert.That(second.Join(TimeSpan.FromSeconds(10)), Is.True);
                // Released on this thread, the one that acquired it.
                mutex.ReleaseMutex();
            }
            StringAssert.Contains("Application already started", ReadLog());
        }

        [Test]
        public void WaitForCamera_FollowsTheCameraFolder()
        {
            // No camera folder, so the first poll finds no camera.
            Directory.Delete(camera, true);
            using (var form = new FrmCheckConnection())
            {
                // Show runs Load, which starts the polling timer; its ticks only arrive while this
                // thread pumps messages, hence Pump below.
                form.Show();
                Control ok = form.Controls["btnOK"], desc = form.Controls["lblDesc"];
                string disconnected = Resources.DisconnectedMessage1 + Resources.DisconnectedMessage2;
                Assert.That(desc.Text, Is.EqualTo(disconnected));
                Assert.That(ok.Enabled, Is.False);
                Assert.That(form.Controls["pbxConectionImage"].Visible, Is.True);

                // Rebuilding the camera folder stands in for plugging the camera in.
                MakeCameraAndWorkFolder();
                // The first poll comes after one second, well inside Pump's ten-second limit.
                Assert.That(Pump(() => ok.Enabled), Is.True);
                Assert.That(desc.Text, Is.EqualTo(Resources.ConnectedMessage1 + Shown + Resources.ConnectedMessage2));

                // Unplugging again: the next poll must disable OK and bring back the disconnected
                // text.
                Directory.Delete(camera, true);
                Assert.That(Pump(() => !ok.Enabled), Is.True);
                Assert.That(desc.Text, Is.EqualTo(disconnected));
            }
        }

        [Test]
        public void Cancel_GoesStraightToFinishWithTheFixedCameraName()
        {
            // Without a camera OK stays disabled, so Cancel is the only way on.
            Directory.Delete(camera, true);
            var shown = new List<Form>();
            string finish = null;

            RunMain(form =>
            {
                // Every screen Main shows is recorded, to prove that the register screen never
                // appears.
                shown.Add(form);
                if (form is FrmCheckConnection)
                {
                    ((Button)form.Controls["btnCancel"]).PerformClick();
                }
                if (form is FrmFinish)
                {
                    // Read before clicking, since OK closes the screen.
                    finish = form.Controls["lblDesc"].Text;
                    ((Button)form.Controls["btnOK"]).PerformClick();
                }
            });

            Assert.That(shown.OfType<FrmRegister>(), Is.Empty);
            // No serial was read, so the failure message carries a fixed camera name in place of
            // Shown.
            Assert.That(finish, Is.EqualTo(Resources.FailFinishMessage1 + "RALVIRIX THETA S" + Resources.FailFinishMessage2));
        }

        [Test]
        public void Register_ReportsProgressAndClosesWithOkOrAbort()
        {
            // Each SetStatus sets the bar before the label, so every label change records the
            // bar's new value.
            var progress = new List<int>();
            string desc;
            Assert.That(ShowRegister(progress, out desc), Is.EqualTo(DialogResult.OK));
            Assert.That(progress, Is.EqualTo(new[] { 0, 50, 100 }));
            // desc keeps the last text given to lblDesc: the worker's result replaces Load's start
            // text.
            Assert.That(desc, Is.EqualTo(Resources.SuccessMessage1 + Shown + Resources.SuccessMessage2));

            Directory.Delete(camera, true);
            // Without a camera Register fails, and the form closes with Abort.
            Assert.That(ShowRegister(new List<int>(), out desc), Is.EqualTo(DialogResult.Abort));
            Assert.That(desc, Is.EqualTo(Resources.FailMassage1 + Shown + Resources.FailMassage2));
        }

        [Test]
        public void StoreTables_WritesEncodedTablesAndReplacesThemOnTheNextCall()
        {
            Assert.That(new DataRegister().Register(Serial), Is.True);
            Assert.That(StoredTable("prm1"), Is.EqualTo(TableA));
            Assert.That(StoredTable("prm2"), Is.EqualTo(TableB));
            // The stored file differs from the plain table, so the table is encoded on disk.
            Assert.That(File.ReadAllBytes(StoredPath("prm1")), Is.Not.EqualTo(TableA));

            // Changing the camera's table A shows that a second Register replaces the table stored
            // under prm1.
            File.WriteAllBytes(Path.Combine(camera, "isp", "afn_CDcA.bin"), TableB);
            Assert.That(new DataRegister().Register(Serial), Is.True);
            Assert.That(StoredTable("prm1"), Is.EqualTo(TableB));
            Assert.That(Program.ErrorList, Is.Empty);
            // Only the save folders' root stays in work; nothing else remains there.
            Assert.That(Directory.GetFileSystemEntries(work).Length, Is.EqualTo(1), "only the save folder's root stays");
        }

        [Test]
        public void StoreTables_FailuresRecordTheirCodeAndLeaveNothingBehind()
        {
            // An empty serial fails before anything is recorded or created.
            Assert.That(new DataRegister().Register(string.Empty), Is.False);
            Assert.That(Program.ErrorList, Is.Empty);
            Assert.That(Directory.GetFileSystemEntries(work), Is.Empty);

            // The save folders' root stands as written in DataRegister; under Mono it is one folder
            // in the working directory. A file in place of the camera's folder stops its creation.
            string blocker = Path.Combine(@"C:\ProgramData\RALVIRIX\THETA UVC Blender", "XS" + Serial);
            // Under Mono the backslashes are not separators, so the directory name is one folder
            // in work and the blocker is a file inside it.
            Directory.CreateDirectory(Path.GetDirectoryName(blocker));
            File.WriteAllText(blocker, "kept");
            // Register cannot create the camera's folder where the file stands, so it records E02
            // and leaves the file as it was.
            Assert.That(new DataRegister().Register(Serial), Is.False);
            Assert.That(Program.ErrorList, Is.EqualTo(new[] { "E02" }));
            Assert.That(File.ReadAllText(blocker), Is.EqualTo("kept"));

            File.Delete(blocker);
            Directory.Delete(camera, true);
            // With no camera the pull fails and E01 is added after E02, so the codes accumulate in
            // order.
            Assert.That(new DataRegister().Register(Serial), Is.False);
            Assert.That(Program.ErrorList, Is.EqualTo(new[] { "E02", "E01" }));
            // After both failures work holds only that root folder, and the folder is empty.
            Assert.That(Directory.GetFileSystemEntries(work).Select(Path.GetFileName), Is.EqualTo(new[] { Path.GetDirectoryName(blocker) }));
            Assert.That(Directory.GetFileSystemEntries(Path.GetDirectoryName(blocker)), Is.Empty);
        }

        [Test]
        public void TellResult_ShowsTheFailureMessageWithTheErrorCodes()
        {
            // With table B missing the pull fails, and the finish message adds the code in
            // parentheses.
            File.Delete(Path.Combine(camera, "isp", "afn_CDcB.bin"));

            string finish = ClickThroughMain();

            Assert.That(finish, Is.EqualTo(Resources.FailFinishMessage1 + Shown + Resources.FailFinishMessage2 + "(E01)"));
        }

        [Test]
        public void AskCamera_AnswersCallsFromAnotherThread()
        {
            string model = null, serial = null, serialAlone = null;
            bool[] results = null;
            // The accessor's calls run on a pool thread, not on the thread the accessor belongs
            // to.
            Task task = Task.Run(() => results = new[]
            {
                ThetaSAccessor.Instance.Connect(),
                ThetaSAccessor.Instance.GetModelAndSerialNumber(out model, out serial),
                ThetaSAccessor.Instance.GetSerialNumber(out serialAlone),
                ThetaSAccessor.Instance.GetTableFile(Path.Combine("pulled", "a.bin"), Path.Combine("pulled", "b.bin")),
            });

            // This thread keeps pumping messages while it waits instead of blocking.
            Assert.That(Pump(() => task.IsCompleted), Is.True);
            Assert.That(results, Is.All.True);
            Assert.That(new[] { model, serial, serialAlone }, Is.EqualTo(new[] { Model, Serial, Serial }));
            // Each pulled file is a copy of the matching camera table.
            Assert.That(File.ReadAllBytes(Path.Combine("pulled", "a.bin")), Is.EqualTo(TableA));
            Assert.That(File.ReadAllBytes(Path.Combine("pulled", "b.bin")), Is.EqualTo(TableB));
        }

        [Test]
        public void Log_EachWriteAddsALineToTheDaysFile()
        {
            // This folder does not exist yet, so Write must create it.
            RollingLogger.Instance.SaveDirectory = Path.Combine(root, "new log folder");

            RollingLogger.Instance.Write("Class", "Method", "first");
            RollingLogger.Instance.Write("Class", "Method", "second");

            // Splitting drops the empty entry after the last newline; the ends-with checks skip
            // the timestamp at the start of each line.
            string[] lines = ReadLog().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.That(lines.Length, Is.EqualTo(2));
            StringAssert.EndsWith("\tClass\tMethod\tfirst", lines[0]);
            StringAssert.EndsWith("\tClass\tMethod\tsecond", lines[1]);
        }

        /// <summary>
        /// Runs Program.Main while a timer on this thread hands each open screen to act.
        /// </summary>
        private static void RunMain(Action<Form> act)
        {
            // A WinForms timer on this thread ticks inside the message loops Main runs here, so
            // act works on the live screens.
            using (var timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                timer.Tick += (sender, e) =>
                {
                    // The visible forms are copied first because act can close one and change
                    // OpenForms while it is being enumerated.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
                    {
                        act(form);
                    }
                };
                timer.Start();
                // Main is a non-public static method, called through reflection with no arguments.
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            }
        }

        /// <summary>
        /// Runs Main, presses OK on the connection screen once it is enabled and on the finish
        /// screen, and gives the finish screen's message.
        /// </summary>
        private static string ClickThroughMain()
        {
            string finish = null;
            RunMain(form =>
            {
                var ok = (Button)form.Controls["btnOK"];
                if (form is FrmFinish)
                {
                    finish = form.Controls["lblDesc"].Text;
                }
                // OK on the connection screen is pressed only after a poll has enabled it; the
                // register screen closes by itself.
                if ((form is FrmCheckConnection || form is FrmFinish) && ok.Enabled)
                {
                    ok.PerformClick();
                }
            });
            return finish;
        }

        private static DialogResult ShowRegister(List<int> progress, out string desc)
        {
            // Model and SerialNumber are set as Program would hand them on.
            using (var form = new FrmRegister { Model = Model, SerialNumber = Serial })
            {
                var bar = (ProgressBar)form.Controls["prbStatus"];
                // The handlers are attached before ShowDialog so they see Load's changes and the
                // worker's.
                form.Controls["lblStatusDesc"].TextChanged += (sender, e) => progress.Add(bar.Value);
                string changed = null;
                form.Controls["lblDesc"].TextChanged += (sender, e) => changed = ((Control)sender).Text;
                // ShowDialog returns once the worker's completion sets DialogResult.
                DialogResult result = form.ShowDialog();
                desc = changed;
                return result;
            }
        }

        private static string StoredPath(string valueName)
        {
            // Opens the camera's key, named XS plus the serial, in the registry that Mono keeps
            // under root.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RALVIRIX\THETA UVC Blender\XS" + Serial))
            {
                return (string)key.GetValue(valueName);
            }
        }

        /// <summary>
        /// The table whose path the registry value holds, XORed back with the serial's key.
        /// </summary>
        private static byte[] StoredTable(string valueName)
        {
            // The key is the bytes of the literal plus the eight-digit serial, eleven bytes in
            // all. Byte i is XORed with key[i % 11], so byte 11 uses key[0], and a second XOR
            // restores the table.
            byte[] key = Encoding.UTF8.GetBytes("APE" + Serial);
            return File.ReadAllBytes(StoredPath(valueName)).Select((b, i) => (byte)(b ^ key[i % key.Length])).ToArray();
        }

        private static string ReadLog()
        {
            // Rebuilds the file name that Write uses, with today's date.
            return File.ReadAllText(Path.Combine(RollingLogger.Instance.SaveDirectory, RollingLogger.Instance.LogBaseName + "_" + DateTime.Now.ToString("yyyyMMdd") + ".log"));
        }

        private static bool Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            // Runs pending messages every 20 ms until done holds or ten seconds pass.
            while (!done() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Checks once more, so a late success still counts and a timeout returns false.
            return done();
        }
    }
}
