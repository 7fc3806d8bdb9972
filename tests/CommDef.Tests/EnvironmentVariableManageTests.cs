/*
 * Tests the availability flag: false at start, true after adds, unchanged by removing an unknown
 * name, false after removing the only name or cleaning.
 */
using CommDef;
using Xunit;

namespace CommDef.Tests
{
	public class EnvironmentVariableManageTests
	{
		[Fact]
		public void AddRemoveAndCleanItems()
		{
			IEnvironmentVariableManage envManage = new EnvironmentVariableManage();
			Assert.False(envManage.IsDataAvailable());

			envManage.AddVariableItem("szUser", "a");
			envManage.AddVariableItem("szUser", "b");
			Assert.True(envManage.IsDataAvailable());
			envManage.RemoveVariableItem("szUnknown");
			Assert.True(envManage.IsDataAvailable());
			envManage.RemoveVariableItem("szUser");
			// One remove empties the store, so the repeated szUser add is expected to leave a
			// single entry.
			Assert.False(envManage.IsDataAvailable());

			envManage.AddVariableItem("nCount", 3);
			envManage.CleanItems();
			Assert.False(envManage.IsDataAvailable());
		}
	}
}
