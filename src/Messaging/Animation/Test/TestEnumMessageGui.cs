/*
 * Draws an immediate-mode panel where a click on the button raises the inspector-chosen TestEnum
 * message with the typed integer through MessageRouter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.Messaging.Animation.Test
{
    public class TestEnumMessageGui : MonoBehaviour
    {
        public TestEnum MessageToSend;

        string _inputText = "1";

        public void OnGUI()
        {
            GUILayout.BeginArea(new Rect(20,20,100,300));
            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Param:");
            GUILayout.EndHorizontal();
            _inputText = GUILayout.TextField(_inputText);

            int param;
            // Parsing runs only after a click, and text that isn't an integer, such as empty text,
            // sends nothing.
            if ( GUILayout.Button("Send message") && int.TryParse(_inputText, out param) )
            {
                MessageRouter.RaiseMessage<TestEnum, int>(MessageToSend, param);
            }

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
