/*
 * Logs off, shuts down or restarts Windows for the current process. MyExitWindows opens the
 * process token for privilege adjustment and query, and looks up the local identifier of
 * SeShutdownPrivilege into a one-entry privilege record. It enables that privilege, closes the
 * token and only then passes the chosen flags to ExitWindowsEx. A failed token open or a nonzero
 * saved error after adjusting returns false before any exit is requested.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace ElneBex
{
    public class ExitWindows
    {
        /// <summary>
        /// Values are bit flags that can be ORed, e.g. EWX_REBOOT | EWX_FORCE gives 0x6.
        /// </summary>
        public enum EixtWindowsType
        {
            EWX_LOGOFF = 0,
            EWX_SHUTDOWN = 0x00000001,  //关机
            EWX_REBOOT = 0x00000002,    //重启
            EWX_FORCE = 0x00000004,
            EWX_POWEROFF = 0x00000008,
            EWX_FORCEIFHUNG = 0x00000010
        }

        #region API Functions
        private const int SE_PRIVILEGE_ENABLED = 0x00000002;
        private const int TOKEN_QUERY = 0x00000008;
        private const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        /// <summary>
        /// Sequential, unpadded layout of a privilege list with exactly one
        /// identifier-and-attributes entry, passed by reference to AdjustTokenPrivileges.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }

        [DllImport("advapi32.dll")]
        private static extern int OpenProcessToken(int ProcessHandle, int DesiredAccess, ref int TokenHandle);

        [DllImport("advapi32.dll")]
        private static extern int LookupPrivilegeValue(string host, string name, ref long pluid);


        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(int htok, bool disall, ref TokPriv1Luid newst, int len, int prev, int relen);

        [DllImport("user32.dll")]
        private static extern int ExitWindowsEx(EixtWindowsType uFlags, int dwReserved);

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentProcess();

        [DllImport("kernel32.dll")]
        public static extern int GetLastError();

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(int hObject);
        #endregion

        /// <summary>
        /// 系统关机函数
        /// </summary>
        /// <param name="eixtWindowsType">关机类型，关机或者重启动关闭,EWX_SHUTDOWN-关机 EWX_REBOOT-重启动关闭</param>
        /// <returns>成功返回true，否则返回false</returns>
        public static bool MyExitWindows(EixtWindowsType eixtWindowsType)
        {
            TokPriv1Luid tp;
            int hproc = GetCurrentProcess();
            int htok = 0;
            //获取并更改用户请求的某个指定进程的访问令牌
            if (OpenProcessToken(hproc, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok) == 0)
                return false;
            // Count 1 matches the single entry the struct holds.
            tp.Count = 1;
            tp.Luid = 0;
            tp.Attr = SE_PRIVILEGE_ENABLED;
            //获取关机特权的本地唯一标识符LUID
            LookupPrivilegeValue(null, "SeShutdownPrivilege", ref tp.Luid);
            // AdjustTokenPrivileges can return true without enabling the privilege, so its result
            // is ignored and the last error that the runtime saved for it is checked instead.
            AdjustTokenPrivileges(htok, false, ref tp, 0, 0, 0);
            // CloseHandle is not declared with SetLastError, so the error saved for
            // AdjustTokenPrivileges survives this call and is still read on the next line.
            CloseHandle(htok);
            if (Marshal.GetLastWin32Error() != 0) return false;
            //按指定类型退出系统
            if (ExitWindowsEx(eixtWindowsType, 0) == 0) return false;
            return true;
        }
    }
}
