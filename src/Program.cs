/*
 * Runs a single-instance, three-step dialog sequence: a connection check, a registration step and
 * a finish screen, logging start and end through a rolling logger. A named mutex blocks a second
 * instance, which only writes a log line. The model and serial number read by the first dialog,
 * and each dialog's last position, are passed forward so later dialogs open where the previous one
 * closed. Registration is shown only after an OK check, and the finish dialog always appears with
 * the resulting success flag. An unhandled exception shows a message box and exits with code 1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using Logger;
using System.IO;
using System.Reflection;

namespace ThetaUVC_Register
{
    static class Program
    {
        #region メイン処理

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // ログの設定
            RollingLogger.Instance.LogBaseName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            // Logs go to a subfolder of the user's roaming application data folder, with the
            // executable's name (without extension) as the base name.
            RollingLogger.Instance.SaveDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RALVIRIX\\THETA UVC Blender");

            // アプリケーションスタート時のログは必ず書く
            RollingLogger.Instance.Write("ThetaUVC_Register.Program", "Main", "Application start (ver" + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion + ")");

            // Mutexオブジェクトの生成 (MutexをApplication.ProductNameとして作成)
            using (Mutex mutex = new Mutex(false, Application.ProductName))
            {
                // 二重起動チェック
                if (mutex.WaitOne(0, false))
                {
                    // success starts false and ends true only if both the check and the
                    // registration dialogs close with OK.
                    bool success = false;
                    int left = 0;
                    int top = 0;
                    string model = string.Empty;
                    string serial = string.Empty;

                    // エラーリストの初期化
                    ErrorList = new List<string>();

                    // Subscribing here covers exceptions left uncaught anywhere in the domain from
                    // this point on.
                    AppDomain currentDomain = Thread.GetDomain();
                    currentDomain.UnhandledException += new UnhandledExceptionEventHandler(Application_UnhandledException);

                    // Both calls must come before the first form is created;
                    // SetCompatibleTextRenderingDefault throws once a window exists.
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);

                    // 接続確認
                    using (FrmCheckConnection frmCheckConnection = new FrmCheckConnection())
                    {
                        frmCheckConnection.StartPosition = FormStartPosition.CenterScreen;
                        // Cancel or closing the window gives a non-OK result, which skips
                        // registration.
                        success = (DialogResult.OK == frmCheckConnection.ShowDialog());

                        // 次の画面の座標を引き継ぎ
                        left = frmCheckConnection.Left;
                        // Read after the dialog closes, so a window the user moved hands its final
                        // spot to the next dialog.
                        top = frmCheckConnection.Top;

                        // RALVIRIX THETA V から取得した情報の引き継ぎ
                        model = frmCheckConnection.Model;
                        serial = frmCheckConnection.SerialNumber;
                    }
                    if (success)
                    {
                        // シリアルナンバー登録
                        using (FrmRegister frmRegister = new FrmRegister())
                        {
                            frmRegister.Left = left;
                            frmRegister.Top = top;
                            // Manual start position is needed for the Left and Top set above to
                            // take effect.
                            frmRegister.StartPosition = FormStartPosition.Manual;
                            // RALVIRIX THETA V から取得した情報の引き継ぎ
                            frmRegister.Model = model;
                            frmRegister.SerialNumber = serial;
                            success = (DialogResult.OK == frmRegister.ShowDialog());

                            // 次の画面の座標を引き継ぎ
                            left = frmRegister.Left;
                            top = frmRegister.Top;
                        }
                    }
                    // Shown whether or not the earlier steps succeeded; after a failed check,
                    // position, model and serial come straight from the check dialog.
                    using (FrmFinish frmFinish = new FrmFinish())
                    {
                        frmFinish.Left = left;
                        frmFinish.Top = top;
                        frmFinish.StartPosition = FormStartPosition.Manual;
                        // RALVIRIX THETA V から取得した情報の引き継ぎ
                        frmFinish.Model = model;
                        frmFinish.SerialNumber = serial;
                        // For example, an OK check followed by a cancelled registration passes
                        // false here.
                        frmFinish.IsSuccessRegister = success;
                        frmFinish.ShowDialog();
                    }
                }
                else
                {
                    // 2重起動はログに残す
                    RollingLogger.Instance.Write("ThetaUVC_Register.Program", "Main", "Application already started");
                }
                string msg = "Application end";
                // ErrorList is null on the second-instance path, since it is only created inside
                // the mutex branch.
                if (ErrorList != null && ErrorList.Count > 0)
                {
                    // Entries "A" and "B" yield "Application end (A,B)".
                    msg += " (" + string.Join(",", ErrorList.ToArray()) + ")";
                }

                RollingLogger.Instance.Write("ThetaUVC_Register.Program", "Main", msg);
            }
        }

        #endregion

        #region Getter/Setter

        /// <summary>
        /// 発生したエラーのリスト
        /// </summary>
        public static List<string> ErrorList { get; private set; }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 未処理の例外を処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// サンプルからコピペ
        /// </remarks>
        public static void Application_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Message and stack trace are laid out under bracketed headings separated by blank
            // lines.
            System.Exception ex = (System.Exception)e.ExceptionObject;
            string errorMsg = "An unexpected error occurred." + System.Environment.NewLine + System.Environment.NewLine +
                "【Message】" + System.Environment.NewLine + ex.Message + System.Environment.NewLine + System.Environment.NewLine +
                "【StackTrace】" + System.Environment.NewLine + ex.StackTrace;

            // エラー内容をダイアログで表示
            MessageBox.Show(errorMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

            // アプリケーションを終了
            Environment.Exit(1);
        }

        #endregion
    }
}
