/*
 * Walks a dotted expression such as form.panel.items[0].Text from a root object through the middle
 * segments by reflection, then records the member named by the last segment. ResolveControlInfo
 * drives the walk. The static helpers split the text on dots, square brackets and commas, find
 * each member by name, read its value and declared type, and call Item indexers for bracketed
 * arguments. Input and output share one ReflectionInfo: callers set szExpression and objControl,
 * then read objAction, tpControl, ActionType and ActionInfo.
 */
using System;
using System.Collections;
using System.Reflection;
namespace CommDef
{
	public class ClassType
	{
		public ClassType()
		{
		}
	}
	public class ReflectionInfo
	{
		/// <summary>
		/// Dotted path to resolve; its first segment names the root and its last names the action
		/// member.
		/// </summary>
		public string szExpression;
		/// <summary>
		/// Root object the walk starts from; ResolveControlInfo returns at once while it is null.
		/// </summary>
		public object objControl;
		/// <summary>
		/// MemberInfo of the last segment, set only when a field, property or method of that name
		/// is found.
		/// </summary>
		public object ActionInfo;
		/// <summary>
		/// 1 for a field, 2 for a property, 0 for a method; -1 after InitReflectionInfo until an
		/// action is found.
		/// </summary>
		public int ActionType;
		public Type tpControl;
		/// <summary>
		/// Object reached after the middle segments; the action member is looked up on its type.
		/// </summary>
		public object objAction;

		/// <summary>
		/// Resets every field so a reused instance carries nothing from an earlier resolve.
		/// </summary>
		public void InitReflectionInfo()
		{
			this.szExpression = "";
			objControl = null;
			ActionInfo = null;
			ActionType = -1;
			tpControl = null;
			objAction = null;
		}

		#region
		
