// The engine's part: starts the stand-in player, builds the scenes that the library's Test
// components are made for, runs some frames and lets the stand-in print what happens.
using System;
using System.Linq;
using System.Reflection;
using Branevia.Animation;
using Branevia.Animation.Test;
using Branevia.Attributes;
using Branevia.Attributes.Test;
using Branevia.Messaging;
using Branevia.Messaging.Animation.Test;
using Branevia.Plugins.Sound.Test;
using Branevia.Sound;
using Branevia.Util.Test;
using UnityEditor;
using UnityEngine;
using UnityEngine.EventSystems;

internal static class Program
{
	private static void Scene(string title)
	{
		Player.NewScene();
		Console.WriteLine();
		Console.WriteLine("== " + title);
	}

	private static void Main()
	{
		Player.Start();

		Scene("TestEnumMessageGui and TestEnumMessageDispatcher");
		var animated = new GameObject("Animated");
		// AddComponent wakes a component only on an active object, so the setter's fields are
		// filled in before SetActive(true) runs its Awake and OnEnable.
		animated.SetActive(false);
		var animator = animated.AddComponent<Animator>();
		// The parameter starts at 0. GetInteger with an unknown name or another type logs a
		// warning and gives 0, so a printed 0 can mean either.
		animator.AddParameter("Value", AnimatorControllerParameterType.Int);
		var setter = animated.AddComponent<SetAnimatorIntOnTestEnumMessage>();
		setter.Message = TestEnum.MessageB;
		setter.ParameterToSet = "Value";
		setter.GetValueFromMessage = true;
		animated.SetActive(true);
		new GameObject("Gui").AddComponent<TestEnumMessageGui>().MessageToSend = TestEnum.MessageB;
		// The text and the click are given before the frame below runs. In the inspector scene,
		// too, input is set before the controls that read it are drawn.
		GUI.Type("7");
		GUI.Click("Send message");
		Player.Frame();
		Console.WriteLine("Animator int Value = " + animator.GetInteger("Value"));
		var dispatcher = new GameObject("Dispatcher").AddComponent<TestEnumMessageDispatcher>();
		dispatcher.MessageNames.Add("Jump");
		dispatcher.MessagesToSend.Add(new MessageInfoWithParam<TestEnum, int> { MessageToSend = TestEnum.MessageB, Param = 42 });
		// "jump" differs in case from the registered "Jump", so this print shows whether the
		// dispatcher matches names regardless of case.
		dispatcher.DispatchMessage("jump");
		Console.WriteLine("Animator int Value after DispatchMessage(\"jump\") = " + animator.GetInteger("Value"));

		Scene("DispatchEventOnHold calling SoundCooldownTest.PlaySound");
		var groupObject = new GameObject("Click");
		groupObject.SetActive(false);
		// 4410 samples at 44100 Hz on one channel make a 0.1 s clip, as long as one of the 0.1 s
		// frames below.
		var clip = AudioClip.Create("click", 4410, 1, 44100, false);
		var variation = new GameObject("ClickVariation");
		variation.transform.SetParent(groupObject.transform, false);
		variation.AddComponent<SoundVariation>().GetComponent<AudioSource>().clip = clip;
		groupObject.AddComponent<SoundGroup>().CooldownTime = 0.25f;
		groupObject.SetActive(true);
		var button = new GameObject("HoldButton");
		var test = button.AddComponent<SoundCooldownTest>();
		test.GroupName = "Click";
		var hold = button.AddComponent<DispatchEventOnHold>();
		var calls = 0;
		var plays = 0;
		// The third listener comes after PlaySound. With listeners called in the order added, it
		// checks the group's active sources right after each call.
		hold.Event.AddListener(() => calls++);
		hold.Event.AddListener(test.PlaySound);
		hold.Event.AddListener(() => plays += groupObject.GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying) ? 1 : 0);
		Player.Frames(30, 0.1f);
		hold.OnPointerDown(new PointerEventData());
		// 20 frames of 0.1 s are a 2 s hold. The 30 frames before the press and the 5 after it
		// show any calls made without holding.
		Player.Frames(20, 0.1f);
		hold.OnPointerUp(new PointerEventData());
		Player.Frames(5, 0.1f);
		Console.WriteLine("Held for 20 frames of 0.1 s: PlaySound called " + calls + " times, a sound started " + plays + " times");

