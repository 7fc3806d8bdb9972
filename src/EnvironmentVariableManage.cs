/*
 * Keeps named values in a Hashtable behind IEnvironmentVariableManage. Adding an existing name
 * replaces its value, and removing an absent name does nothing. IsDataAvailable reports whether
 * any entry remains.
 */
using System;
using System.Collections;
namespace CommDef
{
    /// <summary>
    /// EnvironmentVariableManage 的摘要说明。
    /// </summary>
    public class EnvironmentVariableManage : IEnvironmentVariableManage
    {
        private Hashtable htBuffer;
        private Hashtable htFlag;
        public EnvironmentVariableManage()
        {
            htBuffer = new Hashtable();
            htFlag = new Hashtable();
        }

        #region IEnvironmentVariableManage 成员

        public void AddVariableItem(string objName, object objValue)
        {
            // Hashtable keys cannot be null, so a null name throws here.
            if (htBuffer.Contains(objName))
            {
                htBuffer[objName] = objValue;
            }
            else
            {
                htBuffer.Add(objName, objValue);
            }
        }

        public void RemoveVariableItem(string objName)
        {
            if (htBuffer.Contains(objName))
            {
                htBuffer.Remove(objName);
            }
        }

        public void CleanItems()
        {
            htBuffer.Clear();
        }

        /// <summary>
        /// True once at least one name is stored, false after CleanItems or after every name is
        /// removed.
        /// </summary>
        public bool IsDataAvailable()
        {
            if (htBuffer.Count > 0)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
