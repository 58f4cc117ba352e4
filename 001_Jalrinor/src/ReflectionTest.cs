/*
 * Times a million writes of one int field in six ways: direct assignment, a fresh reflection
 * lookup per write, one stored FieldInfo, the cached GetFieldYx lookup per write, a hand-built
 * nested dictionary, and one FieldInfo fetched through GetFieldYx. Each block is wrapped in
 * StartTrace and StopTrace calls that share a label.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Jalrinor.Cs.Reflections;
using Dev;

public class ReflectionTest : MonoBehaviour {

	#region Functions

	void Start()
	{
		TestClass t = new TestClass();

		Profiler.StartTrace("Set value");
		for (int i = 0; i < 1000000; i++)
		{
			t.testInt = 1;
		}
		Profiler.StopTrace("Set value");

		Profiler.StartTrace("Set value reflect");
		for (int i = 0; i < 1000000; i++)
		{
			t.GetType().GetField("testInt").SetValue(t, 1);
		}
		Profiler.StopTrace("Set value reflect");

		Profiler.StartTrace("Set value reflect cache");
		FieldInfo fieldInfo = t.GetType().GetField("testInt");
		for (int i = 0; i < 1000000; i++)
		{
			fieldInfo.SetValue(t, 1);
		}
		Profiler.StopTrace("Set value reflect cache");

		Profiler.StartTrace("Set value reflect yx");
		for (int i = 0; i < 1000000; i++)
		{
			// Each pass goes through CacheFactories, the TypeInfo cache and the field cache, so
			// only the first pass builds the TypeInfo and its field table.
			t.GetType().GetFieldYx("testInt").SetValue(t, 1);
		}
		Profiler.StopTrace("Set value reflect yx");

		Profiler.StartTrace("Set value reflect yx test");
		FieldInfo typeField = t.GetType().GetField("testInt");

        Dictionary<string, FieldInfo> typeDic = new Dictionary<string, FieldInfo>();
        Dictionary<Type, Dictionary<string, FieldInfo>> dicDic = new Dictionary<Type, Dictionary<string, FieldInfo>>();
		dicDic[t.GetType()] = typeDic;
		typeDic[typeField.Name] = typeField;
		// Reads the Test value set on testInt, 123, so this loop writes 123 rather than 1. This
		// lookup and the dictionary setup sit inside the timed block.
		int attrtest = (System.Attribute.GetCustomAttribute ((MemberInfo)t.GetType().GetField ("testInt"), typeof(ReflectionTest.TestAttribute)) as ReflectionTest.TestAttribute).Test;

		for (int i = 0; i < 1000000; i++)
		{
			dicDic[t.GetType()]["testInt"].SetValue(t, attrtest);
		}
		Profiler.StopTrace("Set value reflect yx test");

		Profiler.StartTrace("Set value reflect yx cache");
		FieldInfo yxfieldInfo = t.GetType().GetFieldYx("testInt");
		for (int i = 0; i < 1000000; i++)
		{
			yxfieldInfo.SetValue(t, 1);
		}
		Profiler.StopTrace("Set value reflect yx cache");
	}

	public class TestClass
	{
		[TestAttribute(Test = 123)]
		public int testInt;//通过反射修改值
	}

    [AttributeUsage(AttributeTargets.Field)]
	public class TestAttribute : Attribute
	{
		public int Test { get; set; }
	}

	#endregion
}
