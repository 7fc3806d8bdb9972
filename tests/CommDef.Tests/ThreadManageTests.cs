/*
 * Tests the thread-info registry: adding, replacing, looking up, removing and clearing entries by
 * ID. They also test that ThreadIDAutoGen stays unique under concurrent calls, and that
 * ThreadInfo.Clear resets every field.
 */
using System.Collections;
using System.Threading;
using CommDef;
using Xunit;

namespace CommDef.Tests
{
	public class ThreadManageTests
	{
		[Fact]
		public void AddToCollectStoresAndReplacesEntries()
		{
			IThreadManage threadManage = new ThreadManage();
			ThreadInfo tiFirst = threadManage.CreateInstance();
			ThreadInfo tiSecond = threadManage.CreateInstance();

			// Adding a new ID returns that ID.
			Assert.Equal(7, threadManage.AddToCollect(7, tiFirst));
			Assert.Same(tiFirst, threadManage.GetSpecialThreadInfo(7));
			// Replacing an existing ID returns 0 and keeps the newer object.
			Assert.Equal(0, threadManage.AddToCollect(7, tiSecond));
			Assert.Same(tiSecond, threadManage.GetSpecialThreadInfo(7));
			Assert.Null(threadManage.GetSpecialThreadInfo(8));
		}

		[Fact]
		public void DestoryInstanceAndClearRemoveEntries()
		{
			IThreadManage threadManage = new ThreadManage();
			threadManage.AddToCollect(1, threadManage.CreateInstance());
			threadManage.AddToCollect(2, threadManage.CreateInstance());
			threadManage.AddToCollect(3, threadManage.CreateInstance());

			threadManage.DestoryInstance(1);
			// Destroying an unknown ID must not throw or remove other entries.
			threadManage.DestoryInstance(99);
			Assert.Null(threadManage.GetSpecialThreadInfo(1));
			Assert.NotNull(threadManage.GetSpecialThreadInfo(2));

			threadManage.Clear();
			Assert.Null(threadManage.GetSpecialThreadInfo(2));
			Assert.Null(threadManage.GetSpecialThreadInfo(3));
		}

		[Fact]
		public void ThreadIDAutoGenGivesDistinctIdsAcrossThreads()
		{
			// Four threads make 500000 calls each. The Hashtable keys collapse duplicates, so any
			// repeated ID leaves the count below 2000000.
			int nPerThread = 500000;
			int[][] arIds = new int[4][];
			Thread[] arThreads = new Thread[arIds.Length];
			for(int i = 0; i < arThreads.Length; i++)
			{
				// Each thread writes only its own array, and the arrays are read only after Join.
				int[] arOwnIds = arIds[i] = new int[nPerThread];
				arThreads[i] = new Thread(() =>
				{
					for(int j = 0; j < nPerThread; j++)
					{
						arOwnIds[j] = ThreadManage.ThreadIDAutoGen();
					}
				});
				arThreads[i].Start();
			}
			Hashtable htIds = new Hashtable();
			for(int i = 0; i < arThreads.Length; i++)
			{
				arThreads[i].Join();
				foreach(int nId in arIds[i])
				{
					htIds[nId] = nId;
				}
			}
			Assert.Equal(arIds.Length * nPerThread, htIds.Count);
		}

		[Fact]
		public void ThreadInfoClearResetsFields()
		{
			ThreadInfo ti = new ThreadInfo();
			ti.nRetType = 3;
			ti.szExecText = "form.panel1.button1.Text";
			ti.bTrans = true;
			ti.arArgsCollect.Add("arg");

			// The expected results are 0, an empty string, false and an empty argument collection.
			ti.Clear();
			Assert.Equal(0, ti.nRetType);
			Assert.Equal("", ti.szExecText);
			Assert.False(ti.bTrans);
			Assert.Empty(ti.arArgsCollect);
		}
	}
}
