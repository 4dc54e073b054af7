using UnityEngine;
using UnityEngine.UI;
using Branevia.Messaging.Animation.Test;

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

            if ( GUILayout.Button("Send message") )
            {
                MessageRouter.RaiseMessage<TestEnum, int>(MessageToSend, int.Parse(_inputText));
            }

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
