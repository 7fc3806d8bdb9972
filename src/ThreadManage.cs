/*
 * Stores ThreadInfo records in a Hashtable keyed by integer ID. A static counter, shared by all
 * instances, hands out the IDs. Callers take an ID from ThreadIDAutoGen, fill a record from
 * CreateInstance, register it with AddToCollect, and later look it up or remove it.
 */
using System.Runtime;
using System.Collections;

namespace CommDef
{
	/// <summary>
	/// ThreadManage 的摘要说明。
	/// </summary>
	public class ThreadManage : IThreadManage
	{
		private static int m_AutoRef=0;    

		private Hashtable htThreadInfo;

		public ThreadManage()
		{
			htThreadInfo = new Hashtable();
		}

		private static object objLock = new object();
		public static int ThreadIDAutoGen()
		{
			int nRet;
			lock(objLock)
			{
				// The lock gives concurrent callers distinct values; the first ID is 0.
				nRet = m_AutoRef ++; 
			}
			return nRet;
		}
		#region IThreadManage 成员

		public ThreadInfo CreateInstance()
		{
			return new ThreadInfo();		
		}

		public int AddToCollect(int ThreadID, ThreadInfo currentInfo)
		{
			// Replacing an existing entry returns 0; a new entry returns its ID.
			if(htThreadInfo.ContainsKey(ThreadID))
			{
				htThreadInfo[ThreadID] = currentInfo;
				return 0;
			}
			else
			{
				htThreadInfo.Add(ThreadID,currentInfo);
			}
			return ThreadID;
		}

		public void DestoryInstance(int ThreadID)
		{
			if(htThreadInfo.ContainsKey(ThreadID))
			{
				htThreadInfo.Remove(ThreadID);
			}
		}

		public void Clear()
		{
			// Enumerates a copy, because removing from the Hashtable being enumerated would
			// invalidate the enumerator.
			System.Collections.IDictionaryEnumerator ht = new Hashtable(htThreadInfo).GetEnumerator();
			while(ht.MoveNext())
			{
				try
				{
					this.DestoryInstance((int)ht.Key);
				}
				catch
				{
				}
			}
		}

		public ThreadInfo GetSpecialThreadInfo(int ThreadID)
		{
			if(htThreadInfo.ContainsKey(ThreadID))
			{
				return htThreadInfo[ThreadID] as ThreadInfo;
			}
			return null;
		}

		#endregion
	}
}
