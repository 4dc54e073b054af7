/*
 * Tests property drawers by drawing fields of an AttributesTest component and comparing the
 * printed GUI calls, and it tests the icon manager. Draw finds the drawer type for the field's
 * attribute, gives it the attribute and field, and captures what OnGUI writes to the console. The
 * height is kept in _height. Input queued on GUI before Draw is what the drawer sees, and the
 * asserts then read the target's field to check that the change was written back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Branevia.Attributes;
using Branevia.Attributes.Test;
using Branevia.Util;
using UnityEditor;
using UnityEngine;
using Xunit;
using static Branevia.Attributes.Test.AttributesTest;

namespace Branevia.Tests.Editor
{
	public class EditorTest : SceneTest
	{
		readonly AttributesTest _target;
		float _height;

		/// <summary>
		/// xUnit constructs a new test class for each test, so every test draws against a fresh
		/// target.
		/// </summary>
		public EditorTest() { _target = Inactive("Attributes").AddComponent<AttributesTest>(); }

		// The inspector: finds the drawer of the field's attribute, draws the field and returns what was printed.
		string Draw(string field)
		{
			var info = typeof(AttributesTest).GetField(field);
			// Single requires exactly one drawer type whose registered attribute type matches. A
			// field with none or with several matches throws here.
			var (attribute, type) = (from a in info.GetCustomAttributes<PropertyAttribute>()
				from t in typeof(AffixAttribute).Assembly.GetTypes()
				where t.GetCustomAttribute<CustomPropertyDrawer>()?.type == a.GetType()
				select (a, t)).Single();
			var drawer = (PropertyDrawer)Activator.CreateInstance(type);
			drawer.attribute = attribute;
			drawer.fieldInfo = info;
			var property = new SerializedObject(_target).FindProperty(field);
			var label = new GUIContent(property.displayName);
			_height = drawer.GetPropertyHeight(property, label);
			var output = new StringWriter();
			// The console writer is swapped so the drawer's printed calls can be captured. The
			// finally block restores it even if OnGUI throws.
			var stdout = Console.Out;
			Console.SetOut(output);
			try { drawer.OnGUI(new Rect(0, 0, 400, _height), property, label); }
			finally { Console.SetOut(stdout); }
			// Removing carriage returns keeps the expected strings free of platform line endings.
			return output.ToString().Replace("\r", "");
		}

		[Fact]
		public void AffixDrawsPrefixBeforeTheValueAndSuffixAfter()
		{
			GUI.Type("5");
			Assert.Equal("[PrefixLabel] Affix Field\n[Label] X\n[PropertyField] 5\n[Label] Y\n", Draw("AffixField"));
			Assert.Equal(5, _target.AffixField);
		}

		[Fact]
		public void EnumFlagsTogglesSetAndClearFlags()
		{
			GUI.Click("OptionB");
			// Horizontal flags take one line of height. The vertical version below takes three
			// lines, one for each option.
			Assert.Equal("[PrefixLabel] Horizontal Enum Flags\n[Toggle] [ ] OptionA\n[Toggle] [ ] OptionB\n[Toggle] [ ] OptionC\n", Draw("HorizontalEnumFlags"));
			Assert.Equal(EValues.OptionB, _target.HorizontalEnumFlags);
			Assert.Equal(EditorGUIUtility.singleLineHeight, _height);

			_target.VerticalEnumFlagsWithValue = EValues.OptionA | EValues.OptionC;
			// Clicking OptionA while the value is OptionA | OptionC clears that flag, which leaves
			// OptionC.
			GUI.Click("OptionA: True");
			Assert.Contains("[Toggle] [ ] OptionB: False\n[Toggle] [x] OptionC: True", Draw("VerticalEnumFlagsWithValue"));
			Assert.Equal(EValues.OptionC, _target.VerticalEnumFlagsWithValue);
			Assert.Equal(3 * EditorGUIUtility.singleLineHeight, _height);
		}

		[Fact]
		public void ReadOnlyDrawsTheFieldDisabled()
		{
			GUI.Type("changed");
			Assert.Equal("[PropertyField] Read Only Field: Can't change this (disabled)\n", Draw("ReadOnlyField"));
			// Clearing the queued text keeps it from reaching later drawing. The enabled check
			// shows the drawer restores GUI.enabled after drawing disabled.
			GUI.Type(null);
			Assert.Equal("Can't change this", _target.ReadOnlyField);
			Assert.True(GUI.enabled);
		}

		[Fact]
		public void SetLabelIcon()
		{
			var go = new GameObject("Labelled");
			EditorIconManager.SetIcon(go, EditorIconManager.ELabelIcon.Orange);
			Assert.Equal("sv_label_5", EditorGUIUtility.GetIconForObject(go).name);
		}

		[Fact]
		public void SetDotIcon()
		{
			var go = new GameObject("Dotted");
			EditorIconManager.SetIcon(go, EditorIconManager.EIcon.DiamondRed);
			Assert.Equal("sv_icon_dot14_pix16_gizmo", EditorGUIUtility.GetIconForObject(go).name);
		}
	}
}
