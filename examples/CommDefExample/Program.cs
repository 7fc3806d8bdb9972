/*
 * Builds a small object tree in which a Form holds a private Panel, and the Panel holds a Button
 * field and a ButtonCollection. Each dotted expression, from the command line or a default list,
 * is stored in a ThreadInfo under a generated ID, read back, and resolved against the form by
 * ReflectionInfo.ResolveControlInfo. The resulting ActionType chooses whether the member is read
 * as a field (1), read as a property (2) or invoked as a method (0), and -1 is reported as
 * unresolved. The entry is destroyed before the next expression. The program then adds two
 * environment variables and clears them.
 */
using System;
using System.Collections;
using System.Reflection;
using CommDef;

namespace CommDefExample
{
	public class Button
	{
		public string szName;
		public Button(string szButtonName)
		{
			szName = szButtonName;
		}
		public string Text
		{
			get { return "Text of " + szName; }
		}
		public string Click()
		{
			return szName + " clicked";
		}
	}
	public class ButtonCollection
	{
		private ArrayList arButtons = new ArrayList();
		public void Add(Button button)
		{
			arButtons.Add(button);
		}
		public Button this[int nIndex]
		{
			get { return (Button)arButtons[nIndex]; }
		}
	}
	public class Panel
	{
		public Button button1 = new Button("button1");
		public ButtonCollection Items = new ButtonCollection();
		public Panel()
		{
			Items.Add(new Button("item0"));
			Items.Add(new Button("item1"));
		}
	}
	public class Form
	{
		/// <summary>
		/// Private, so the expressions below can reach panel1 only through reflection.
		/// </summary>
		private Panel panel1 = new Panel();
	}

	public class Program
	{
		public static void Main(string[] args)
		{
			// Panel declares no button9, so the last default expression names a missing member.
			string[] arExpressions = args.Length > 0 ? args : new string[] { "form.panel1.button1.Text", "form.panel1.button1.szName", "form.panel1.Items[1].Click", "form.panel1.button9.Text" };
			Form form = new Form();
			IThreadManage threadManage = new ThreadManage();
			foreach(string szExpression in arExpressions)
			{
				ThreadInfo threadInfo = threadManage.CreateInstance();
				threadInfo.szExecText = szExpression;
				int nThreadID = ThreadManage.ThreadIDAutoGen();
				threadManage.AddToCollect(nThreadID, threadInfo);

				ReflectionInfo ri = new ReflectionInfo();
				ri.InitReflectionInfo();
				// The expression is read back from the manager by ID, so the lookup is part of
				// what each pass exercises.
				ri.szExpression = threadManage.GetSpecialThreadInfo(nThreadID).szExecText;
				// The root object that the path's first segment, "form", stands for.
				ri.objControl = form;
				ReflectionInfo.ResolveControlInfo(ref ri);
				object objValue = null;
				if(ri.ActionType == 1)
				{
					objValue = ((FieldInfo)ri.ActionInfo).GetValue(ri.objAction);
				}
				else if(ri.ActionType == 2)
				{
					objValue = ((PropertyInfo)ri.ActionInfo).GetValue(ri.objAction, null);
				}
				else if(ri.ActionType == 0)
				{
					// Click takes no parameters, so null arguments are passed:
					// "form.panel1.Items[1].Click" invokes item1's Click and yields "item1
					// clicked".
					objValue = ((MethodInfo)ri.ActionInfo).Invoke(ri.objAction, null);
				}
				if(ri.ActionType == -1)
				{
					Console.WriteLine("{0} (thread {1}): did not resolve", szExpression, nThreadID);
				}
				else
				{
					Console.WriteLine("{0} (thread {1}): ActionType {2}, member {3}, value {4}", szExpression, nThreadID, ri.ActionType, ri.ActionInfo, objValue);
				}
				// Removes this pass's entry so the manager does not keep one entry per expression.
				threadManage.DestoryInstance(nThreadID);
			}

			IEnvironmentVariableManage envManage = new EnvironmentVariableManage();
			envManage.AddVariableItem("szUser", "demo");
			envManage.AddVariableItem("nCount", 3);
			// Prints True here after the two adds, and False after CleanItems.
			Console.WriteLine("IsDataAvailable before CleanItems: {0}", envManage.IsDataAvailable());
			envManage.CleanItems();
			Console.WriteLine("IsDataAvailable after CleanItems: {0}", envManage.IsDataAvailable());
		}
	}
}