		Scene("StateMachineEventDispatcherTest on ClipA and ClipB");
		var character = new GameObject("Character");
		character.SetActive(false);
		var controller = character.AddComponent<Animator>();
		// Both states go on layer 0, "Base Layer". When nothing has been played, this animator
		// enters the first state added, ClipA, on its first Update.
		controller.AddState("ClipA").AddStateMachineBehaviour<StateMachineEventDispatcher>().CallInChildren = true;
		controller.AddState("ClipB").AddStateMachineBehaviour<StateMachineEventDispatcher>().CallInChildren = true;
		character.AddComponent<StateMachineEventDispatcherTest>();
		var hand = new GameObject("Hand");
		hand.transform.SetParent(character.transform, false);
		hand.AddComponent<StateMachineEventDispatcherTest>();
		character.SetActive(true);
		Player.Frame();
		// Play only marks ClipB as pending. The next Update runs ClipA's OnStateExit and then
		// ClipB's OnStateEnter, so a frame follows.
		controller.Play(Animator.StringToHash("ClipB"), 0, 0f);
		Player.Frame();

		Scene("SerializableDictionaryTestBehaviour");
		var holder = new GameObject("Dictionaries");
		// The holder stays inactive, so the original component never wakes; only the copy,
		// activated below, runs.
		holder.SetActive(false);
		var dictionaries = holder.AddComponent<SerializableDictionaryTestBehaviour>();
		dictionaries.StringToString["greeting"] = "hello";
		dictionaries.StringToInt["answer"] = 42;
		// Instantiate keeps object references as they are, so in the copy this entry still points
		// at the original holder, not at the clone.
		dictionaries.EnumToObject[SerializableDictionaryTestBehaviour.TestEnum.OneValue] = holder;
		var copy = UnityEngine.Object.Instantiate(dictionaries);
		copy.gameObject.SetActive(true);
		Player.Frame();

		Scene("AttributesTest in the inspector");
		var attributes = new GameObject("Attributes").AddComponent<AttributesTest>();
		var serialized = new SerializedObject(attributes);
		GUI.Type("3");
		GUI.Click("OptionB");
		// GetFields with no flags gives only public fields.
		foreach (var field in typeof(AttributesTest).GetFields())
			foreach (var attribute in field.GetCustomAttributes<PropertyAttribute>())
			{
				// A drawer is used only when its CustomPropertyDrawer names the attribute's exact
				// type. Attributes without one are skipped.
				var drawerType = typeof(AffixAttribute).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<CustomPropertyDrawer>()?.type == attribute.GetType());
				if (drawerType == null) continue;
				var drawer = (PropertyDrawer)Activator.CreateInstance(drawerType);
				// Both are set by hand, as the inspector would; EnumFlagsDrawer reads attribute
				// and fieldInfo.FieldType.
				drawer.attribute = attribute;
				drawer.fieldInfo = field;
				var property = serialized.FindProperty(field.Name);
				var label = new GUIContent(property.displayName);
				// The height comes from the drawer: a vertical EnumFlags field of 3 values gives 3
				// × 18 = 54, most others 18.
				drawer.OnGUI(new Rect(0, 0, 400, drawer.GetPropertyHeight(property, label)), property, label);
			}
		Console.WriteLine("After typing 3 and clicking OptionB: PrefixField = " + attributes.PrefixField + ", HorizontalEnumFlags = " + attributes.HorizontalEnumFlags);
	}
}