		//获取1级名称
		public static string Get1stObjectName(string szExpression)
		{
			if(szExpression == null || szExpression == "")
			{
				return "";
			}
			// No dot, or a dot only at index 0, yields an empty name; "form.panel.Text" gives
			// "form".
			int nNext = szExpression.IndexOf(".");
			if(nNext < 1)
			{
				return "";
			}
			
			return szExpression.Substring(0,nNext);
		}
		///获取到表达式中最后一级对象的名称
		public static string GetObjectsName(string szExpression,bool bRemoveTop)
		{
			if(szExpression == null || szExpression == "")
			{
				return "";
			}
			// Returns the text before the last dot, so "a.b.c" gives "a.b"; with bRemoveTop the
			// first segment is dropped as well, giving "b".
			int nBack = szExpression.LastIndexOf(".");
			if(nBack < 1)
			{
				return "";
			}
			if(bRemoveTop)
			{
				int nFirst   = szExpression.IndexOf("."); 
				if( nFirst > -1 )
				{
					// With a single dot nFirst equals nBack, the length -1 is clamped to 0 and the
					// result is empty.
					return szExpression.Substring(nFirst+1,Math.Max(nBack - nFirst - 1,0));
				}
			}
			return szExpression.Substring(0,nBack);
		}
		//获取所有关联属性和字段
		public static bool GetObjectFieldsAndPropertyArray(Type tp,ref ArrayList arInfo)
		{
			//获取字段
			FieldInfo[] fis = tp.GetFields( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField | BindingFlags.SetField);
			// Names are appended to the caller's list without clearing it, fields before
			// properties, so a name can appear twice; the method returns true in every case.
			foreach(FieldInfo fi in fis)
			{
				arInfo.Add(fi.Name);
			}
			//获取属性
			PropertyInfo[] pis = tp.GetProperties( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.SetProperty);
			foreach(PropertyInfo pi in pis)
			{
				arInfo.Add(pi.Name);
			}
			return true;
		}
		//获取所有公用Method
		public static bool GetObjectMethodArray(Type tp,ref ArrayList arInfo)
		{
			MethodInfo[] mis = tp.GetMethods(  BindingFlags.DeclaredOnly   | 
											BindingFlags.Instance | 
											BindingFlags.Static | 
											BindingFlags.Public );
			foreach(MethodInfo mi in mis)
			{
				// Skipping names with an underscore drops accessors such as get_Text and set_Text,
				// and also any declared method whose own name contains one.
				if(mi.Name.IndexOf("_")<0)
				{
					arInfo.Add(mi.Name);
				}
			}
			return true;
		}
		///获取最后一个表达式
		public static string GetActionName(string szExpression)
		{
			if(szExpression == null || szExpression == "")
			{
				return "";
			}
			// "a.b.Text" yields "Text"; with no dot, or only a leading one, the result is empty.
			int nNext = szExpression.LastIndexOf(".");
			if(nNext < 1)
			{
				return "";
			}
			return szExpression.Substring(nNext + 1);
		}
		public static ArrayList GetSplitPointStringArray(string szExpression)
		{
			char[] arDelim ={'.'};
			ArrayList arPointCollect = new ArrayList(); 
			// Every piece is kept, empty ones too, so "a..b" gives three entries.
			foreach(string szTemp in szExpression.Split(arDelim))
			{
				arPointCollect.Add(szTemp);
			}
			return arPointCollect;
		}
		public static ArrayList GetSplitDimensionStringArray(string szExpression)
		{
			char[] arDelim ={'['};
			ArrayList arTempCollect = new ArrayList(); 
			foreach(string szTemp in szExpression.Split(arDelim))
			{
				// Only pieces ending in "]" are indexes: "items[0]["k"]" splits into items, 0] and
				// "k"], giving 0 and "k". A segment without brackets gives an empty list.
				if(szTemp.Substring(szTemp.Length -1) == "]")
				{
					arTempCollect.Add(szTemp.Substring(0,szTemp.Length -1));
				}
			}
			return arTempCollect;
		}
		public static ArrayList GetSplitCommaStringArray(string szExpression)
		{
			char[] arDelim ={','};
			ArrayList arTempCollect = new ArrayList(); 
			foreach(string szTemp in szExpression.Split(arDelim))
			{
				arTempCollect.Add(szTemp);
			}
			return arTempCollect;
		}
		///获取1级类型
		public static Type Get1stObjectType(object objUnknown)
		{
			if(objUnknown == null)
			{
				return null;
			}
			// Null input gives null; otherwise the type is looked up again from its full name plus
			// everything from the first comma of its assembly-qualified name.
			string szObjTypeTemp = objUnknown.GetType().UnderlyingSystemType.ToString() ;
			string szTemp = objUnknown.GetType().AssemblyQualifiedName;
			string szSign = szTemp.Substring(szTemp.IndexOf(","));
			return Type.GetType( szObjTypeTemp + szSign );
		}
		public static Type GetObjectTypeByFieldInfo(object objUnknown,FieldInfo fi)
		{
			// The result is the field's declared type, not the type of the value it holds.
			string szObjTypeTemp = fi.FieldType.AssemblyQualifiedName;
			string szSign = szObjTypeTemp.Substring(szObjTypeTemp.IndexOf(","));
			return Type.GetType( fi.FieldType.ToString() + szSign);
		}
		public static Type GetObjectTypeByPropertyInfo(object objUnknown,PropertyInfo pi)
		{
			string szObjTypeTemp = pi.PropertyType.AssemblyQualifiedName;
			string szSign = szObjTypeTemp.Substring(szObjTypeTemp.IndexOf(","));
			return Type.GetType( pi.PropertyType.ToString() +  szSign);
		}

