/*
 * Builds a TestForm tree with a private panel, a button field, a null field and a multi-indexer
 * collection, then resolves dotted paths against it through a helper. The tests pin which
 * ActionType each path should give, what happens on bad paths, and how the static string helpers
 * split paths, bracket indexes and argument lists.
 */
using System;
using System.Collections;
using System.Reflection;
using CommDef;
using Xunit;

namespace CommDef.Tests
{
	public class TestButton
	{
		public string szName;
		public TestButton(string szButtonName)
		{
			szName = szButtonName;
		}
		public string Text
		{
			get { return szName; }
		}
		public void Click()
		{
		}
	}
	public class TestButtons
	{
		private ArrayList arButtons = new ArrayList();
		public TestButtons()
		{
			arButtons.Add(new TestButton("b0"));
			arButtons.Add(new TestButton("b1"));
		}
		public TestButton this[int nIndex]
		{
			get { return (TestButton)arButtons[nIndex]; }
		}
		public TestButton this[string szName]
		{
			get
			{
				foreach(TestButton button in arButtons)
				{
					if(button.szName == szName)
					{
						return button;
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Returns the button at nIndex only when its name matches szName, otherwise null: [1,"b1"]
		/// gives b1 and [1,"b0"] gives null.
		/// </summary>
		public TestButton this[int nIndex, string szName]
		{
			get { return this[nIndex].szName == szName ? this[nIndex] : null; }
		}
	}
	public class TestPanel
	{
		public TestButton button1 = new TestButton("button1");
		public TestButtons Buttons = new TestButtons();
		/// <summary>
		/// Never assigned, so it stays null and lets a test pass a null object in the middle of a
		/// path.
		/// </summary>
		public TestButton nullButton;
	}
	public class TestForm
	{
		private TestPanel panel = new TestPanel();
	}

	public class ReflectionInfoTests
	{
		/// <summary>
		/// Each call uses a new ReflectionInfo and a new TestForm, so no state carries over between
		/// tests.
		/// </summary>
		private static ReflectionInfo Resolve(string szExpression)
		{
			ReflectionInfo ri = new ReflectionInfo();
			ri.InitReflectionInfo();
			ri.szExpression = szExpression;
			ri.objControl = new TestForm();
			ReflectionInfo.ResolveControlInfo(ref ri);
			return ri;
		}

		[Fact]
		public void ResolvesFieldPropertyAndMethodThroughPrivateField()
		{
			// "PANEL" differs in case from the field "panel", so a case-insensitive name match is
			// expected. objAction should be the object that owns the member, and tpControl should
			// be its type.
			ReflectionInfo riField = Resolve("form.PANEL.button1.szName");
			Assert.Equal(1, riField.ActionType);
			Assert.Equal("szName", ((FieldInfo)riField.ActionInfo).Name);
			Assert.Equal("button1", ((TestButton)riField.objAction).szName);
			Assert.Equal(typeof(TestButton), riField.tpControl);

			ReflectionInfo riProperty = Resolve("form.panel.button1.Text");
			Assert.Equal(2, riProperty.ActionType);
			Assert.Equal("Text", ((PropertyInfo)riProperty.ActionInfo).Name);

			ReflectionInfo riMethod = Resolve("form.panel.button1.Click");
			Assert.Equal(0, riMethod.ActionType);
			Assert.Equal("Click", ((MethodInfo)riMethod.ActionInfo).Name);
		}

		[Theory]
		[InlineData("form.panel.Buttons[1].Text", "b1")]
		[InlineData("form.panel.Buttons[\"b0\"].Text", "b0")]
		[InlineData("form.panel.Buttons[1,\"b1\"].Text", "b1")]
		public void ResolvesThroughIndexers(string szExpression, string szButtonName)
		{
			ReflectionInfo ri = Resolve(szExpression);
			Assert.Equal(2, ri.ActionType);
			Assert.Equal(szButtonName, ((TestButton)ri.objAction).szName);
		}

		[Theory]
		[InlineData("")]
		[InlineData("form")]
		[InlineData("form.panel.unknown.Text")]
		[InlineData("form.panel.nullButton.Text")]
		[InlineData("form.panel.button1.Unknown")]
		public void UnresolvedExpressionLeavesNoAction(string szExpression)
		{
			ReflectionInfo ri = Resolve(szExpression);
			Assert.Equal(-1, ri.ActionType);
			Assert.Null(ri.objAction);
		}

		[Fact]
		public void ExpressionHelpersSplitPaths()
		{
			string szExpression = "form.panel1.button1.Text";
			Assert.Equal("form", ReflectionInfo.Get1stObjectName(szExpression));
			Assert.Equal("Text", ReflectionInfo.GetActionName(szExpression));
			Assert.Equal("form.panel1.button1", ReflectionInfo.GetObjectsName(szExpression, false));
			Assert.Equal("panel1.button1", ReflectionInfo.GetObjectsName(szExpression, true));
			// With a single object segment, dropping the first leaves an empty string.
			Assert.Equal("", ReflectionInfo.GetObjectsName("form.Text", true));
			Assert.Equal(new object[] { "form", "panel1", "button1", "Text" }, ReflectionInfo.GetSplitPointStringArray(szExpression).ToArray());
			// Without a dot, every splitting helper returns "".
			Assert.Equal("", ReflectionInfo.Get1stObjectName("form"));
			Assert.Equal("", ReflectionInfo.GetActionName("form"));
			Assert.Equal("", ReflectionInfo.GetObjectsName("form", false));

			// Each bracket pair becomes one element holding its contents without the brackets, and
			// a name without brackets gives an empty list.
			Assert.Equal(new object[] { "1", "\"a\",2" }, ReflectionInfo.GetSplitDimensionStringArray("Items[1][\"a\",2]").ToArray());
			Assert.Empty(ReflectionInfo.GetSplitDimensionStringArray("Items"));
			// A quoted argument maps to string and bare digits map to int, which is the type array
			// used to pick an indexer overload.
			Type[] tpTypeArray = ReflectionInfo.CreateParaIndexTypeArray(ReflectionInfo.GetSplitCommaStringArray("\"a\",2"));
			Assert.Equal(new Type[] { typeof(string), typeof(int) }, tpTypeArray);
		}

		[Fact]
		public void MemberListsHoldPublicMembers()
		{
			ArrayList arProperties = new ArrayList();
			ReflectionInfo.GetObjectFieldsAndPropertyArray(typeof(TestButton), ref arProperties);
			Assert.Equal(new object[] { "szName", "Text" }, arProperties.ToArray());

			ArrayList arMethods = new ArrayList();
			ReflectionInfo.GetObjectMethodArray(typeof(TestButton), ref arMethods);
			// Only Click is expected, so property accessors and inherited object methods must not
			// be listed.
			Assert.Equal(new object[] { "Click" }, arMethods.ToArray());
		}
	}
}
