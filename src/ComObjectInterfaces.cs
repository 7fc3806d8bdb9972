/*
 * Declares a named variable store with add, remove, clear and emptiness check, and a registry of
 * ThreadInfo records keyed by integer ID.
 */
namespace CommDef
{
	/// <summary>
	/// IEnvironmentVariableManage 的摘要说明。
	/// </summary>
	public interface IEnvironmentVariableManage
	{
		void AddVariableItem(string objName,object objValue);
		void RemoveVariableItem(string objName);
		void CleanItems();
		bool IsDataAvailable();
	}
	///IThreadManage
	public interface IThreadManage
	{
		ThreadInfo CreateInstance();
		int AddToCollect(int ThreadID, ThreadInfo currentInfo);
		
		ThreadInfo GetSpecialThreadInfo(int ThreadID);
		void DestoryInstance(int ThreadID);
		void Clear();
	}
}