		public static MemberInfo GetObjectMemberInfo(Type objType,string szObjAction)
		{
			// Matching ignores case and spans public and non-public, instance and static members;
			// of several matches, such as overloads, only the first is used, and null means none
			// matched.
			MemberInfo[] mis = objType.GetMember( szObjAction ,BindingFlags.IgnoreCase  | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic |
				BindingFlags.InvokeMethod | BindingFlags.CreateInstance |BindingFlags.GetField | BindingFlags.GetProperty |
				BindingFlags.ExactBinding | BindingFlags.SuppressChangeType | BindingFlags.OptionalParamBinding);
			if(mis.Length == 0)
			{
				return null;
			}
			else
			{
				return mis[0];
			}
		}
		public static Type GetRealObjectType(object objUnknown,MemberInfo mi)
		{
			// Members other than fields and properties yield null, which stops the walk in
			// ResolveControlInfo.
			if( mi.MemberType.ToString() == "Field")
			{
				return GetObjectTypeByFieldInfo( objUnknown , (FieldInfo)(mi));
			}
			else if( mi.MemberType.ToString() == "Property")
			{
				return GetObjectTypeByPropertyInfo( objUnknown , (PropertyInfo)(mi));
			}
			else
			{
				//error
				return null;
			}							
		}
		public static object GetRealObject(object objUnknown,MemberInfo mi)
		{
			// Reads the member's current value from objUnknown; other member kinds give null.
			if( mi.MemberType.ToString() == "Field")
			{
				return ((FieldInfo)(mi)).GetValue( objUnknown );
			}
			else if( mi.MemberType.ToString() == "Property")
			{
				return ((PropertyInfo)(mi)).GetValue( objUnknown , null );
			}
			else
			{
				//error
				return null;
			}							
		}
		public static Type GetRealObjectTypeWithIndex(PropertyInfo pi)
		{
			string szObjTypeTemp = pi.PropertyType.AssemblyQualifiedName;
			string szSign = szObjTypeTemp.Substring(szObjTypeTemp.IndexOf(","));
			return Type.GetType( pi.PropertyType.ToString() +  szSign);
		}
		public static object GetRealObjectWithIndex(object objUnknown,PropertyInfo pi,Type[] tpTypeArray,ArrayList arParaValue)
		{
			// Int slots are parsed and the others lose surrounding quotes, so "key" becomes key
			// and 3 becomes the int 3.
			object[] objPara = new object[arParaValue.Count];
			for(int i=0;i<arParaValue.Count;i++)
			{
				if( tpTypeArray[i].UnderlyingSystemType == typeof(int))
				{
					objPara[i] = int.Parse(arParaValue[i].ToString());
				}
				else
				{
					objPara[i] = arParaValue[i].ToString().Trim('"');
				}
			}
			return (pi).GetValue( objUnknown , objPara );
		}

		public static Type[] CreateParaIndexTypeArray(ArrayList arComma)
		{
			// A leading quote marks a string argument, anything else is taken as int; ["k", 2]
			// gives string and int, which select the matching Item indexer.
			Type[] tpArray = new Type[arComma.Count]; 
			string szValue = null;
			for(int i=0;i<arComma.Count  ;i++)
			{
				szValue = arComma[i].ToString();
				if(szValue.Substring(0,1) == "\"")
				{
					tpArray.SetValue(typeof(string),i);
				}
				else
				{
					tpArray.SetValue(typeof(int),i);
				}
			}
			return tpArray;
		}
		
