/*
 * Single shared gateway to the camera through UVCTalk.ForDllInterface.PtpFunc. Each public
 * operation builds a command string led by the timeout token and passes it with three empty data
 * strings to ExecPTP. A zero return counts as success, and results come back in the data strings.
 * Every query first calls CheckConnect, which resends the enable command and refreshes
 * IsPtpConnect. ExecPTP runs PtpFunc on the thread that owns a hidden control's handle, so callers
 * such as the registration worker can call in from another thread.
 */
using System;
using System.IO;
using UVCTalk;
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    /// <summary>
    /// PTPP通信を利用してTHETAに関する取得・操作およびDLLのインスタンス管理を行うクラス
    /// </summary>
    public sealed class ThetaSAccessor
    {
        /// <summary>
        /// Sent as the first token of every command string.
        /// </summary>
        private const string timeout = "1000";
        /// <summary>
        /// Created by the static initializer when the class is first used, so controlForWIA's
        /// handle belongs to the thread that first touches the class, and ExecPTP marshals to that
        /// thread.
        /// </summary>
        private static ThetaSAccessor instance = new ThetaSAccessor();
        public static ThetaSAccessor Instance
        {
            get { return instance; }
        }
        private UVCTalk.ForDllInterface dllIf;
        public bool IsPtpConnect { get; private set; }
        /// <summary>
        /// Used only as the target of InvokeRequired and Invoke.
        /// </summary>
        private Control controlForWIA = new Control();

        private ThetaSAccessor()
        {
            dllIf = new UVCTalk.ForDllInterface();
            IsPtpConnect = false;
            // Reading Handle creates the window handle now; without one, InvokeRequired reports
            // false on every thread and Invoke cannot marshal.
            IntPtr n = controlForWIA.Handle; //"System.InvalidOperationException: Parameter 'value' is not valid for this Control." の対策
        }

        /// <summary>
        /// Creates the folder when it is missing. Returns false without creating anything for a
        /// null, empty or invalid-character path; GetTableFile ignores the result.
        /// </summary>
        private bool CheckDirectory(string path)
        {
            bool isValid = false;
            char[] invalidChars = Path.GetInvalidPathChars();
            if ((!string.IsNullOrEmpty(path)) && (path.IndexOfAny(invalidChars) < 0))
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Off the owner thread it calls itself through Invoke with local copies of the arguments.
        /// Invoke blocks until that call finishes, so isSuccess and the copies, which hold the
        /// answer and are handed back through the arguments, are set before returning. An
        /// exception from PtpFunc is logged and gives false.
        /// </summary>
        private bool ExecPTP(ref string arg1, ref string arg2, ref string arg3, ref string arg4)
        {
            bool isSuccess = false;
            string P1 = arg1, P2 = arg2, P3 = arg3, P4 = arg4;
            if (controlForWIA.InvokeRequired)
            {
                MethodInvoker mInvoker = delegate()
                {
                    isSuccess = ExecPTP(ref P1, ref P2, ref P3, ref P4);
                };
                controlForWIA.Invoke(mInvoker);
                arg1 = P1; arg2 = P2; arg3 = P3; arg4 = P4;
            }
            else
            {
                try
                {
                    isSuccess = (dllIf.PtpFunc(ref arg1, ref arg2, ref arg3, ref arg4) == 0);
                }
                catch (Exception e)
                {
                    Logger.RollingLogger.Instance.Write(GetType().FullName, System.Reflection.MethodInfo.GetCurrentMethod().Name, string.Format("PtpFunc Exception : message = {0}, stacktrace = {1}", e.Message, e.StackTrace));
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// 接続確認
        /// </summary>
        /// <returns>結果 true:接続中、false：未接続</returns>
        public bool Connect()
        {
            // Sends the enable-rshell command; the outcome is also stored in IsPtpConnect.
            string cmdStr = timeout + " enable-rshell";
            string dataStr1 = string.Empty;
            string dataStr2 = string.Empty;
            string dataStr3 = string.Empty;
            IsPtpConnect = ExecPTP(ref cmdStr, ref dataStr1, ref dataStr2, ref dataStr3);
            return IsPtpConnect;
        }

        /// <summary>
        /// モデル名とシリアル番号を取得する
        /// </summary>
        /// <param name="model">モデル名。失敗時はstring.Empty</param>
        /// <param name="serialNumber">シリアル番号。失敗時はstring.Empty</param>
        /// <returns>処理結果 true:成功、false：失敗（ptp通信ではない場合を含む）</returns>
        public bool GetModelAndSerialNumber(out string model, out string serialNumber)
        {
            // Both outputs stay empty unless the connection check and the query succeed; the model
            // comes back in the first data string and the serial in the second.
            bool isSuccess = false;
            model = string.Empty;
            serialNumber = string.Empty;
            if(CheckConnect())
            {
                string cmdStr = timeout + " GetModelAndSerialNumber";
                string dataStr1 = string.Empty;
                string dataStr2 = string.Empty;
                string dataStr3 = string.Empty;
                if(ExecPTP(ref cmdStr, ref dataStr1, ref dataStr2, ref dataStr3) )
                {
                    model = dataStr1;
                    serialNumber = dataStr2;
                    isSuccess = true;
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// シリアル番号を取得する
        /// </summary>
        /// <param name="serialNumber">シリアル番号。失敗時はstring.Empty</param>
        /// <returns>処理結果 true:成功、false：失敗（ptp通信ではない場合を含む）</returns>
        public bool GetSerialNumber(out string serialNumber)
        {
            // Reads the serial property; the value comes back in the first data string.
            bool isSuccess = false;
            serialNumber = string.Empty;
            if(CheckConnect())
            {
                string cmdStr = timeout + " propaget cameraSerialNumber";
                string dataStr1 = string.Empty;
                string dataStr2 = string.Empty;
                string dataStr3 = string.Empty;
                if(ExecPTP(ref cmdStr, ref dataStr1, ref dataStr2, ref dataStr3))
                {
                    serialNumber = dataStr1;
                    isSuccess = true;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// スチル補正テーブルファイルを取得する
        /// </summary>
        /// <param name="cnv1FileFullName">スチル補正テーブルファイル(afn_CDcA.bin)の保存先フルネーム</param>
        /// <param name="cnv2FileFullName">スチル補正テーブルファイル(afn_CDcB.bin)の保存先フルネーム</param>
        /// <returns>処理結果 true:成功、false：失敗（ptp通信ではない場合を含む）</returns>
        public bool GetTableFile(string cnv1FileFullName, string cnv2FileFullName)
        {
            // Pulls two fixed camera-side files to the given local paths, creating their folders
            // first. The second pull runs only after the first succeeds, so true means both
            // commands returned zero.
            bool isSuccess = false;
            if (CheckConnect())
            {
                CheckDirectory(Path.GetDirectoryName(cnv1FileFullName));
                CheckDirectory(Path.GetDirectoryName(cnv2FileFullName));
                string cmdStr = timeout + " PullFileDirect C:\\isp\\afn_CDcA.bin " + cnv1FileFullName;
                string dataStr1 = string.Empty;
                string dataStr2 = string.Empty;
                string dataStr3 = string.Empty;
                if (ExecPTP(ref cmdStr, ref dataStr1, ref dataStr2, ref dataStr3))
                {
                    cmdStr = timeout + " PullFileDirect C:\\isp\\afn_CDcB.bin " + cnv2FileFullName;
                    dataStr1 = string.Empty;
                    dataStr2 = string.Empty;
                    dataStr3 = string.Empty;
                    if (ExecPTP(ref cmdStr, ref dataStr1, ref dataStr2, ref dataStr3))
                    {
                        isSuccess = true;
                    }
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// カメラ"THETA S"に接続されているか確認する
        /// </summary>
        /// <returns>処理結果 true:成功、false：失敗（ptp通信ではない場合を含む）</returns>
        public bool CheckConnect()
        {
            // Same as Connect, so every query costs one extra PtpFunc call.
            return Connect();
        }
    }
}
