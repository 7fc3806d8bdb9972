/*
 * Holds numeric styles, texts, a flag, an argument list and a handle for one record that
 * ThreadManage stores by ID. Clear returns every field to zero, empty or false so one instance can
 * be reused.
 */
using System;
using System.Collections;

namespace CommDef
{
    /// <summary>
    /// ThreadInfo 的摘要说明。
    /// </summary>
    public class ThreadInfo
    {
        public int nRetType;
        public int nUpdateType;
        public int nErrorStyle;
        public int nStartStyle;
        public int nUIStyle;
        public int nArgsCount;
        public string szExecText;
        public string szTitle;
        public string szErrorMention;
        public string szErrorDesc;
        public string szCallBackLable;
        public bool bTrans;
        public ArrayList arArgsCollect;
        public IntPtr pHandle;

        public ThreadInfo()
        {
            // The list must exist before Clear runs, because Clear empties it in place rather than
            // replacing it.
            arArgsCollect = new ArrayList();
            Clear();
        }

        public void Clear()
        {
            nRetType = 0;
            nUpdateType = 0;
            nErrorStyle = 0;
            nStartStyle = 0;
            nUIStyle = 0;
            nArgsCount = 0;
            szExecText = "";
            szTitle = "";
            szErrorMention = "";
            szCallBackLable = "";
            szErrorDesc = "";
            bTrans = false;
            arArgsCollect.Clear();
            pHandle = IntPtr.Zero;
        }
    }
}