		///解析目标
		public static void ResolveControlInfo(ref ReflectionInfo ri)
		{
			try
			{
				// An empty expression or a missing root returns quietly and leaves ri untouched.
				if(ri.szExpression == null || ri.szExpression == "" )
				{
					return;
				}
				if(ri.objControl == null)
				{
					return;
				}
				string szFirstObject = ReflectionInfo.Get1stObjectName(ri.szExpression);
				if(szFirstObject == "")
				{
					throw(new Exception("find no 1st control name"));
				}
				object objCurrentObj = ri.objControl;
				Type tpCurrentObj = ReflectionInfo.Get1stObjectType(objCurrentObj);
				if(tpCurrentObj == null)
				{
					throw(new Exception("1st control type is null"));
				}
				// For form.panel.items[0].Text the root name and the action Text are removed,
				// leaving panel and items[0] to walk.
				ArrayList arPoint = ReflectionInfo.GetSplitPointStringArray(ri.szExpression);
				if(arPoint[0].ToString() == szFirstObject)
				{
					arPoint.RemoveAt(0);
				}
				string szAction = ReflectionInfo.GetActionName(ri.szExpression);
				if( arPoint.Count > 0 && arPoint[arPoint.Count - 1].ToString() == szAction)
				{
					arPoint.RemoveAt(arPoint.Count - 1);
				}
				ArrayList arDimension = null;
				ArrayList arCommaCollect = null;
				MemberInfo mi;
				Type tp = null;
				string szTemp = null;
				PropertyInfo piItem = null;

				// Each pass moves objCurrentObj and tpCurrentObj one segment further; tp is
				// cleared at the end so the next pass can detect a missing type.
				for(int i=0;i<arPoint.Count ;i++)
				{
					arDimension = ReflectionInfo.GetSplitDimensionStringArray(arPoint[i].ToString());

					if(arDimension.Count == 0)
					{
						mi = ReflectionInfo.GetObjectMemberInfo( tpCurrentObj,arPoint[i].ToString());
						tp = ReflectionInfo.GetRealObjectType( objCurrentObj ,mi);
						objCurrentObj = ReflectionInfo.GetRealObject(objCurrentObj,mi);
					}
					else
					{
						szTemp = arPoint[i].ToString();
						// For items[0], the collection member items is read first, then each
						// bracket group selects an Item indexer by argument types and replaces the
						// current object and type with its result.
						mi = ReflectionInfo.GetObjectMemberInfo( tpCurrentObj ,szTemp.Substring(0,szTemp.IndexOf("[")));
						objCurrentObj = ReflectionInfo.GetRealObject(objCurrentObj,mi);
						tp = ReflectionInfo.GetRealObjectType( objCurrentObj ,mi);
						for(int j = 0;j<arDimension.Count;j++)
						{
							//[a,b,c]
							arCommaCollect = ReflectionInfo.GetSplitCommaStringArray(arDimension[j].ToString());
							if (arCommaCollect.Count > 0) 
							{
								Type[] tpTypeArray = ReflectionInfo.CreateParaIndexTypeArray(arCommaCollect);
								piItem = tp.GetProperty("Item",null ,tpTypeArray,null );
								tp = ReflectionInfo.GetRealObjectTypeWithIndex( piItem );
								objCurrentObj = ReflectionInfo.GetRealObjectWithIndex( objCurrentObj,piItem,tpTypeArray,arCommaCollect);
							}
							else
							{
								break;
							}
						}
					}
					// A member that is not a field or property gives no type; the walk stops at
					// the last good type, and the value is then null, so no action is resolved.
					if(tp == null)
					{
						break;
					}
					tpCurrentObj = tp;
					tp = null;
				}
		
				ri.tpControl = tpCurrentObj;
				if( objCurrentObj != null)
				{
					// Unlike the middle segments, the action name is matched case-sensitively and
					// among public members only.
					MemberInfo[] mis = tpCurrentObj.GetMember(szAction);
					if( mis.Length == 0)
					{
						return;
					}
					// Other member kinds, such as events, leave ActionType and ActionInfo
					// unchanged but still set objAction.
					if( mis[0].MemberType.ToString() == "Field")
					{
						ri.ActionType = 1;
						ri.ActionInfo = mis[0];
					}
					else if( mis[0].MemberType.ToString() == "Property")
					{
						ri.ActionType = 2;
						ri.ActionInfo = mis[0];
					}
					else if(mis[0].MemberType.ToString() == "Method")
					{
						ri.ActionType = 0; 
						ri.ActionInfo = mis[0];
					}
					ri.objAction = objCurrentObj ;
					ri.tpControl =  tpCurrentObj ;
				}
			}
			catch(Exception e)
			{
				// Any exception, such as one from an unknown name or a bad index, is only written
				// to the console; ri keeps whatever was set before it.
				Console.WriteLine(e.Message);
			}
		}
		#endregion
	}
}
